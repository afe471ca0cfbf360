/*
 * Controls one tappable target. Callers set its type, which picks the child sprite and, for fever
 * targets, adds a glitter effect. They then set its slot, which places the target using one of two
 * coordinate tables. Moving targets slide sideways each frame, unless paused, until they pass an
 * end x; then they notify GameView and destroy themselves. TargetBreakParticle spawns the effect
 * for the type plus a spark, and each is removed after three seconds.
 */
using UnityEngine;

public class TargetMark : MonoBehaviour {

	/// <summary>
	/// Only TARGET_TYPE_MOVING changes behaviour in Update and SetTargetPos. The other types differ
	/// only in sprite and break effect, and ORDER_NOR has no case of its own.
	/// </summary>
	public const int TARGET_TYPE_NOR = 0;
	public const int TARGET_TYPE_FAKE = 1;
	public const int TARGET_TYPE_FEVER = 2;
	public const int TARGET_TYPE_BARRAGE_3 = 3;
	public const int TARGET_TYPE_BARRAGE_2 = 4;
	public const int TARGET_TYPE_BARRAGE_1 = 5;
	public const int TARGET_TYPE_SHIELD_B = 6;
	public const int TARGET_TYPE_SHIELD_R = 7;
	public const int TARGET_TYPE_SHIELD_Y = 8;
	public const int TARGET_TYPE_ORDER_NOR = 9;
	public const int TARGET_TYPE_MOVING = 10;

	// 撃破時粒子画像
	public GameObject breakTargetParticle;
	public GameObject breakTargetFParticle;
	public GameObject breakTargetBParticle;
	public GameObject breakTargetSBParticle;
	public GameObject breakTargetSRParticle;
	public GameObject breakTargetSYParticle;
	public GameObject breakSparkParticle;
	public GameObject feverGlitterParticle;
	
	protected GameObject env;
	private GameView gameView;
	/// <summary>
	/// Stays -1 until SetTargetPos stores the slot index that is used to read both tables.
	/// </summary>
	public  int targetId = -1;
	public  bool isEnable;
	// ターゲットタイプ
	private int targetType;

	private GameObject btpObj;
	private GameObject bsObj;
	private GameObject fgpObj;

	// ポーズ中
	public bool isPause;

	// ターゲット出現座標
	public static float[,] m_target_pos = new float[,]{
		{-1.8f,-0.55f},
		{-0.6f,-0.55f},
		{ 0.6f,-0.55f},
		{ 1.8f,-0.55f},
		{-1.8f,-1.55f},
		{-0.6f,-1.55f},
		{ 0.6f,-1.55f},
		{ 1.8f,-1.55f},
		{-1.8f,-2.55f},
		{-0.6f,-2.55f},
		{ 0.6f,-2.55f},
		{ 1.8f,-2.55f},
		{-1.8f,-3.55f},
		{-0.6f,-3.55f},
		{ 0.6f,-3.55f},
		{ 1.8f,-3.55f},
	};

	/// <summary>
	/// Each row holds a start x, start y, end x and x step per 1/60 s. In each row of four slots,
	/// the first two start at 4.5 and move left to -7.0, and the last two start at -4.5 and move
	/// right. m_target_pos above is a 4×4 grid where slot n sits at column n%4 and row n/4, so slot
	/// 6 is at (0.6, -1.55).
	/// </summary>
	public static float[,] m_target_pos2 = new float[,]{
		{  4.5f,-0.55f, -7.0f, -0.075f},
		{  4.5f,-0.55f, -7.0f, -0.075f},
		{ -4.5f,-0.55f,  7.0f,  0.075f},
		{ -4.5f,-0.55f,  7.0f,  0.075f},
		{  4.5f,-1.55f, -7.0f, -0.075f},
		{  4.5f,-1.55f, -7.0f, -0.075f},
		{ -4.5f,-1.55f,  7.0f,  0.075f},
		{ -4.5f,-1.55f,  7.0f,  0.075f},
		{  4.5f,-2.55f, -7.0f, -0.075f},
		{  4.5f,-2.55f, -7.0f, -0.075f},
		{ -4.5f,-2.55f,  7.0f,  0.075f},
		{ -4.5f,-2.55f,  7.0f,  0.075f},
		{  4.5f,-3.55f, -7.0f, -0.075f},
		{  4.5f,-3.55f, -7.0f, -0.075f},
		{ -4.5f,-3.55f,  7.0f,  0.075f},
		{ -4.5f,-3.55f,  7.0f,  0.075f},
	};
	
	// Use this for initialization
	void Start () {

		// ターゲット有効
		this.isEnable = true;
		// isPause is set from outside, and Update checks it only for moving targets.
		isPause = false;
	
		// レイヤー設定
		renderer.sortingLayerName = "TargetMark";
		renderer.sortingOrder = 0;

		// BGオブジェクトを取得する
		this.env = GameObject.Find("BackGround");
		
		// Gameスクリプトを取得
		if (this.env != null) {
			this.gameView = this.env.GetComponent<GameView>();
		}

	}
	
	// Update is called once per frame
	void Update () {

		// ターゲット動作
		if (this.targetType == TARGET_TYPE_MOVING) {

			// pause
			if(isPause) {
				return;
			}

			// ターゲット移動
			Vector3 pos = transform.position;

			// The sign of the step decides which side the end x lies on. For example, slot 0
			// covers 11.5 units at 0.075 per step, which takes about 153 steps.
			if (m_target_pos2[targetId,3] < 0.0f) {
				if (pos.x <= m_target_pos2[targetId,2]) {
					// The collider is disabled first, so the target can't be tapped again before
					// Destroy takes effect.
					collider2D.enabled = false;
					gameView.MovingEnemyAllClearAction();
					ObjDestroy();
					return;
				}
			} else {
				if (pos.x >= m_target_pos2[targetId,2]) {
					collider2D.enabled = false;
					gameView.MovingEnemyAllClearAction();
					ObjDestroy();
					return;
				}
			}
			// Multiplying by Time.deltaTime * 60 makes the step per 1/60 s, so at 30 fps each
			// frame moves 0.15 instead of 0.075.
			pos.x += m_target_pos2[targetId,3] * (Time.deltaTime * 60);
			transform.position = pos;

		}

	}
	
	// ターゲットを定位置に初期化する
	public void SetTargetPos(int num){
		this.targetId = num;
		Vector3 pos;
		// 移動ターゲットかどうか
		if (this.targetType == TARGET_TYPE_MOVING) {
			pos = transform.position;
			pos.x = m_target_pos2[num,0];
			pos.y = m_target_pos2[num,1];
			transform.position = pos;
		} else {
			pos = transform.position;
			pos.x = m_target_pos[num,0];
			pos.y = m_target_pos[num,1];
			transform.position = pos;
		}
	}
	
	// ターゲットタイプ
	public void SetTargetType(int type){
		
		this.targetType = type;
		
		// もし通常ターゲットなら何もしない
		if (type == TARGET_TYPE_NOR) {
			// Normal targets keep the child's current sprite. ORDER_NOR and MOVING also leave it
			// unchanged, since the switch has no case for them.
			return;
		}
		GameObject obj = transform.GetChild(0).gameObject;
		switch(type){
		
		// フェイク
		case TARGET_TYPE_FAKE :
			obj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("Image/TouchArea/targetmark_fake_2");
			break;

		// バリア
		case TARGET_TYPE_BARRAGE_3 :
			obj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("Image/TouchArea/targetmark_metal_f2_3");
			break;
		case TARGET_TYPE_BARRAGE_2 :
			obj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("Image/TouchArea/targetmark_metal_f2_2");
			break;
		case TARGET_TYPE_BARRAGE_1 :
			obj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("Image/TouchArea/targetmark_metal_f2_1");
			break;

		// フィーバーターゲット
		case TARGET_TYPE_FEVER :
			obj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/TouchArea/feber_targetmark_f_2");

			// 粒子オブジェクトを取得
			this.fgpObj = (GameObject)Instantiate(this.feverGlitterParticle);
			this.fgpObj.transform.position = this.transform.position;
			// Because the glitter is parented to the target, it is removed together with the
			// target.
			this.fgpObj.transform.parent = transform;
			this.fgpObj.renderer.sortingLayerName = "TargetMark";
			this.fgpObj.renderer.sortingOrder = 1;
			break;

		// シールドターゲット
		case TARGET_TYPE_SHIELD_B :
			obj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("Image/TouchArea/targetmark_blue_f2");
			break;
		case TARGET_TYPE_SHIELD_R :
			obj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("Image/TouchArea/targetmark_red_f2");
			break;
		case TARGET_TYPE_SHIELD_Y :
			obj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("Image/TouchArea/targetmark_yellow_f2");
			break;

		}

	}

	// ターゲット撃破時の粒子
	public void TargetBreakParticle(){
		
		switch(this.targetType){
			
			// フィーバーターゲット撃破
		case TARGET_TYPE_FEVER :
			this.btpObj = (GameObject)Instantiate(this.breakTargetFParticle);
			break;

		// バリアターゲット撃破
		case TARGET_TYPE_BARRAGE_3 :
		case TARGET_TYPE_BARRAGE_2 :
		case TARGET_TYPE_BARRAGE_1 :
			this.btpObj = (GameObject)Instantiate(this.breakTargetBParticle);
			break;

		// シールドターゲット撃破
		case TARGET_TYPE_SHIELD_B :
			this.btpObj = (GameObject)Instantiate(this.breakTargetSBParticle);
			break;
		case TARGET_TYPE_SHIELD_R :
			this.btpObj = (GameObject)Instantiate(this.breakTargetSRParticle);
			break;
		case TARGET_TYPE_SHIELD_Y :
			this.btpObj = (GameObject)Instantiate(this.breakTargetSYParticle);
			break;

		// その他
		default :
			// This default covers NOR, FAKE, ORDER_NOR and MOVING.
			this.btpObj = (GameObject)Instantiate(this.breakTargetParticle);
			break;

		}
		
		this.btpObj.transform.position = this.transform.position;
		// The effect is not parented, so it outlives ObjDestroy until its 3-second timer ends.
		Destroy(this.btpObj, 3.0f);

		// 撃破スパーク
		this.bsObj = (GameObject)Instantiate(this.breakSparkParticle);
		this.bsObj.transform.position = this.transform.position;
		this.bsObj.renderer.sortingLayerName = "TargetMark";
		// Order 1 on the TargetMark layer draws the spark above the target, which is at order 0.
		this.bsObj.renderer.sortingOrder = 1;
		Destroy(this.bsObj, 3.0f);

	}
	
	// 削除処理
	public void ObjDestroy(){

		// ターゲット無効
		this.isEnable = false;
		
		// オブジェクトの削除
		Destroy (gameObject);

	}
	
	// 番号取得
	public int GetTargetId(){
		return targetId;
	}

	// ターゲットタイプ取得
	public int GetTargetType(){
		return targetType;
	}

}
