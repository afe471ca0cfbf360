/*
 * Runs one enemy character: it sets itself up by type, walks in from the right to a stop position,
 * and plays a one-time death effect when a lose status is set, then fades out and destroys itself.
 * Callers set it up with SetInfo, then SetMoveType, and later call SetStatus. Update reads
 * charStatus each frame; every lose status spawns effects and changes the pose, then passes
 * through CHARA_STATUS_DEATH to CHARA_STATUS_LOSE, setting isDead. Once isDead is set, a timer
 * starts a fade, and the object is destroyed when child 0 becomes fully transparent. Much of the
 * code relies on child order: child 0 is the body sprite, and children 1 and 2 hold the foot
 * Animation components.
 */
using UnityEngine;

public class EnemyObj : MonoBehaviour {
	/// <summary>
	/// Values 2 to 7 are one-shot triggers: Update handles each one in a single frame and then
	/// moves it on to CHARA_STATUS_DEATH.
	/// </summary>
	public const int CHARA_STATUS_NONE = 0;
	public const int CHARA_STATUS_WIN = 1;
	public const int CHARA_STATUS_LOSE_FLYING_AWAY = 2;
	public const int CHARA_STATUS_LOSE_DIG = 3;
	public const int CHARA_STATUS_LOSE_CLASH = 4;
	public const int CHARA_STATUS_LOSE_SPLIT = 5;
	public const int CHARA_STATUS_LOSE_NECK_FLY = 6;
	public const int CHARA_STATUS_LOSE_BEEHIVE = 7;
	public const int CHARA_STATUS_DEATH = 8;
	public const int CHARA_STATUS_LOSE = 9;

	/// <summary>
	/// Types 4 to 7 get a shield in SetInfo, and IsEnemyHavingShield tests for that range. Types 8
	/// and 9 take separate branches for pose, split and walk-in.
	/// </summary>
	public const int ENEMY_TYPE_NORMAL_A = 0;
	public const int ENEMY_TYPE_NORMAL_B = 1;
	public const int ENEMY_TYPE_NORMAL_C = 2;
	public const int ENEMY_TYPE_NORMAL = 3;
	public const int ENEMY_TYPE_SHIELD = 4;
	public const int ENEMY_TYPE_ORDER_B = 5;
	public const int ENEMY_TYPE_ORDER_R = 6;
	public const int ENEMY_TYPE_ORDER_Y = 7;

	public const int ENEMY_TYPE_MOVING = 8;
	public const int ENEMY_TYPE_MOVING_B = 9;

	/// <summary>
	/// These values are read by SetMoveType and by the walk-in code in Update.
	/// </summary>
	public const int MOVE_TYPE_STOP = 0;
	public const int MOVE_TYPE_POS_A = 1;
	public const int MOVE_TYPE_POS_B = 2;
	public const int MOVE_TYPE_POS_C = 3;
	public const int MOVE_TYPE_MOVING = 4;
	public enum MOVE_TYPE { DROP = MOVE_TYPE_STOP }

	/// <summary>
	/// The level comes from SetStatus. It picks one of four explosion prefabs and the spout
	/// emission rate in CalcSpoutParticleVal.
	/// </summary>
	public const int PARTICLE_LV_1 = 0;
	public const int PARTICLE_LV_2 = 1;
	public const int PARTICLE_LV_3 = 2;
	public const int PARTICLE_LV_4 = 3;

	/// <summary>
	/// Measured in seconds of disappearTime, which starts counting once isDead is true.
	/// </summary>
	public const float DISSAPEAR_START_TIME = 1.5f;

	public GameObject effectParticlePrefab;
	public GameObject effectParticleSpoutPrefab;
	public GameObject effectParticleMachinegunPrefab;
	public GameObject effectParticleExplosion1Prefab;
	public GameObject effectParticleExplosion2Prefab;
	public GameObject effectParticleExplosion3Prefab;
	public GameObject effectParticleExplosion4Prefab;
	public GameObject damageExplosionPrefab;
	public GameObject enemySplitPartsPrefab;
	public GameObject enemySplitHeadPrefab;
	public GameObject enemyShieldPrefab;
	public GameObject breakShieldPrefab;
	public GameObject breakShieldBPrefab;
	public GameObject breakShieldRPrefab;
	public GameObject breakShieldYPrefab;
	public GameObject muzzleFlashPrefab;
	public GameObject recochetsFlashPrefab;
	public GameObject recochetsFlash2Prefab;

	/// <summary>
	/// Holds the split body or head piece. It is not parented to this enemy, so Update spins and
	/// fades it separately, and ObjDestroy must destroy it explicitly.
	/// </summary>
	private GameObject espObj;
	/// <summary>
	/// Holds the latest lose effects, which are parented to this enemy. Init destroys them.
	/// </summary>
	public GameObject epObj;
	public GameObject ep2Obj;
	/// <summary>
	/// DoParticleDamageExplosion creates this only while it is null, and it is destroyed after 1
	/// second. At most one damage explosion therefore exists per enemy at a time.
	/// </summary>
	private GameObject edeObj;
	/// <summary>
	/// Holds the latest ricochet flash. It is removed after 1 second or by Init.
	/// </summary>
	private GameObject mfObj;
	/// <summary>
	/// Set only by SetInfo for types 4 to 7. SetShieldLayer and BreakShield do nothing while it is
	/// null.
	/// </summary>
	private GameObject shieldObj;
	private GameObject bspObj;

	public int enemyType;
	public int charStatus;

	private int particleScale;

	private bool isDead;
	/// <summary>
	/// Set by the dig, clash, split, neck-fly and beehive lose states, but not by flying away.
	/// DoForceLose pushes the enemy only while it is true.
	/// </summary>
	private bool isDoForse;

	private float disappearTime;

	private int moveType;

	public int targetId = -1;

	/// <summary>
	/// startPos is an x offset for the POS types and an absolute x for MOVING. stopPos is always an
	/// absolute x that the walk-in stops at.
	/// </summary>
	private float startPos;
	private float stopPos;
	private bool isMoveStop;

	/// <summary>
	/// Set at random on a split, so the lower body keeps walking left while it fades.
	/// </summary>
	private bool isWalkingAfterDeath;

	/// <summary>
	/// Stops the walk-in only while the status is CHARA_STATUS_NONE; lose effects still run when it
	/// is true.
	/// </summary>
	public bool isPause;
	
	private void Start () {
		charStatus = CHARA_STATUS_NONE;
		isDoForse = false;
		isMoveStop = false;
	}

	/// <summary>
	/// Forces z to 0 and clears the pause. For types 4 to 7, it adds a shield child at z -1 so the
	/// shield draws in front. The three ORDER types swap the shield sprite for their colour. Other
	/// types get no shield.
	/// </summary>
	public void SetInfo(int type){
		enemyType = type;
		transform.position = new Vector3 (transform.position.x, transform.position.y, 0f);

		isPause = false;

		switch (enemyType) {
			case ENEMY_TYPE_SHIELD:
				shieldObj = (GameObject)Instantiate (enemyShieldPrefab);
				shieldObj.transform.parent = this.transform;
				shieldObj.transform.position = new Vector3 (transform.position.x, transform.position.y, -1f);
				break;
			case ENEMY_TYPE_ORDER_B:
				shieldObj = (GameObject)Instantiate (enemyShieldPrefab);
				shieldObj.transform.parent = this.transform;
				shieldObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/Shield/shield_blue");
				shieldObj.transform.position = new Vector3 (transform.position.x, transform.position.y, -1f);
				break;
			case ENEMY_TYPE_ORDER_R:
				shieldObj = (GameObject)Instantiate (enemyShieldPrefab);
				shieldObj.transform.parent = this.transform;
				shieldObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/Shield/shield_red");
				shieldObj.transform.position = new Vector3 (transform.position.x, transform.position.y, -1f);
				break;
			case ENEMY_TYPE_ORDER_Y:
				shieldObj = (GameObject)Instantiate (enemyShieldPrefab);
				shieldObj.transform.parent = this.transform;
				shieldObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/Shield/shield_yellow");
				shieldObj.transform.position = new Vector3 (transform.position.x, transform.position.y, -1f);
				break;
		}
	}

	public void SetTargetId (int num) {
		targetId = num;
	}
	
	public int GetTargetId (){
		return targetId;
	}

	public int GetEnemyType (){
		return enemyType;
	}

	/// <summary>
	/// Set the lose status and the particle level together: the next Update consumes the status and
	/// reads particleScale to size its effects.
	/// </summary>
	public void SetStatus(int st,int particleLv){
		charStatus = st;
		particleScale = particleLv;
	}

	/// <summary>
	/// The MOVING branch reads enemyType, so SetInfo must be called first. The POS types shift the
	/// enemy right from where it already is, while stopPos is an absolute x.
	/// </summary>
	public void SetMoveType(int type){
		moveType = type;

		switch (moveType) {
		case MOVE_TYPE_POS_A:
			// The enemy is shifted 1.5 right and then walks in to about 1 ± 0.15.
			startPos = 1.5f;
			transform.position = new Vector3 (transform.position.x + startPos, transform.position.y, 0f);
			stopPos = 1f + UnityEngine.Random.Range(-150f,150f)/1000f;
			break;
		// Example: the enemy moves 2 to the right, and Random.Range(-150f,150f)/1000f adds -0.15
		// to 0.15, so it stops between x 1.35 and 1.65.
		case MOVE_TYPE_POS_B:
			startPos = 2f;
			transform.position = new Vector3 (transform.position.x + startPos, transform.position.y, 0f);
			stopPos = 1.5f + UnityEngine.Random.Range(-150f,150f)/1000f;
			break;
		case MOVE_TYPE_POS_C:
			startPos = 2.5f;
			transform.position = new Vector3 (transform.position.x + startPos, transform.position.y, 0f);
			stopPos = 2f + UnityEngine.Random.Range(-150f,150f)/1000f;
			break;
		case MOVE_TYPE_STOP:
			// The enemy drops in: x shifts by -1 to 1 and y rises by 2 to 2.5. The feet stop
			// because Update never walks this move type.
			transform.position = new Vector3 (transform.position.x + UnityEngine.Random.Range(-1000f,1000f)/1000f, transform.position.y + UnityEngine.Random.Range(0f,500f)/1000f + 2f, 0f);
			transform.GetChild(1).gameObject.GetComponent<Animation>().Stop();
			transform.GetChild(2).gameObject.GetComponent<Animation>().Stop();
			break;
		// Type 8 starts at x 5 and type 9 at x 5.75, and both walk to x -3.5.
		case MOVE_TYPE_MOVING:
			if(enemyType == ENEMY_TYPE_MOVING){
				startPos = 5f;
				stopPos = -3.5f;
			}
			else{
				startPos = 5.75f;
				stopPos = -3.5f;
			}
			transform.position = new Vector3 (startPos, transform.position.y, 0f);
			break;
		}
	}

	public bool GetIsMoveStop(){
		return isMoveStop;
	}

	/// <summary>
	/// Each shield is ordered 32 - num, so num 0 gives 32 and num 5 gives 31. Ricochet flashes at
	/// order 33 draw above every shield where num is 0 or more.
	/// </summary>
	public void SetShieldLayer(int num){
		if (shieldObj != null) {
			shieldObj.renderer.sortingLayerName = "Charactor";
			shieldObj.renderer.sortingOrder = 32 - num;
		}
	}

	public bool GetIsDead(){
		return isDead;
	}

	/// <summary>
	/// Setting this to true starts the fade path in Update, the same as reaching
	/// CHARA_STATUS_DEATH.
	/// </summary>
	public void SetIsDead(bool setIdDead){
		isDead = setIdDead;
	}

	/// <summary>
	/// While dead, the fade block runs first. Once the fade has started it returns, so the status
	/// switch no longer runs.
	/// </summary>
	private void Update () {
		if (isDead) {
			WalkLowerBody();
			if(espObj != null){
				// Spins the detached piece 5 degrees clockwise each frame.
				Vector3 trans = espObj.transform.eulerAngles;
				trans.z -= 5f;
				espObj.transform.eulerAngles = trans;

			}
			disappearTime += Time.deltaTime;
			if(disappearTime >= DISSAPEAR_START_TIME){
				// フェードアウト
				if(espObj != null){
					SpriteRenderer dMr = espObj.GetComponent<SpriteRenderer>();
					if(dMr != null){
						// Alpha drops by 0.1 per frame, so a fully opaque piece is clear after
						// about 10 frames.
						float dTmpAlfa = dMr.color.a - 0.1f;
						if(dTmpAlfa <= 0){
							dTmpAlfa = 0;
						}
						Color dCol = dMr.color;
						dCol.a = dTmpAlfa;
						dMr.color = dCol;
					}
				}
				// The body's alpha drives removal. ObjDestroy is called when it reaches 0, but
				// Destroy takes effect at the end of the frame, so the alpha writes below still
				// run.
				SpriteRenderer mr = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
				if(mr != null){
					float tmpAlfa = mr.color.a - 0.1f;
					if(tmpAlfa <= 0){
						tmpAlfa = 0;
						ObjDestroy();
					}
					Color col = mr.color;
					col.a = tmpAlfa;
					mr.color = col;

					// Every child with a SpriteRenderer, including the shield and child 0 itself,
					// gets the body's alpha, so the whole figure fades as one.
					for(int i = 0; i < transform.childCount; i++) {
						Transform trans = transform.GetChild(i);
						SpriteRenderer tmpMr = trans.GetComponent<SpriteRenderer>();
						if(tmpMr != null){
							Color tmpCol = tmpMr.color;
							tmpCol.a = tmpAlfa;
							tmpMr.color = tmpCol;
						}
					}
				}
				return;
			}
		}

		switch(charStatus) {
			case CHARA_STATUS_NONE:
				if(isPause){
					break;
				}
				// Speed is 0.05 per 1/60 s, which is 0.05 per frame at 60 fps or 3 units per
				// second. MOVING uses 0.075, or 4.5 units per second, so its walk from x 5 to -3.5
				// takes about 1.9 seconds.
				if(moveType != MOVE_TYPE_STOP && !isMoveStop){
					if(transform.position.x > stopPos){
						float val = -0.05f * (Time.deltaTime*60);
						if(moveType == MOVE_TYPE_MOVING){
							val = -0.075f * (Time.deltaTime*60);
						}
						transform.position = new Vector3 (transform.position.x + val, transform.position.y, 0f);
					}
					else{
						// The last step can pass stopPos, so x is snapped onto it. The feet then
						// stop, and isMoveStop keeps this branch from running again.
						transform.position = new Vector3 (stopPos, transform.position.y, 0f);
						isMoveStop = true;
						transform.GetChild(1).gameObject.GetComponent<Animation>().Stop();
						transform.GetChild(2).gameObject.GetComponent<Animation>().Stop();
					}
				}
				break;

			case CHARA_STATUS_WIN:
				
				break;

			// Tilts the enemy 60 degrees clockwise and adds forces of 50 to 99 to the right and 50
			// to 149 upward. Integer Random.Range excludes its upper bound.
			case CHARA_STATUS_LOSE_FLYING_AWAY:
				DoParticleDamageExplosion();
				ChangeLosePoseFlyingAway();
				Vector3 ang = transform.eulerAngles;
				ang.z -= 60;
				transform.eulerAngles = ang;

				rigidbody2D.AddForce(Vector2.right * UnityEngine.Random.Range(50,100));
				rigidbody2D.AddForce(Vector2.up * UnityEngine.Random.Range(50,150));

				switch(particleScale){
					case PARTICLE_LV_1:
						epObj = (GameObject)Instantiate(effectParticleExplosion1Prefab);
						break;
					case PARTICLE_LV_2:
						epObj = (GameObject)Instantiate(effectParticleExplosion2Prefab);
						break;
					case PARTICLE_LV_3:
						epObj = (GameObject)Instantiate(effectParticleExplosion3Prefab);
						break;
					case PARTICLE_LV_4:
						epObj = (GameObject)Instantiate(effectParticleExplosion4Prefab);
						break;
				}
				epObj.transform.parent = this.transform;
				epObj.transform.position = new Vector3(transform.position.x - 0.4f,transform.position.y - 0.15f, -1);
				epObj.transform.eulerAngles = new Vector3(210, 60f, 0f);
				
				// Moving to DEATH makes this branch run only once. The next frame sets isDead.
				charStatus = CHARA_STATUS_DEATH;
				break;
			
			// The dig state keeps its pose. It only adds a particle effect just above the enemy.
			case CHARA_STATUS_LOSE_DIG:
				DoParticleDamageExplosion();

				epObj = (GameObject)Instantiate(effectParticlePrefab);
				epObj.transform.parent = this.transform;
				epObj.transform.position = new Vector3(transform.position.x + 0.05f ,transform.position.y + 0.35f, 0);

				isDoForse = true;

				charStatus = CHARA_STATUS_DEATH;
				break;
			
			case CHARA_STATUS_LOSE_CLASH:
				DoParticleDamageExplosion();
				ChangeLosePoseClash();
				
				switch(particleScale){
					case PARTICLE_LV_1:
						epObj = (GameObject)Instantiate(effectParticleExplosion1Prefab);
						break;
					case PARTICLE_LV_2:
						epObj = (GameObject)Instantiate(effectParticleExplosion2Prefab);
						break;
					case PARTICLE_LV_3:
						epObj = (GameObject)Instantiate(effectParticleExplosion3Prefab);
						break;
					case PARTICLE_LV_4:
						epObj = (GameObject)Instantiate(effectParticleExplosion4Prefab);
						break;
				}
				epObj.transform.parent = this.transform;
				epObj.transform.position = new Vector3(transform.position.x + 0.1f,transform.position.y + 0.25f, -1);
				
				// The explosion draws on the CottonParticle layer at order 2. The damage
				// explosion's root draws at order 1, below it.
				epObj.renderer.sortingLayerName = "CottonParticle";
				epObj.renderer.sortingOrder = 2;
				
				ep2Obj = (GameObject)Instantiate(effectParticleSpoutPrefab);
				ep2Obj.transform.parent = this.transform;
				ep2Obj.GetComponent<ParticleSystem>().emissionRate = CalcSpoutParticleVal();
				ep2Obj.transform.position = new Vector3(transform.position.x + 0.15f,transform.position.y + 0.25f, 0);
				
				isDoForse = true;
				
				charStatus = CHARA_STATUS_DEATH;
				break;
			
			// The upper body flies off as a separate object through SplitPartsInstance. The pose
			// change then swaps what stays behind for a lower-body sprite.
			case CHARA_STATUS_LOSE_SPLIT:
				DoParticleDamageExplosion();
				SplitPartsInstance();
				ChangeLosePoseSplit();
				
				switch(particleScale){
					case PARTICLE_LV_1:
						epObj = (GameObject)Instantiate(effectParticleExplosion1Prefab);
						break;
					case PARTICLE_LV_2:
						epObj = (GameObject)Instantiate(effectParticleExplosion2Prefab);
						break;
					case PARTICLE_LV_3:
						epObj = (GameObject)Instantiate(effectParticleExplosion3Prefab);
						break;
					case PARTICLE_LV_4:
						epObj = (GameObject)Instantiate(effectParticleExplosion4Prefab);
						break;
				}
				epObj.transform.parent = this.transform;
				epObj.transform.position = new Vector3(transform.position.x,transform.position.y - 0.3f, -1);
				epObj.renderer.sortingLayerName = "CottonParticle";
				epObj.renderer.sortingOrder = 2;
				
				ep2Obj = (GameObject)Instantiate(effectParticleSpoutPrefab);
				ep2Obj.transform.parent = this.transform;
				ep2Obj.GetComponent<ParticleSystem>().emissionRate = CalcSpoutParticleVal();
				switch (enemyType) {
					case ENEMY_TYPE_MOVING:
					case ENEMY_TYPE_MOVING_B:
						ep2Obj.transform.position = new Vector3(transform.position.x,transform.position.y - 0.3f, 0);
						break;
					default:
						ep2Obj.transform.position = new Vector3(transform.position.x + 0.3f,transform.position.y - 0.2f, 0);
						break;
				}
				
				isDoForse = true;

				// Random.Range(0, 2) returns 0 or 1, so about half of the non-moving enemies keep
				// walking after a split.
				if (UnityEngine.Random.Range (0, 2) == 0 && enemyType != ENEMY_TYPE_MOVING && enemyType != ENEMY_TYPE_MOVING_B) {
					isWalkingAfterDeath = true;
				}

				charStatus = CHARA_STATUS_DEATH;
				break;
			
			case CHARA_STATUS_LOSE_NECK_FLY:
				DoParticleDamageExplosion();
				SplitHeadInstance();
				ChangeLosePoseNeckFly();
				
				switch(particleScale){
					case PARTICLE_LV_1:
						epObj = (GameObject)Instantiate(effectParticleExplosion1Prefab);
						break;
					case PARTICLE_LV_2:
						epObj = (GameObject)Instantiate(effectParticleExplosion2Prefab);
						break;
					case PARTICLE_LV_3:
						epObj = (GameObject)Instantiate(effectParticleExplosion3Prefab);
						break;
					case PARTICLE_LV_4:
						epObj = (GameObject)Instantiate(effectParticleExplosion4Prefab);
						break;
				}
				epObj.transform.parent = this.transform;
				epObj.transform.position = new Vector3(transform.position.x + 0.2f,transform.position.y, -1);
				epObj.renderer.sortingLayerName = "CottonParticle";
				epObj.renderer.sortingOrder = 2;
				
				ep2Obj = (GameObject)Instantiate(effectParticleSpoutPrefab);
				ep2Obj.transform.parent = this.transform;
				ep2Obj.GetComponent<ParticleSystem>().emissionRate = CalcSpoutParticleVal();
				ep2Obj.transform.position = new Vector3(transform.position.x + 0.2f,transform.position.y, 0);
				
				isDoForse = true;
				
				charStatus = CHARA_STATUS_DEATH;
				break;
			
			// The beehive state adds no damage explosion or pose change, only the machine-gun
			// effect, placed one unit nearer the camera than the enemy.
			case CHARA_STATUS_LOSE_BEEHIVE:

				epObj = (GameObject)Instantiate(effectParticleMachinegunPrefab);
				epObj.transform.parent = this.transform;
				epObj.transform.position = new Vector3(transform.position.x + 0.1f ,transform.position.y, transform.position.z - 1);

				isDoForse = true;
				
				charStatus = CHARA_STATUS_DEATH;
				break;
			
			// This gives a one-frame gap between the lose effects and the start of the fade timer.
			case CHARA_STATUS_DEATH:
				isDead = true;
				charStatus = CHARA_STATUS_LOSE;
				break;

			case CHARA_STATUS_LOSE:
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Resets rotation, removes the parented effects and the flash, and returns to
	/// CHARA_STATUS_NONE. Destroyed feet, swapped sprites and isDead stay as they are.
	/// </summary>
	public void Init(){
		Vector3 ang = transform.eulerAngles;
		ang.z = 0;
		transform.eulerAngles = ang;

		if(epObj != null){
			Destroy(epObj);
		}
		if(ep2Obj != null){
			Destroy(ep2Obj);
		}
		if(mfObj != null){
			Destroy(mfObj);
		}

		charStatus = CHARA_STATUS_NONE;
		isDoForse = false;
	}

	/// <summary>
	/// Does nothing unless a lose state has set isDoForse.
	/// </summary>
	public void DoForceLose(){
		if(isDoForse){
			Vector3 pos = transform.position;
			// A leftward force of 30, applied at the enemy's own position.
			rigidbody2D.AddForceAtPosition(Vector2.right * -30, new Vector2(pos.x , pos.y));
		}
	}

	/* 周囲に飛ばされるポーズ */
	public void ChangeLosePoseFlyingAway () {
		// Moving types speed their foot animations up to 5. The other types swap the Body sprite
		// according to their type and remove both feet.
		switch (enemyType) {
			case ENEMY_TYPE_MOVING:
			case ENEMY_TYPE_MOVING_B:
				transform.GetChild(1).gameObject.GetComponent<Animation>()["EnemyLeftFoot@Move"].speed = 5;
				transform.GetChild(2).gameObject.GetComponent<Animation>()["EnemyRightFoot@Move"].speed = 5;
				break;
			default:
				// Destroy is deferred to the end of the frame, so childCount does not change
				// during this loop.
				for(int i = 0; i < transform.childCount; i++) {
					Transform trans = transform.GetChild(i);
					if (trans.name.Equals ("Body")) {
						switch (enemyType) {
						case ENEMY_TYPE_NORMAL_A:
							trans.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/kuma_khaki_blowoff");
							break;
						case ENEMY_TYPE_NORMAL_B:
							trans.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/henchman2_clash_2");
							break;
						case ENEMY_TYPE_NORMAL_C:
							trans.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/kuma_black_blowoff");
							break;
						default:
							trans.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/kuma_khaki_blowoff");
							break;
						}
					}
					if (trans.name.Equals ("LeftFoot")) {
						Destroy(trans.gameObject);
					}
					if (trans.name.Equals ("RightFoot")) {
						Destroy(trans.gameObject);
					}
				}
				break;
		}
	}

	/// <summary>
	/// Only types 0 to 2 change here. The body sprite is replaced and children 1 and 2, the feet,
	/// are destroyed.
	/// </summary>
	public void ChangeLosePoseClash (){
		switch (enemyType) {
			case ENEMY_TYPE_NORMAL_A:
				transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/henchman1_clash_1");
				Destroy(transform.GetChild(1).gameObject);
				Destroy(transform.GetChild(2).gameObject);
				break;
			case ENEMY_TYPE_NORMAL_B:
				transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/henchman2_clash_1");
				Destroy(transform.GetChild(1).gameObject);
				Destroy(transform.GetChild(2).gameObject);
				break;
			case ENEMY_TYPE_NORMAL_C:
				transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/kuma_black_blowoff");
				Destroy(transform.GetChild(1).gameObject);
				Destroy(transform.GetChild(2).gameObject);
				break;
		}
	}

	/// <summary>
	/// Replaces any earlier split piece with an unparented one, so it falls under its own physics.
	/// Its spout is parented to it and flipped 180 degrees on x. The piece is tilted 60 degrees and
	/// pushed 50 to 99 right and 150 to 249 up.
	/// </summary>
	public void SplitPartsInstance (){
		if(espObj != null){
			Destroy(espObj);
		}
		espObj = (GameObject)Instantiate(enemySplitPartsPrefab);
		switch (enemyType) {
			case ENEMY_TYPE_MOVING:
			case ENEMY_TYPE_MOVING_B:
				espObj.transform.position = new Vector3 (transform.position.x, transform.position.y, 0);
				break;
			default:
				espObj.transform.position = new Vector3 (transform.position.x + 0.4f, transform.position.y, 0);
				break;
		}
		espObj.renderer.sortingLayerName = "Charactor";
		espObj.renderer.sortingOrder = 2;

		// This spout is a local object owned by espObj, so it is destroyed along with that piece.
		GameObject ep2Obj = (GameObject)Instantiate(effectParticleSpoutPrefab);
		ep2Obj.transform.parent = espObj.transform;
		ep2Obj.GetComponent<ParticleSystem>().emissionRate = CalcSpoutParticleVal();
		switch (enemyType) {
		case ENEMY_TYPE_MOVING:
		case ENEMY_TYPE_MOVING_B:
			ep2Obj.transform.position = new Vector3(espObj.transform.position.x - 0.3f,espObj.transform.position.y - 0.3f, -1);
			break;
		default:
			ep2Obj.transform.position = new Vector3(espObj.transform.position.x,espObj.transform.position.y - 0.5f, -1);
			break;
		}
		Vector3 ang = ep2Obj.transform.eulerAngles;
		ang.x -= 180;
		ep2Obj.transform.eulerAngles = ang;
		
		Vector3 ang2 = espObj.transform.eulerAngles;
		ang2.z -= 60;
		espObj.transform.eulerAngles = ang2;
		
		espObj.rigidbody2D.AddForce(Vector2.right * UnityEngine.Random.Range(50,100));
		espObj.rigidbody2D.AddForce(Vector2.up * UnityEngine.Random.Range(150,250));
	}

	/// <summary>
	/// Moving types get a lower-body sprite on child 0 with its rotation cleared, and lose their
	/// feet. The other types keep their feet but stop them, so WalkLowerBody can restart them.
	/// </summary>
	public void ChangeLosePoseSplit(){
		switch (enemyType) {
			case ENEMY_TYPE_MOVING:
			case ENEMY_TYPE_MOVING_B:
				GameObject child = transform.GetChild(0).gameObject;
				child.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/kuma_cactus_blowoff_lower_1");
				child.transform.position = new Vector3(transform.position.x,transform.position.y - 0.5f, -1);
				Vector3 ang2 = child.transform.eulerAngles;
				ang2.z = 0;
				child.transform.eulerAngles = ang2;
				Destroy (transform.GetChild(1).gameObject);
				Destroy (transform.GetChild(2).gameObject);
				break;
			default:
				for (int i = 0; i < transform.childCount; i++) {
					Transform trans = transform.GetChild(i);
					if (trans.name.Equals ("Body")) {
						trans.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/kuma_blowoff_lower_1");
						trans.gameObject.transform.position = new Vector3(transform.position.x + 0.2f ,transform.position.y - 0.45f, -1);
					}
					if (trans.name.Equals ("LeftFoot")) {
						trans.transform.GetComponent<Animation>().Stop();
					}
					if (trans.name.Equals ("RightFoot")) {
						trans.transform.GetComponent<Animation>().Stop();
					}
				}
				break;
		}

	}

	/// <summary>
	/// Works like SplitPartsInstance with the head prefab, but with a smaller push: 10 to 49 right
	/// and 150 to 199 up.
	/// </summary>
	public void SplitHeadInstance (){
		if(espObj != null){
			Destroy(espObj);
		}
		espObj = (GameObject)Instantiate(enemySplitHeadPrefab);
		espObj.transform.position = new Vector3 (transform.position.x + 0.4f, transform.position.y, 0);
		espObj.renderer.sortingLayerName = "Charactor";
		espObj.renderer.sortingOrder = 2;

		GameObject ep2Obj = (GameObject)Instantiate(effectParticleSpoutPrefab);
		ep2Obj.transform.parent = espObj.transform;
		ep2Obj.GetComponent<ParticleSystem>().emissionRate = CalcSpoutParticleVal();
		ep2Obj.transform.position = new Vector3(espObj.transform.position.x,espObj.transform.position.y - 0.3f, -1);
		Vector3 ang = ep2Obj.transform.eulerAngles;
		ang.x -= 180;
		ep2Obj.transform.eulerAngles = ang;
		
		Vector3 ang2 = espObj.transform.eulerAngles;
		ang2.z -= 60;
		espObj.transform.eulerAngles = ang2;
		
		espObj.rigidbody2D.AddForce(Vector2.right * UnityEngine.Random.Range(10,50));
		espObj.rigidbody2D.AddForce(Vector2.up * UnityEngine.Random.Range(150,200));

	}

	/// <summary>
	/// Types 0 to 2 get the same headless Body sprite. The body shifts, the feet are removed, and
	/// the enemy tilts 30 degrees with forces of 50 to 79 right and 80 to 99 up.
	/// </summary>
	public void ChangeLosePoseNeckFly () {
		for(int i = 0; i < transform.childCount; i++) {
			Transform trans = transform.GetChild(i);
			if (trans.name.Equals ("Body")) {
				switch (enemyType) {
					case ENEMY_TYPE_NORMAL_A:
						trans.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/kuma_blowoff_2");
						break;
					case ENEMY_TYPE_NORMAL_B:
						trans.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/kuma_blowoff_2");
						break;
					case ENEMY_TYPE_NORMAL_C:
						trans.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Charactor/kuma_blowoff_2");
						break;
				}
				trans.gameObject.transform.position = new Vector3(transform.position.x + 0.1f ,transform.position.y - 0.3f, -1);
			}
			if (trans.name.Equals ("LeftFoot")) {
				Destroy(trans.gameObject);
			}
			if (trans.name.Equals ("RightFoot")) {
				Destroy(trans.gameObject);
			}
		}
		Vector3 ang = transform.eulerAngles;
		ang.z -= 30;
		transform.eulerAngles = ang;
		
		rigidbody2D.AddForce(Vector2.right * UnityEngine.Random.Range(50,80));
		rigidbody2D.AddForce(Vector2.up * UnityEngine.Random.Range(80,100));

	}

	/// <summary>
	/// The flash lands at an x offset of -0.6 to -0.2 and a y offset of -0.4 to 0.3 from the enemy.
	/// It draws at order 33, above the shields.
	/// </summary>
	public void DoGuardParticle () {
		mfObj = (GameObject)Instantiate(recochetsFlashPrefab);
		mfObj.transform.parent = this.transform;
		mfObj.transform.position = new Vector3 (transform.position.x - 0.5f + UnityEngine.Random.Range (-0.1f, 0.3f), transform.position.y + UnityEngine.Random.Range (-0.4f,0.3f) , -1f);
		mfObj.renderer.sortingLayerName = "Charactor";
		mfObj.renderer.sortingOrder = 33;

		Destroy(mfObj, 1f);
	}

	/// <summary>
	/// shieldObj is set only for types 4 to 7, so one of the four cases always supplies bspObj. The
	/// break effect lasts 3 seconds at the shield's spot.
	/// </summary>
	public void BreakShield () {
		if (shieldObj != null) {
			switch (enemyType) {
			case ENEMY_TYPE_SHIELD:
				bspObj = (GameObject)Instantiate (breakShieldPrefab);
				break;
			case ENEMY_TYPE_ORDER_B:
				bspObj = (GameObject)Instantiate (breakShieldBPrefab);
				break;
			case ENEMY_TYPE_ORDER_R:
				bspObj = (GameObject)Instantiate (breakShieldRPrefab);
				break;
			case ENEMY_TYPE_ORDER_Y:
				bspObj = (GameObject)Instantiate (breakShieldYPrefab);
				break;
			}
			bspObj.transform.position = new Vector3 (shieldObj.transform.position.x, shieldObj.transform.position.y, -1f);
			Destroy (bspObj, 3f);
			Destroy(shieldObj);
		}
	}

	/// <summary>
	/// The offsets are scaled by 0.75, so x ranges from 0 to 0.45 and y from -0.45 to 0.6. The root
	/// particle system draws at order 1 and its children at order 2 on CottonParticle.
	/// </summary>
	public void DoParticleDamageExplosion () {
		if(edeObj == null){
			edeObj = (GameObject)Instantiate(damageExplosionPrefab);
			edeObj.transform.position = new Vector3 (transform.position.x + UnityEngine.Random.Range(0f, 0.6f) * 0.75f, transform.position.y + UnityEngine.Random.Range (-0.6f,0.8f) * 0.75f, 0);
			Transform chiledOne = edeObj.transform.GetChild(0);
			chiledOne.particleSystem.renderer.sortingLayerName = "CottonParticle";
			chiledOne.particleSystem.renderer.sortingOrder = 1;
			for(int i = 0; i < chiledOne.transform.childCount; i++) {
				Transform trans = chiledOne.transform.GetChild(i);
				trans.particleSystem.renderer.sortingLayerName = "CottonParticle";
				trans.particleSystem.renderer.sortingOrder = 2;
			}

			Destroy(edeObj, 1f);
		}
	}

	/// <summary>
	/// Runs every frame while dead. It moves the remains left by 0.01 per 1/60 s, or 0.6 units per
	/// second, and replays the foot walk clips.
	/// </summary>
	public void WalkLowerBody () {
		if (isWalkingAfterDeath) {
			transform.position = new Vector3 (transform.position.x + (-0.01f * (Time.deltaTime * 60)), transform.position.y, 0f);
			for(int i = 0; i < transform.childCount; i++) {
				Transform trans = transform.GetChild(i);
				if (trans.name.Equals ("LeftFoot")) {
					trans.transform.GetComponent<Animation>().Play("EnemyLeftFoot@Move");
				}
				if (trans.name.Equals ("RightFoot")) {
					trans.transform.GetComponent<Animation>().Play("EnemyRightFoot@Move");
				}
			}
		}
	}

	/// <summary>
	/// The answer depends only on the type range 4 to 7, not on whether the shield is still there
	/// after BreakShield.
	/// </summary>
	public bool IsEnemyHavingShield () {
		if (enemyType >= ENEMY_TYPE_SHIELD && enemyType <= ENEMY_TYPE_ORDER_Y) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Levels 1 to 4 map to 8, 10, 20 and 30 particles. Any other particleScale value gives 5.
	/// </summary>
	public int CalcSpoutParticleVal () {
		switch(particleScale){
			case PARTICLE_LV_1:
				return 8;
			case PARTICLE_LV_2:
				return 10;
			case PARTICLE_LV_3:
				return 20;
			case PARTICLE_LV_4:
				return 30;
			default:
				return 5;
		}
	}

	/// <summary>
	/// The split piece is not a child, so it is destroyed here explicitly. The effects parented to
	/// this enemy go along with its GameObject.
	/// </summary>
	public void ObjDestroy () {
		isDead = true;
		if(espObj != null){
			Destroy (espObj);
		}
		Destroy (this.gameObject);

	}
}
