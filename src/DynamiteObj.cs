/*
 * A thrown dynamite that explodes either on a tap or on its own when its animation ends. Both
 * paths go through DynamiteBreakParticle, which spawns the blast effect, shakes the camera via
 * GameView and clears isEnable. The tap path then reports DynamiteBreak to GameView, while the
 * timeout path reports SuddenDeath and destroys this object.
 */
using UnityEngine;

public class DynamiteObj : MonoBehaviour
{
    public GameObject breakDynamiteParticle;    // ダイナマイト爆発点火パーティクルプレハブ
	protected GameObject env;
    private GameView gameView;

    public bool isEnable;

    private GameObject dpObj;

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

            // The animation reaching its end while the object is still enabled means no tap broke
            // it first.
            if(GetComponent<Animation>().isPlaying == false)
            {
                DynamiteBreakParticle();
                gameView.SuddenDeath();
				SoundManager.Instance.PlaySE(11);
                Destroy(gameObject);
            }
        }

    }

    public virtual void OnMouseDown()
    {
        if (gameView != null)
        {
			SoundManager.Instance.PlaySE(11);
			DynamiteBreakParticle();
            gameView.DynamiteBreak();
        }
    }

    public void DynamiteBreakParticle()
    {
        dpObj = (GameObject)Instantiate(breakDynamiteParticle);
        dpObj.transform.position = transform.position;
        Transform tmpTra1 = dpObj.transform.GetChild(0);
        tmpTra1.particleSystem.renderer.sortingLayerName = "CottonParticle";
        tmpTra1.particleSystem.renderer.sortingOrder = 1;
        
        for(int i=0; i<tmpTra1.transform.childCount; i++)
        {
            Transform tmpTra2 = tmpTra1.transform.GetChild(i);
            tmpTra2.particleSystem.renderer.sortingLayerName = "CottonParticle";
            tmpTra2.particleSystem.renderer.sortingOrder = 2;
        }

        gameView.MoveCameraExplosion ();
        Destroy (dpObj, 3.0f);

        // Clearing isEnable stops Update from also running the timeout branch after a tap.
        isEnable = false;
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
        // Speed 0 freezes the throw clip where it is, and RestartObj resumes it at speed 1.
        gameObject.GetComponent<Animation>()["Dynamite@Throw"].speed = 0.0f;
    }

    public void RestartObj()
    {
        isPause = false;
        gameObject.collider2D.enabled = true;
        gameObject.GetComponent<Animation>()["Dynamite@Throw"].speed = 1.0f;
    }
}
