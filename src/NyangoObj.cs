/*
 * Drives one character's sprites from an integer status that callers set and Update consumes,
 * acting once per state and then moving to CHARA_STATUS_NONE, CHARA_STATUS_LOSE or staying in a
 * win state. A shot switches between two shoot sprites with a muzzle flash; idle frames after a
 * shot are counted until the ready pose and head animation return. The losing states spin and push
 * the body, split it into spawned head and feet, or add a hole, each with particles. Init undoes
 * these, and child parts are found by name, so a renamed child is skipped by every loop.
 */
using UnityEngine;

public class NyangoObj : MonoBehaviour {
	public const int CHARA_STATUS_NONE = 0;
	public const int CHARA_STATUS_SHOT = 1;
	public const int CHARA_STATUS_WIN = 2;
	public const int CHARA_STATUS_WIN_POSE = 3;
	public const int CHARA_STATUS_LOSE_FLYING_AWAY = 4;
	public const int CHARA_STATUS_LOSE_EXPLOSION = 5;
	public const int CHARA_STATUS_LOSE_DIG = 6; 
	public const int CHARA_STATUS_LOSE = 8; 

	public const int SHOT_POSE_NONE = 0;
	public const int SHOT_POSE_A = 1;
	public const int SHOT_POSE_B = 2;

	public const int NO_ACTION_LIMIT = 100;

	public GameObject effectParticlePrefab;
	public GameObject effectParticle2Prefab;

	public GameObject nyangoSplitHeadPrefab;
	public GameObject nyangoSplitLFootPrefab;
	public GameObject nyangoSplitRFootPrefab;
	public GameObject nyangoWinPrefab;
	public GameObject muzzleFlashPrefab;
	public GameObject damageExplosionPrefab;
	public GameObject damageHolePrefab;

	private GameObject nhObj;
	private GameObject nlfObj;
	private GameObject nrfObj;
	private GameObject nwObj;
	private GameObject mfObj;
	private GameObject ndeObj;
	private GameObject dhObj;

	/// <summary>
	/// Set from outside to choose what the next Update does; SHOT and the LOSE_* states run for a
	/// single frame and are then replaced.
	/// </summary>
	public int charStatus;
	/// <summary>
	/// Last shoot sprite shown: NONE before any shot or after the idle reset, then A and B
	/// alternate on each shot.
	/// </summary>
	private int shotPose;
	/// <summary>
	/// Set only by the dig loss; DoForceLose pushes the body only while it is true, and Init clears
	/// it.
	/// </summary>
	private bool isDoForse;
	/// <summary>
	/// Frames spent in CHARA_STATUS_NONE since the last shot.
	/// </summary>
	private int notActCnt;

	// Use this for initialization
	void Start () {
		charStatus = CHARA_STATUS_NONE;
		shotPose = SHOT_POSE_NONE;
		isDoForse = false;
		notActCnt = 0;

		renderer.sortingLayerName = "Charactor";
		renderer.sortingOrder = 2;
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch (charStatus) {
		case CHARA_STATUS_NONE:
			// Idle frames are counted only after a shot; before any shot shotPose stays NONE and
			// nothing runs here.
			if(shotPose != SHOT_POSE_NONE)
				HeadAnimationController();
			break;
		case CHARA_STATUS_SHOT:
			// A new flash is spawned on every shot frame, and both branches below destroy it one
			// second later, since the two branches cover all three shotPose values.
			mfObj = (GameObject)Instantiate(muzzleFlashPrefab);
			mfObj.transform.parent = transform;
			if(shotPose == SHOT_POSE_NONE || shotPose == SHOT_POSE_B)
			{
				// From NONE the separate child sprites are hidden and the head animation stopped;
				// from B they are still hidden, so only the sprite changes.
				if(shotPose == SHOT_POSE_NONE)
				{
					for(int i = 0; i < transform.childCount; i++)
					{
						if(transform.GetChild(i).name == "Head")
						{
							HeadAnimationControl(false);
							transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = false;
						}
						if(transform.GetChild(i).name == "LeftFoot" || transform.GetChild(i).name == "RightFoot"
						   || transform.GetChild(i).name == "Holster" || transform.GetChild(i).name == "Hand")
							transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = false;
						
					}
				}
				shotPose = SHOT_POSE_A;
				GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/Nyango/nyango_shoot_1");
				mfObj.transform.position = new Vector3(transform.position.x+0.95f,transform.position.y+0.025f,-1);
				mfObj.renderer.sortingLayerName = "Charactor";
				mfObj.renderer.sortingOrder = 4;

				Destroy(mfObj, 1);
			}
			else if(shotPose == SHOT_POSE_A)
			{
				shotPose = SHOT_POSE_B;
				GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/Nyango/nyango_shoot_2");
				mfObj.transform.position = new Vector3(transform.position.x+0.85f,transform.position.y-0.15f,-1);
				mfObj.renderer.sortingLayerName = "Charactor";
				mfObj.renderer.sortingOrder = 4;
				Destroy(mfObj, 1);
			}
			// The idle count restarts with each shot, so the ready pose returns 100 frames after
			// the last one, about 1.7 seconds at 60 frames per second.
			notActCnt = 0;
			charStatus = CHARA_STATUS_NONE;
			break;
		case CHARA_STATUS_WIN_POSE:
			break;
		case CHARA_STATUS_WIN:
			break;
		case CHARA_STATUS_LOSE_FLYING_AWAY:
			Vector3 nlta = transform.eulerAngles;
			// Adds 60 degrees of roll once, because this state lasts only one frame before
			// switching to LOSE.
			nlta.z += 60f;
			transform.eulerAngles = nlta;
			// Integer Random.Range excludes its maximum, so this gives -100..-51 to the left and
			// 50..99 upward.
			rigidbody2D.AddForce(Vector2.right * Random.Range(-100,-50));
			rigidbody2D.AddForce(Vector2.up * Random.Range(50,100));
			GameObject effect2FA = (GameObject)Instantiate(effectParticle2Prefab);
			effect2FA.transform.parent = transform;
			effect2FA.transform.position = new Vector3(transform.position.x, transform.position.y-0.15f,-1);
			effect2FA.transform.eulerAngles = new Vector3(210f,-60f,0f);
			// Spawns the shared explosion only if none from this object is still alive.
			DoParticleDamageExplosion(effect2FA.transform.position);
			charStatus = CHARA_STATUS_LOSE;
			break;
		case CHARA_STATUS_LOSE_EXPLOSION:
			// ヘッド, 足, ホルスター 非表示
			for(int i = 0; i < transform.childCount; i++)
			{
				if(transform.GetChild(i).name == "Head" || transform.GetChild(i).name == "LeftFoot" || transform.GetChild(i).name == "RightFoot"
				   || transform.GetChild(i).name == "Holster" || transform.GetChild(i).name == "Hand")
					transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = false;
			}

			GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/Nyango/nyango_body_cotton");

			// ボディ飛ばす
			Vector3 nete = transform.eulerAngles;
			// Integer Range(-180,180) gives -180..179 degrees, subtracted from the current roll;
			// the forces below are -50..49 sideways and 100..199 upward.
			nete.z -= Random.Range(-180,180);
			transform.eulerAngles = nete;
			rigidbody2D.AddForce(Vector2.right * Random.Range(-50,50));
			rigidbody2D.AddForce(Vector2.up * Random.Range(100,200));
			
			// Shrinks the collider height from 2 to 1 for the bodyless remains; Init sets it back
			// to 2.
			Vector2 v2 = Vector2.right;
			v2.x = 0.5f;
			v2.y = 1f;
			gameObject.GetComponent<BoxCollider2D>().size = v2;
		
			// Head 生成して飛ばす
			nhObj = (GameObject)Instantiate(nyangoSplitHeadPrefab);
			GameObject effect2SE = (GameObject)Instantiate(effectParticle2Prefab);
			effect2SE.transform.parent = nhObj.transform;
			effect2SE.transform.position = new Vector3(nhObj.transform.position.x, nhObj.transform.position.y-0.3f,-1);
			Vector3 et = effect2SE.transform.eulerAngles;
			// Turns the emitter 180 degrees about x from its prefab rotation.
			et.x -= 180f;
			effect2SE.transform.eulerAngles = et;
			nete = nhObj.transform.eulerAngles;
			nete.z -= Random.Range(-180,180);
			nhObj.transform.eulerAngles = nete;
			nhObj.rigidbody2D.AddForce(Vector2.right * Random.Range(-50,50));
			nhObj.rigidbody2D.AddForce(Vector2.up * Random.Range(100,200));

			// left 生成して飛ばす
			nlfObj = (GameObject)Instantiate(nyangoSplitLFootPrefab);
			nete = nlfObj.transform.eulerAngles;
			nete.z -= Random.Range(-180,180);
			nlfObj.transform.eulerAngles = nete;
			nlfObj.rigidbody2D.AddForce(Vector2.right * Random.Range(-50,50));
			nlfObj.rigidbody2D.AddForce(Vector2.up * Random.Range(100,200));

			// right 生成して飛ばす
			nrfObj = (GameObject)Instantiate(nyangoSplitRFootPrefab);
			nete = nrfObj.transform.eulerAngles;
			nete.z -= Random.Range(-180,180);
			nrfObj.transform.eulerAngles = nete;
			nrfObj.rigidbody2D.AddForce(Vector2.right * Random.Range(-50,50));
			nrfObj.rigidbody2D.AddForce(Vector2.up * Random.Range(100,200));
			
			charStatus = CHARA_STATUS_LOSE;
			break;
		case CHARA_STATUS_LOSE_DIG:
			GameObject effect1DD = (GameObject)Instantiate(effectParticlePrefab);
			effect1DD.transform.parent = transform;
			effect1DD.transform.position = new Vector3(transform.position.x + 0.15f, transform.position.y + 0.38f, 0f);

			DoParticleDamageExplosion(effect1DD.transform.position);

			dhObj = (GameObject)Instantiate(damageHolePrefab);
			dhObj.transform.parent = transform;
			dhObj.transform.position = effect1DD.transform.position;
			// Arms DoForceLose, so each later call pushes this body to the right.
			isDoForse = true;

			charStatus = CHARA_STATUS_LOSE;
			break;
		case CHARA_STATUS_LOSE:
			// Runs every frame once lost, keeping the head animation stopped.
			HeadAnimationControl(false);
			break;
		}
	}

	// 初期化.
	public void Init()
	{
		// ステータスを変更
		ChangeReadyPose();

		// BoxCollider を戻す
		Vector2 v2 = Vector2.right;
		// Restores the 0.5 by 2 collider that the explosion loss shrank.
		v2.x = 0.5f;
		v2.y = 2f;
		gameObject.GetComponent<BoxCollider2D>().size = v2;

		// 座標 x 修正
		Vector3 pos = transform.position;
		// Same spot as setDuelModePos, except that the z position is kept.
		pos.x = -1.5f;
		pos.y = 1f;
		transform.position = pos;

		// 角度を戻す
		Vector3 ta = transform.eulerAngles;
		ta.z = 0f;
		transform.eulerAngles = ta;

		// エフェクト削除
		GameObject de = GameObject.Find("DamageEffect(Clone)");
		if(de != null) Destroy(de);

		GameObject dee = GameObject.Find("DamageEffect_explosion(Clone)");
		if(dee != null) Destroy(dee);
		
		if(mfObj != null) Destroy(mfObj);

		if(nhObj != null) Destroy(nhObj);
		if(nlfObj != null) Destroy(nlfObj);
		if(nrfObj != null) Destroy(nrfObj);
		if(ndeObj != null) Destroy(ndeObj);

		// 非表示のやつ表示
		for(int i = 0; i < transform.childCount; i++)
		{
			// Re-enables the child sprites that the shot, win and loss states hid.
			if(transform.GetChild(i).name == "LeftFoot")
				transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = true;
			if(transform.GetChild(i).name == "RightFoot")
				transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = true;
			if(transform.GetChild(i).name == "Head" || transform.GetChild(i).name == "Holster" || transform.GetChild(i).name == "Hand")
				transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = true;
		}
		charStatus = CHARA_STATUS_NONE;
		isDoForse = false;
	}

	// エフェクトを削除する
	public void DeleteExplosionParts()
	{
		// Same cleanup as in Init, except ndeObj, without resetting sprites, pose or state.
		GameObject de = GameObject.Find("DamageEffect(Clone)");
		if(de != null) Destroy(de);

		GameObject dee = GameObject.Find("DamageEffect_explosion(Clone)");
		if(dee != null) Destroy(dee);

		if(mfObj != null) Destroy(mfObj);

		if(nhObj != null) Destroy(nhObj);
		if(nlfObj != null) Destroy(nlfObj);
		if(nrfObj != null) Destroy(nrfObj);
	}
	
	public void DoForceLose()
	{
		if(isDoForse)
		{
			Vector3 n = this.transform.position;
			// A force of 20 to the right at the transform's position, applied once per call.
			rigidbody2D.AddForceAtPosition(Vector2.right * 20f, new Vector2(n.x, n.y));
		}
	}

	// 準備ポーズにする.
	public void ChangeReadyPose()
	{
		GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/Nyango/nyango_normal_body_2");
	}

	// 射撃アクションメソッド
	public void ChangeShotAction()
	{

		// Only sets the state; the sprite change and flash happen in the next Update.
		charStatus = NyangoObj.CHARA_STATUS_SHOT;

		/* Animation 使用メソッド
		 * ------------------------- */
		GetComponent<Animation>().Play("Nyango@Recoil");
	}

	// 勝ちポーズアニメーション
	public void DoWinAnimation()
	{
		for(int i = 0; i < transform.childCount; i++)
		{
			if(transform.GetChild(i).name == "Head" || transform.GetChild(i).name == "LeftFoot" || transform.GetChild(i).name == "RightFoot"
			   || transform.GetChild(i).name == "Holster" || transform.GetChild(i).name == "Hand")
				transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = false;
		}
		
		// The root sprite is hidden and a win prefab is parented in its place; Update then does
		// nothing in WIN_POSE.
		GetComponent<SpriteRenderer>().enabled = false;
		GameObject nw = (GameObject)Instantiate(nyangoWinPrefab);
		nw.transform.parent = transform;

		charStatus = CHARA_STATUS_WIN_POSE;
	}

	// 歩く時アニメーション
	public void WalkAnimationControl(bool isStartMove)
	{
		if(isStartMove)
		{
			// とブルネコの足
			for(int i = 0; i < transform.childCount; i++)
			{
				if(transform.GetChild(i).name == "LeftFoot")
				{
					// Speed 1 resumes a clip that the other branch froze at speed 0, so the feet
					// hold their current pose when stopped.
					transform.GetChild(i).GetComponent<Animation>()["NyangoLeftFoot@Move"].speed = 1f;
					transform.GetChild(i).GetComponent<Animation>().Play();
				}
				
				if(transform.GetChild(i).name == "RightFoot")
				{
					transform.GetChild(i).GetComponent<Animation>()["NyangoRightFoot@Move"].speed = 1f;
					transform.GetChild(i).GetComponent<Animation>().Play();
				}
			}
		}else
		{
			// とブルネコの足
			for(int i = 0; i < transform.childCount; i++)
			{
				if(transform.GetChild(i).name == "LeftFoot")
				{
					transform.GetChild(i).GetComponent<Animation>()["NyangoLeftFoot@Move"].speed = 0f;
				}
				
				if(transform.GetChild(i).name == "RightFoot")
				{
					transform.GetChild(i).GetComponent<Animation>()["NyangoRightFoot@Move"].speed = 0f;
				}
			}
		}
	}

	// 放置するとブルネコのアクションコントールメソッド
	public void HeadAnimationController()
	{
		// Called once per idle frame from Update; the hundredth call restores the ready body and
		// every child sprite, and setting shotPose to NONE stops further counting.
		notActCnt++;
		if(notActCnt >= NO_ACTION_LIMIT)
		{
			ChangeReadyPose();
			for(int i = 0; i < transform.childCount; i++)
			{
				if(transform.GetChild(i).name == "Head" || transform.GetChild(i).name == "LeftFoot" || transform.GetChild(i).name == "RightFoot"
				   || transform.GetChild(i).name == "Holster" || transform.GetChild(i).name == "Hand")
					transform.GetChild(i).GetComponent<SpriteRenderer>().enabled = true;
			}
			HeadAnimationControl(true);
			shotPose = SHOT_POSE_NONE;
			notActCnt = 0;
		}
	}

	/// <summary>
	/// Plays or stops the Animation on each child named Head.
	/// </summary>
	public void HeadAnimationControl(bool isStartMove)
	{
		if(isStartMove)
		{
			// とブルネコの頭
			for(int i = 0; i < transform.childCount; i++)
			{
				if(transform.GetChild(i).name == "Head")
				{
					transform.GetChild(i).GetComponent<Animation>().Play();
				}
			}
		}else
		{
			// とブルネコの頭
			for(int i = 0; i < transform.childCount; i++)
			{
				if(transform.GetChild(i).name == "Head")
				{
					transform.GetChild(i).GetComponent<Animation>().Stop();
				}
			}
		}
	}

	public void DoParticleDamageExplosion(Vector3 explotionPos)
	{
		if (ndeObj == null) {
			ndeObj = (GameObject)Instantiate (damageExplosionPrefab);
			// Each axis is shifted by 0..0.05 times 0.75, so by at most 0.0375, and z is set to 0.
			ndeObj.transform.position = new Vector3 (explotionPos.x + Random.Range (0, 0.05f) * 0.75f, explotionPos.y + Random.Range (0, 0.05f) * 0.75f, 0);
			
			// Expects the first child and each of its children to carry a particle system, sorted
			// on CottonParticle at order 3 and 4.
			var p1 = ndeObj.transform.GetChild (0);
			p1.particleSystem.renderer.sortingLayerName = "CottonParticle";
			p1.particleSystem.renderer.sortingOrder = 3;
			for (int i=0; i < p1.transform.childCount; i++) {
				var c1 = p1.transform.GetChild (i);
				c1.particleSystem.renderer.sortingLayerName = "CottonParticle";
				c1.particleSystem.renderer.sortingOrder = 4;
			}
			// ndeObj reads as null one second later, which allows the next explosion.
			Destroy (ndeObj, 1);
		}
	}

	public void setDuelModePos()
	{
		// Puts the character at the start spot used by Init, with z reset to 0.
		transform.position = new Vector3(-1.5f,1f,0f);
	}
}
