/*
 * On a tap, swaps the child's sprite, plays its vibrate animation and a sound, and spawns a
 * sparkle parented to the button. A coroutine then waits one second and sets the DuelView step to
 * DV_STEP_BACK_TITLE.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// タイトルに戻るボタンの処理
/// </summary>
public class DuelBackTitleBtn : MonoBehaviour
{
	protected GameObject env;
	private DuelView duelView;
	
	public GameObject effectSparkPrefab;

	void Start()
	{
		// If there is no "BackGround" object or no DuelView on it, duelView stays null, and a tap
		// plays its effects but changes no step.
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
		// Disabling the 2D collider stops further OnMouseDown calls, so repeated taps during the
		// wait start no extra coroutines.
		this.gameObject.collider2D.enabled = false;
		
		yield return new WaitForSeconds(sec);
			
		if(duelView != null) {
			// DV_STEP_BACK_TITLE is only set once the delay has ended, so the vibrate animation and the
			// sparkle can play first.
			duelView.dv_step = DuelView.DV_STEP_BACK_TITLE;
		}
	}
}
