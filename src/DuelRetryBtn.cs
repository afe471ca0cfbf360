/*
 * On a tap, plays the same press feedback as the back button and sends a retry event to analytics.
 * After one second it sets the DuelView step to DV_STEP_INIT and hides the ad banner.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// リトライボタンの処理
/// </summary>
public class DuelRetryBtn : MonoBehaviour
{
	protected GameObject env;
	private DuelView duelView;
	
	/// <summary>
	/// Read in ButtonAction without a null check, so it has to be assigned before the button is
	/// tapped.
	/// </summary>
	public CGoogleAnalytics ga; //Googleアナリティクス
	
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
		this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/UI/result_retry_button_f2");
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
		// Disabling the collider first blocks further taps while the coroutine waits.
		this.gameObject.collider2D.enabled = false;
		// The button's own renderer also gets the pressed sprite; OnMouseDown only changed the
		// child's.
		this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/UI/result_retry_button_f2");
		
		//ボタンクリックログをGoogleアナリティクスに送信
		ga.analytics.TrackEvent("uiAction", "buttonPress", "retry_duel", 1);
		
		yield return new WaitForSeconds(sec);
			
		if(duelView != null) {
			// DV_STEP_INIT restarts the duel. The banner is hidden at the same time.
			duelView.dv_step = DuelView.DV_STEP_INIT;
			
			// 広告バナーを非表示
			duelView.AdBannerDisp(false);
		}
	}
}
