/*
 * A mark drawn on the TargetMark layer; Start caches GameView and moves the mark to a random spot.
 */
using UnityEngine;

public class FakeMark : MonoBehaviour
{
	protected GameObject env;
	public GameView gameView;

	// Use this for initialization
	void Start ()
	{
		renderer.sortingLayerName = "TargetMark";
        renderer.sortingOrder = 0;

		env = GameObject.Find("BackGround");
		if(env != null)
		{
			gameView = env.GetComponent<GameView>();
		}
		Vector3 myPos = transform.position;
		myPos.x = RandTagetPosX();
		myPos.y = RandTagetPosY();
		transform.position = myPos;
	}

	public float RandTagetPosX()
	{
		// Gives -2.5..2.5: a magnitude of 0..2.5 with a random sign.
		float randPos = Random.Range(0.0f, 2500.0f) / 1000.0f;
		if(Random.Range(0, 2) == 0)
		{
			randPos *= -1;
		}
		return randPos;
	}
	// Y軸処理
	public float RandTagetPosY()
	{
		float randPos = Random.Range(0.0f, 1500.0f) / 1000.0f;
		if(Random.Range(0, 2) == 0)
		{
			randPos *= -1;
		}
		// The ±1.5 spread is shifted down by 2, giving -3.5..-0.5.
		randPos -= 2;
		return randPos;
	}

}
