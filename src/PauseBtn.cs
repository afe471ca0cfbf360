using UnityEngine;
using System.Collections;

public class PauseBtn : MonoBehaviour {

	protected GameObject env;
	private GameView gameView;
	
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
		
		// Taps only count while the game is in GV_STEP_PLAY; any other step ignores the button.
		if (this.gameView != null) {
			
			// メイン中はポーズボタン可能
			if (this.gameView.gv_step == GameView.GV_STEP_PLAY) {

				// ゲームポーズ開始
				this.gameView.gv_step = GameView.GV_STEP_PAUSE_INIT;

				// ボタンを無効にする
				this.SetBtnEnable (false);

				// SE
				SoundManager.Instance.PlaySE ((int)SoundManager.SEList.SE_TOUCH_TOP);

			}

		}

	}

	// ボタンアクション
	private IEnumerator ButtonAction(float sec)
	{
		// Btnのアニメとボタンを無効にする
		transform.GetComponentInParent<Animator>().SetBool("isPushed", true);
		// Needs an Animator on a parent and a parent object, since that parent is what gets
		// destroyed.
		this.SetBtnEnable (false);
		
		yield return new WaitForSeconds(sec);

		// クローン親は消さないと、PauseBtnが消えない
		Destroy (transform.parent.gameObject);

	}
	
	// ポーズボタンの有効化
	public void SetBtnEnable (bool isEnable)
	{
		// The collider and the sprite change together so the pressed look always matches whether
		// taps are accepted.
		if (isEnable) {
			// ボタンを有効にする
			this.gameObject.collider2D.enabled = true;
			// 画像をポーズボタン
			this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite > ("Image/UI/ui_pause_button_f_1_v2");
		} else {
			// ボタンを無効にする
			this.gameObject.collider2D.enabled = false;
			// 画像を押下状態に
			this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite > ("Image/UI/ui_pause_button_f_2_v2");
		}
	}
	
}
