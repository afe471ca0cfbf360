using UnityEngine;
using System.Collections;

/// <summary>
/// Menu button; a tap sets gv_step to GV_STEP_BACK_TITLE on the scene's GameView at once, with no
/// delay.
/// </summary>
public class BackMenuBtn : MonoBehaviour
{
	protected GameObject env;
    private GameView gameView;

    public GameObject effectSparkPrefab;        // エフェクトのプレハブ


	// Use this for initialization
	void Start ()
    {
		env = GameObject.Find("BackGround");
		if(env != null)
		{
			gameView = env.GetComponent<GameView>();
		}
	
	}

    // マウスのオブジェクト上にあるクリックされた。
    void OnMouseDown ()
    {
        if (gameView != null)
        {
            gameView.gv_step = GameView.GV_STEP_BACK_TITLE;
            SoundManager.Instance.PlaySE((int)SoundManager.SEList.SE_TOUCH_TOP);
        }
    }

    /// <summary>
    /// Never started from this class; if run, it destroys the parent object after sec seconds, so
    /// the button needs a parent with an Animator.
    /// </summary>
    IEnumerator ButtonAction(float sec)
    {
        transform.GetComponentInParent<Animator>().SetBool("isPushed", true);

        GameObject esObj = (GameObject)Instantiate(effectSparkPrefab);
        esObj.transform.position = transform.position;
        Destroy(esObj, 2.0f);

        // Collider is disabled first so repeated taps during the wait cannot restart the action.
        gameObject.collider2D.enabled = false;

        yield return new WaitForSeconds(sec);

        Destroy(transform.parent.gameObject);

    }

}
