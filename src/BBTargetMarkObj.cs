/*
 * A clickable mark that caches GameView from the BackGround object and plays a click sound only if
 * it was found; PauseObj and RestartObj toggle its 2D collider.
 */
using UnityEngine;

public class BBTargetMarkObj : MonoBehaviour
{
	protected GameObject env;
    private GameView gameView;

    public bool isEnable;

    private GameObject dpObj;

	// Use this for initialization
	void Start ()
    {
        isEnable = true;

		env = GameObject.Find("BackGround");
		if(env != null)
		{
			gameView = env.GetComponent<GameView>();
		}

    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    public virtual void OnMouseDown()
    {
        if (gameView != null)
        {
            SoundManager.Instance.PlaySE(1);
        }
    }

    public void ObjDestroy()
    {
        // Cleared before Destroy, which only takes effect at frame end, so same-frame readers
        // already see it disabled.
        isEnable = false;
        Destroy(gameObject);

    }

    public void PauseObj()
    {
        gameObject.collider2D.enabled = false;
    }

    public void RestartObj()
    {
        gameObject.collider2D.enabled = true;
    }


}
