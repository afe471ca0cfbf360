/*
 * Handles the retry button. A click swaps the child's sprite, plays its vibrate clip and a sound,
 * and spawns a spark child. A coroutine then disables the collider, sets the button's own sprite,
 * sends an analytics event, waits one second and returns GameView to its init step.
 */
using UnityEngine;
using System.Collections;

public class RetryBtn : MonoBehaviour {

	protected GameObject env;
	private GameView gameView;
	public GameObject effectSparkPrefab;
	/// <summary>
	/// This field must be assigned in the scene, because ButtonAction reads its analytics object
	/// with no null check.
	/// </summary>
	public CGoogleAnalytics ga;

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

		transform.GetChild (0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("Image/UI/result_retry_button_f2");
		transform.GetChild (0).gameObject.GetComponent<Animation> ().Play("Button@Vibrate");
		SoundManager.Instance.PlaySE((int)SoundManager.SEList.SE_TOUCH_TOP);
		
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

		// もう一度遊ぶボタンを無効にする（見かけ上は最初から有効）
		this.gameObject.collider2D.enabled = false;

		// The same sprite is applied to the child in OnMouseDown and to this object here.
		this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("Image/UI/result_retry_button_f2");

		// 解析タグ
		ga.analytics.TrackEvent("uiAction", "buttonPress", "retry_gunFight", 1);

		yield return new WaitForSeconds(sec);

		// 初期化ステータス処理へ
		if (this.gameView != null) {
			// GV_STEP_INIT restarts from initialization; the banner is hidden only when a GameView was
			// found.
			this.gameView.gv_step = GameView.GV_STEP_INIT;
			this.gameView.AdBannerDisp(false);
		}

	}

}
