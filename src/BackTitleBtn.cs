/*
 * Start caches GameView from the BackGround object. A tap gives all visual and sound feedback at
 * once and starts ButtonAction. ButtonAction locks the button and changes GameView's step only
 * after the wait, and only if that cache was set.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Title button; plays a press animation and spark, then after a delay sets gv_step to GV_STEP_BACK_TITLE.
/// </summary>
public class BackTitleBtn : MonoBehaviour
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
        // Expects child 0 to carry a SpriteRenderer and an Animation holding a Button@Vibrate
        // clip.
        transform.GetChild (0).GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Image/UI/result_back_button_f2");
        transform.GetChild (0).gameObject.GetComponent<Animation>().Play ("Button@Vibrate");
        SoundManager.Instance.PlaySE ((int)SoundManager.SEList.SE_TOUCH_TOP);
        GameObject esObj = (GameObject)Instantiate (effectSparkPrefab);
        esObj.transform.position = transform.position;
        esObj.transform.parent = transform;
        esObj.renderer.sortingLayerName = "PopupWin";
        esObj.renderer.sortingOrder = 10;
        StartCoroutine (ButtonAction (1.0f));
    }

    IEnumerator ButtonAction (float sec)
    {
        // Disabling the collider first stops further taps from starting a second coroutine during
        // the wait.
        gameObject.collider2D.enabled = false;
        yield return new WaitForSeconds (sec);
        if (gameView != null) {
            gameView.gv_step = GameView.GV_STEP_BACK_TITLE;
        }
    }
}
