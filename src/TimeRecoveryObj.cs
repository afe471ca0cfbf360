using UnityEngine;

/// <summary>
/// Time balloon: a tap adds time to the round's countdown; when its float clip ends before a tap,
/// it just goes.
/// </summary>
public class TimeRecoveryObj : MonoBehaviour
{
    public const int ADD_TIME = 5;              // 回復する時間(秒)

	protected GameObject env;
    private GameView gameView;

    public bool isEnable;

    public bool isPause;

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
        if(isEnable == true)
        {
            if(isPause == true)
            {
                return;
            }

            // 飛んで行ってしまった
            if(GetComponent<Animation>().isPlaying == false)
            {
                ObjDestroy();
            }
        }

    }

    public virtual void OnMouseDown()
    {
        if (gameView != null)
        {
            SoundManager.Instance.PlaySE((int)SoundManager.SEID.SE0004);
            gameView.countDownTimer.GetComponent<CountDownTimer>().AddTime(ADD_TIME);
        }
    }

    public void ObjDestroy()
    {
        isEnable = false;
        Destroy(gameObject);
    }

    public void PauseObj()
    {
        isPause = true;
        gameObject.collider2D.enabled = false;
        gameObject.GetComponent<Animation>()["TimeRecovery@Float"].speed = 0.0f;
    }

    public void RestartObj()
    {
        isPause = false;
        gameObject.collider2D.enabled = true;
        gameObject.GetComponent<Animation>()["TimeRecovery@Float"].speed = 1.0f;
    }
}
