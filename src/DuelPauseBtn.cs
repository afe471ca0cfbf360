using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ポーズボタンの処理
/// </summary>
public class DuelPauseBtn : MonoBehaviour
{
	protected GameObject env;
	private DuelView duelView;

	void Start()
	{
		env = GameObject.Find("BackGround");
		if (env != null) {
			duelView = env.GetComponent<DuelView>();
		}
	}
	
	void OnMouseDown()
	{
		if(duelView != null) {
			
			// DV_STEP_PAUSE_INIT is only set when a DuelView was found. Without one, the tap does nothing and
			// the button stays enabled.
			duelView.dv_step = DuelView.DV_STEP_PAUSE_INIT;
			this.SetBtnEnable(false);
			
			//サウンドの再生
			SoundManager.Instance.PlaySE((int)SoundManager.SEList.SE_TOUCH_TOP);
		}
	}
	
	/// <summary>
	/// Nothing in this class starts this coroutine. It expects an Animator on an ancestor object,
	/// and it destroys the parent object.
	/// </summary>
	IEnumerator ButtonAction(float sec)
	{
		this.transform.GetComponentInParent<Animator>().SetBool("isPushed", true);
		this.SetBtnEnable(false);
		
		yield return new WaitForSeconds(sec);
		
		Destroy(transform.parent.gameObject);
	}

	/// <summary>
	/// ボタンの有効・無効設定
	/// </summary>
	public void SetBtnEnable(bool isEnable)
	{
		// The enabled and disabled states each pair the collider with a matching sprite, so the
		// button's look always shows whether it can be tapped.
		if(isEnable)
		{
			this.gameObject.collider2D.enabled = true;
			this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/UI/ui_pause_button_f_1_v2");
		}
		else
		{
			this.gameObject.collider2D.enabled = false;
			this.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/UI/ui_pause_button_f_2_v2");
		}
	}
}
