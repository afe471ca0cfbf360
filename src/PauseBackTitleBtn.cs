/*
 * Handles the back-to-title button. A click swaps the child's sprite, plays its vibrate clip and a
 * sound, and spawns a spark as a child of the button. A coroutine then disables the collider,
 * waits one second and sets the GameView step.
 */
using UnityEngine;
using System.Collections;

public class PauseBackTitleBtn : MonoBehaviour {

	protected GameObject env;
	private GameView gameView;
	public GameObject effectSparkPrefab;
	
	// Use this for initialization
	void Start () {
		
		// BGオブジェクトを取得する
		this.env = GameObject.Find("BackGround");

		// GameViewのスクリプトを取得
		if (this.env != null) {
			this.gameView = this.env.GetComponent<GameView>();
		}

	}

	/**
	 * このゲームオブジェクトがクリックされた時
	 */
	void OnMouseDown()
	{

		transform.GetChild (0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("Image/UI/result_back_button_f2");
		transform.GetChild (0).gameObject.GetComponent<Animation> ().Play("Button@Vibrate");
		SoundManager.Instance.PlaySE((int)SoundManager.SEList.SE_TOUCH_TOP);
		
		// The spark follows the button because it is parented to it, and it draws at order 10 on
		// the PopupWin layer.
		GameObject spark = (GameObject)Instantiate(effectSparkPrefab);
		spark.transform.position = this.transform.position;
		spark.transform.parent = transform;
		spark.renderer.sortingLayerName = "PopupWin";
		spark.renderer.sortingOrder = 10;
		
		// アクション処理開始
		this.StartCoroutine (ButtonAction(1.0f));
		
	}
	
	// ボタンアクション
	private IEnumerator ButtonAction(float sec)
	{

		// ポーズを終了してタイトルへ
		this.gameObject.collider2D.enabled = false;
		// The collider is disabled before the wait, so further clicks can't start a second
		// coroutine.
		yield return new WaitForSeconds(sec);
		if (this.gameView != null) {
			// GV_STEP_BACK_TITLE is the game's back-to-title state; nothing changes if no BackGround object
			// was found.
			this.gameView.gv_step = GameView.GV_STEP_BACK_TITLE;
		}

	}

}
