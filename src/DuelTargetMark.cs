/*
 * A target mark that moves to a row of TargetMark.m_target_pos chosen by index and that can be a
 * normal or a fake target. A fake target gets a different child sprite and ignores taps. A tap on
 * a normal target asks DuelView to show the shot time. On breaking, the mark spawns particles that
 * outlive it and then destroys itself.
 */
using UnityEngine;

/// <summary>
/// ターゲットマーク
/// </summary>
public class DuelTargetMark : MonoBehaviour
{
	public const int TARGET_TYPE_NOR = 0;		// 通常ターゲット
	public const int TARGET_TYPE_FAKE = 1;		// にせものターゲット
	
	/// <summary>
	/// Stays -1 until SetTargetPos stores the row index.
	/// </summary>
	public int targetId = -1;

	protected GameObject env;
	private DuelView duelView;

	public GameObject breakTargetParticle;
	public GameObject breakSparkParticle;

	public bool isEnable;
	public bool isPause;

	/// <summary>
	/// Defaults to 0, TARGET_TYPE_NOR, so a mark that never gets SetTargetType acts as a normal
	/// target.
	/// </summary>
	private int targetType;

	// 壊す時のエフェクト用
	private GameObject btpObj;
	private GameObject bsObj;
	private GameObject fgpObj;

	void Start()
	{
		this.isEnable = true;
		this.isPause = false;
		this.renderer.sortingLayerName = "TargetMark";
		this.renderer.sortingOrder = 0;
		env = GameObject.Find("BackGround");
		if (env != null) {
			duelView = env.GetComponent<DuelView>();
		}
	}
	
	void Update()
	{

	}
	
	public virtual void OnMouseDown() 
	{
		// Any type other than normal, including values with no case below, ignores taps.
		if(this.targetType != TARGET_TYPE_NOR) {
			return;
		}
		
		if( duelView != null ){
			duelView.DispShotTime(true);
		}

	}

	// **************************************************
	// 指定した座標をセットする
	// **************************************************
	public void SetTargetPos(int num)
	{
		this.targetId = num;
		Vector3 pos = this.transform.position;
		// Column 0 of row num is x and column 1 is y; z keeps its current value.
		pos.x = TargetMark.m_target_pos[num,0];
		pos.y = TargetMark.m_target_pos[num,1];
		this.transform.position = pos;
	}

	// **************************************************
	// ターゲットの種類をセットする
	// **************************************************
	public void SetTargetType(int type)
	{
		this.targetType = type;
		if(this.targetType == TARGET_TYPE_NOR) {
			return;
		}
		
		GameObject child = this.transform.GetChild(0).gameObject;
		// Only the fake type has a case; any other non-normal value is stored but keeps the prefab
		// sprite.
		switch(this.targetType) {
		case TARGET_TYPE_FAKE:
			child.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/TouchArea/targetmark_fake_2");
			break;
		}
	}
	
	public void TargetBreakParticle()
	{
		// パーティクル表示
		btpObj = (GameObject)Instantiate(breakTargetParticle);
		btpObj.transform.position = this.transform.position;
		// Both effects are unparented, so they outlive the mark and remove themselves after 3
		// seconds.
		Destroy(btpObj, 3.0f);
		
		// スパーク表示
		bsObj = (GameObject)Instantiate(breakSparkParticle);
		bsObj.transform.position = this.transform.position;
		bsObj.renderer.sortingLayerName = "TargetMark";
		bsObj.renderer.sortingOrder = 1;
		Destroy(bsObj, 3.0f);
	}
	
	public void ObjDestroy()
	{
		this.isEnable = false;
		// isEnable is cleared first because Destroy only removes the object at the end of the
		// frame.
		Destroy(this.gameObject);
	}

	public int GetTargetId()
	{
		return this.targetId;
	}
	
	public int GetTargetType()
	{
		return this.targetType;
	}
}
