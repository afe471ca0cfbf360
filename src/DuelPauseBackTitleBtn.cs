using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ポーズからタイトルに戻るボタンの処理
/// </summary>
public class DuelPauseBackTitleBtn : MonoBehaviour
{
	/// <summary>
	/// This works the same way as the result screen's back button, but it is shown from the pause
	/// screen. It sets the same step, DV_STEP_BACK_TITLE, after the same one-second delay.
	/// </summary>
	protected GameObject env;
	private DuelView duelView;
	
	public GameObject effectSparkPrefab;

	void Start()
	{
		env = GameObject.Find("BackGround");
		if (env != null) {
			duelView = env.GetComponent<DuelView>();
		}
	}
	
	void OnMouseDown()
	{
		this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/UI/result_back_button_f2");
		this.transform.GetChild(0).gameObject.GetComponent<Animation>().Play("Button@Vibrate");
		
		//サウンドの再生
		SoundManager.Instance.PlaySE((int)SoundManager.SEList.SE_TOUCH_TOP);
		
		// 星の煌めきエフェクト表示
		GameObject obj = (GameObject)Instantiate(effectSparkPrefab);
		obj.transform.position = this.transform.position;
		obj.transform.parent = this.transform;
		obj.renderer.sortingLayerName = "PopupWin";
		obj.renderer.sortingOrder = 10;
		
		StartCoroutine( ButtonAction(1.0f) );
	}
	
	IEnumerator ButtonAction(float sec)
	{
		// With the collider off, a second tap cannot queue another step change while the wait is
		// running.
		this.gameObject.collider2D.enabled = false;
		
		yield return new WaitForSeconds(sec);
			
		if(duelView != null) {
			duelView.dv_step = DuelView.DV_STEP_BACK_TITLE;
		}
	}
}
