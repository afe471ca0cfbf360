/*
 * Runs one boss character as a per-frame state machine keyed on charStatus. In the normal state, a
 * boss set up with MOVE_TYPE_BOSS slides left until it reaches stopPos. A caller then picks a
 * defeat through SetStatus. On the next Update that defeat spawns its effects and changes parts
 * and sprites once, then passes through DEATH into the wait state. After BOSS_DOWN_TIME seconds
 * isDead is set, and after a further DISSAPEAR_START_TIME the sprites fade out and the object
 * destroys itself. Effect objects are kept in private fields so that Init, ObjDestroy and the fade
 * can reach them later.
 */
using UnityEngine;

public class BossObj : MonoBehaviour {

    /// <summary>
    /// Defaults to -1 until SetTargetId is called; within this class it is only stored and returned
    /// by GetTargetId.
    /// </summary>
    public int targetId = -1;
   
    public const int CHARA_STATUS_NONE = 0;     // 通常
    public const int CHARA_STATUS_WIN = 1;      // 勝利
    public const int CHARA_STATUS_LOSE_FLYING_AWAY = 2;     // 負け：吹っ飛ぶ
    public const int CHARA_STATUS_LOSE_DIG = 3;             // 負け：貫通
    public const int CHARA_STATUS_LOSE_CLASH = 4;           // 負け：発泡
    public const int CHARA_STATUS_LOSE_SPLIT = 5;           // 負け：斬られて胴体部分
    public const int CHARA_STATUS_LOSE_NECK_FLY = 6;        // 負け：首
    public const int CHARA_STATUS_LOSE_BEEHIVE = 7;         // 負け：蜂の巣
    public const int CHARA_STATUS_DEATH = 8;                //死亡
    public const int CHARA_STATUS_LOSE_BOSS_WAIT = 9;        // ボスが倒れる直前のwait時間
    public const int CHARA_STATUS_LOSE = 10;        // 負け

    /// <summary>
    /// Equals the number of BOSS_TYPE_* values below, which run from 0 to 5.
    /// </summary>
    public const int NUM_OF_BOSS_TYPE = 6;

    public const int BOSS_TYPE_BOB = 0;
    public const int BOSS_TYPE_GEOFF = 1;
    public const int BOSS_TYPE_GORDON = 2;
    public const int BOSS_TYPE_MEXICO = 3;
    public const int BOSS_TYPE_SPIDER = 4;
    public const int BOSS_TYPE_CACTUS = 5;

    public const int MOVE_TYPE_BOSS = 0;        //バトル開始時の移動(OPGameManager)
    public const int MOVE_TYPE_BOSS_FIRST = 1;     //ボス戦開始時の移動(GameManager)

    //パーティクルサイズ
    public const int PARTICLE_LV_1 = 0;
    public const int PARTICLE_LV_2 = 1;
    public const int PARTICLE_LV_3 = 2;
    public const int PARTICLE_LV_4 = 3;

    /// <summary>
    /// The two waits run one after the other: BOSS_DOWN_TIME in the LOSE_BOSS_WAIT state, then
    /// DISSAPEAR_START_TIME after isDead is set. Fading therefore starts about 3 seconds after the
    /// boss enters the wait state.
    /// </summary>
    public const float BOSS_DOWN_TIME = 1.5f;  //ボスが倒れてから消えるまでの待機時間
    public const float DISSAPEAR_START_TIME = 1.5f; //ボスがフェードアウトし始めるまでの時間

    /// <summary>
    /// Prefab references set from outside; Explosion1 to Explosion4 are chosen by particleScale,
    /// one per PARTICLE_LV_* value.
    /// </summary>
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
    public GameObject muzzleFlashPrefab;
    public GameObject recochetsFlashPrefab;
    public GameObject recochetsFlash2Prefab;
    public GameObject damageHolePrefab;

    /// <summary>
    /// Holds the detached split body or head; it is never parented to this boss, so the fade and
    /// ObjDestroy handle it explicitly.
    /// </summary>
    private GameObject espObj;
    /// <summary>
    /// Explosion effect from the latest defeat, parented to the boss so it moves with it; Init
    /// destroys it.
    /// </summary>
    private GameObject epObj;
    /// <summary>
    /// Spout effect from the latest defeat, parented to the boss; Init destroys it.
    /// </summary>
    private GameObject ep2Obj;
    /// <summary>
    /// Current damage explosion; while it still exists, DoParticleDamageExplosion spawns no new
    /// one.
    /// </summary>
    private GameObject edeObj;
    /// <summary>
    /// Shared by ChangeWinPose and DoGuardParticle; Init destroys whatever object it holds at that
    /// time.
    /// </summary>
    private GameObject mfObj;
    private GameObject mf2Obj;
    /// <summary>
    /// Damage hole from the LOSE_DIG case, parented to the boss.
    /// </summary>
    private GameObject dhObj;

    //外部入力
    private int moveType = MOVE_TYPE_BOSS_FIRST;
    /// <summary>
    /// Selects per-boss offsets, sprites and special cases such as the spider and Gordon in every
    /// switch below.
    /// </summary>
    public int bossType;        //ボスのタイプ

    /// <summary>
    /// Public, and also written by SetStatus; each defeat state rewrites it to DEATH in the same
    /// frame it runs.
    /// </summary>
    public int charStatus;
    /// <summary>
    /// One of the PARTICLE_LV_* values; it picks the explosion prefab and, through
    /// CalcSpoutParticleVal, the spout emission rate.
    /// </summary>
    private int particleScale;
    private bool isDead;
    /// <summary>
    /// Set by most defeat states (DIG and CLASH skip it for the spider); DoForceLose only pushes
    /// when this is true.
    /// </summary>
    private bool isDoForse;     //弾き飛ばしを行っているか
    /// <summary>
    /// Seconds spent in LOSE_BOSS_WAIT, compared against BOSS_DOWN_TIME.
    /// </summary>
    private float bossRemainTime;
    /// <summary>
    /// Seconds since isDead became true, compared against DISSAPEAR_START_TIME.
    /// </summary>
    private float disappearTime;
    /// <summary>
    /// Only set for MOVE_TYPE_BOSS, and only read for that move type.
    /// </summary>
    private float startPos;     //キャラクターの移動開始位置
    private float stopPos;      //キャラクターの移動終了位置
    /// <summary>
    /// Becomes true once the entry walk reaches stopPos and stays true; GetIsMoveStop exposes it.
    /// </summary>
    private bool isMoveStop;
    /// <summary>
    /// Set with a 50% chance by the LOSE_SPLIT case; WalkLowerBody does nothing unless it is true.
    /// </summary>
    private bool isWalkingAfterDeath;
    /// <summary>
    /// Only freezes the normal-state walk; defeat, wait and fade still advance while it is true.
    /// </summary>
    public bool isPause;

    // Use this for initialization
    void Start() {
        // Start runs before this object's first Update, so a status set between instantiation and
        // that first frame is reset to normal here.
        charStatus = CHARA_STATUS_NONE;
        isDoForse = false;
        isMoveStop = false;
    }

    public void SetInfo(int type) {
        bossType = type;
        // Forces z to 0 while keeping x and y.
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 0);
        isPause = false;
    }

    public void SetTargetId(int num) {
        targetId = num;
    }

    public int GetTargetId() {
        return targetId;
    }

    public int GetBossType() {
        return bossType;
    }
    
    /// <summary>
    /// The new status is acted on in the next Update, and particleLv must already be stored by
    /// then, because the defeat cases read it in that same frame.
    /// </summary>
    public void SetStatus(int st, int particleLv) {
        charStatus = st;
        particleScale = particleLv;
    }

    /// <summary>
    /// MOVE_TYPE_BOSS shifts the boss 1.6 to the right of where it stands and lets Update walk it
    /// back to x = 1.2; for example, x = 0 becomes 1.6. MOVE_TYPE_BOSS_FIRST snaps straight to x =
    /// 1.2, and Update never moves it.
    /// </summary>
    public void SetMoveType(int type) {
        moveType = type;
        switch (moveType) {
            case MOVE_TYPE_BOSS:
                startPos = 1.6f;
                this.transform.position = new Vector3(this.transform.position.x + startPos, this.transform.position.y, 0);
                stopPos = 1.2f;
                break;
            case MOVE_TYPE_BOSS_FIRST:
                this.transform.position = new Vector3(1.2f, this.transform.position.y, 0);
                break;
        }
    }

    public bool GetIsMoveStop() {
        return isMoveStop;
    }

    public bool GetIsDead() {
        return isDead;
    }

    public void SetIsDead(bool setIdDead) {
        isDead = setIdDead;
    }

    // Update is called once per frame
    void Update() {

		// Once dead, this branch runs every frame and the status switch below is only reached
		// until fading starts; by then charStatus is LOSE, which matches no case.
		if (isDead) {
			WalkLowerBody ();

			// Spins the detached part 5 degrees per frame, so its speed follows the frame rate.
			if (espObj != null) {
				Vector3 angle = espObj.transform.eulerAngles;
				angle.z -= 5;
				espObj.transform.eulerAngles = angle;
			}

			disappearTime += Time.deltaTime;
			if (disappearTime >= DISSAPEAR_START_TIME) {
				// Child 0's sprite drives the fade: its alpha falls by 0.1 each frame, so from
				// full alpha the fade takes 10 frames.
				SpriteRenderer parentRenderer = this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
				//　分裂した体不表示
				if (espObj != null) {
					SpriteRenderer splitRenderer = espObj.GetComponent<SpriteRenderer>();
					if (splitRenderer != null) {
						// The split part fades on its own alpha track and stops at 0, since it is
						// not one of this boss's children.
						float splitAlpha = splitRenderer.color.a - 0.1f;
						if (splitAlpha <= 0) {
							splitAlpha = 0;
						}
						Color splitColor = splitRenderer.color;
						splitColor.a = splitAlpha;
						splitRenderer.color = splitColor;
					}
				}

				if (parentRenderer != null) {
					float parentAlpha = parentRenderer.color.a - 0.1f;
					// Destroy only takes effect at the end of the frame, so the colour writes
					// below still run in the frame ObjDestroy is called.
					if (parentAlpha <= 0) {
						parentAlpha = 0;
						ObjDestroy ();
					}
					Color parentColor = parentRenderer.color;
					parentColor.a = parentAlpha;
					parentRenderer.color = parentColor;

					// Copies the master alpha to every child sprite, including child 0 itself.
					for (int i = 0; i < this.transform.childCount; i++) {
						Transform childObj = transform.GetChild(i);

						SpriteRenderer renderer = childObj.GetComponent<SpriteRenderer>();
						if (renderer != null) {
							Color color = renderer.color;
							color.a = parentAlpha;
							renderer.color = color;
						}
					}
				}
				// Skips the status switch for every frame of the fade.
				return;
			}

		}

			switch (charStatus){
        // 通常
			case CHARA_STATUS_NONE:{
					if (isPause) {
						return;
					}

					// Only MOVE_TYPE_BOSS walks in; the flag stops further movement once the
					// target is reached.
					if (!isMoveStop && moveType == MOVE_TYPE_BOSS) {
						if (this.transform.position.x > stopPos) {
							// Moves 0.01 per 1/60 s scaled by deltaTime, about 0.6 units per
							// second, so the walk from 1.6 to 1.2 takes about 0.67 s.
							float movePos = -0.01f * (Time.deltaTime * 60.0f);
							this.transform.position = new Vector3(this.transform.position.x + movePos, this.transform.position.y, 0);
						} else {
							// Snaps to stopPos so the boss ends exactly there, even if the last
							// step went past it.
							this.transform.position = new Vector3(stopPos, this.transform.position.y, 0);
							isMoveStop = true;
						}
					}
				} 
				break;

			case CHARA_STATUS_WIN:
				break;

			// Each defeat case runs for a single frame because it ends by setting DEATH, so its
			// forces are applied only once.
			case CHARA_STATUS_LOSE_FLYING_AWAY:{
					ChangeLosePoseFlyingAway();

					// The integer Random.Range excludes its upper bound, so the spider gets 200 to
					// 249 to the right and other bosses get 50 to 99, with 50 to 149 upward for
					// both.
					if (bossType == BOSS_TYPE_SPIDER) {
						// くもはちょっと違う
						Vector3 angle = this.transform.eulerAngles;
						angle.z -= 10;
						this.transform.eulerAngles = angle;
						GetComponent<Rigidbody2D>().AddForce(Vector2.right * Random.Range(200, 250));
						GetComponent<Rigidbody2D>().AddForce(Vector2.up * Random.Range(50, 150));

					} else {

						Vector3 angle = this.transform.eulerAngles;
						angle.z -= 60;

						this.transform.eulerAngles = angle;
						GetComponent<Rigidbody2D>().AddForce(Vector2.right * Random.Range(50, 100));
						GetComponent<Rigidbody2D>().AddForce(Vector2.up * Random.Range(50, 150));
					}

					// The explosion size follows the particle level given to SetStatus.
					switch (particleScale) {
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
					// z = -1 places the explosion in front of the z = 0 body.
					epObj.transform.position = new Vector3(this.transform.position.x - 0.4f, this.transform.position.y - 0.15f, -1);
					epObj.transform.eulerAngles = new Vector3(210, 60, 0);

					// Starts the shared damage explosion at the same point as the effect.
					DoParticleDamageExplosion(epObj.transform.position);

					charStatus = CHARA_STATUS_DEATH;

					break;
				}



			// The wound point depends on the boss type; an unknown type leaves it at the world
			// origin.
			case CHARA_STATUS_LOSE_DIG:
				epObj = (GameObject)Instantiate(effectParticlePrefab);
				epObj.transform.parent = this.transform;

				Vector3 pos = Vector3.zero;

				switch (bossType) {
					case BOSS_TYPE_BOB:
						pos = new Vector3(this.transform.position.x - 0.15f, this.transform.position.y + 0.55f, 0);
						break;
					case BOSS_TYPE_GEOFF:
						pos = new Vector3(this.transform.position.x + 0.15f, this.transform.position.y + 0.55f, 0);
						break;
					case BOSS_TYPE_GORDON:
						pos = new Vector3(this.transform.position.x - 0.15f, this.transform.position.y + 0.35f, 0);
						break;
					case BOSS_TYPE_MEXICO:
						pos = new Vector3(this.transform.position.x - 0.05f, this.transform.position.y + 0.45f, 0);
						break;
					case BOSS_TYPE_SPIDER:
						pos = new Vector3(this.transform.position.x - 0.58f, this.transform.position.y - 0.07f, 0);
						break;
					case BOSS_TYPE_CACTUS:
						pos = new Vector3(this.transform.position.x - 0.45f, this.transform.position.y + 0.5f, 0);
						break;
				}

				epObj.transform.position = pos;

				DoParticleDamageExplosion(epObj.transform.position);

				// The damage hole sits on the same point as the particle effect, so the hole and
				// the burst line up.
				dhObj = (GameObject)Instantiate(damageHolePrefab);
				dhObj.transform.parent = this.transform;
				dhObj.transform.position = pos;

				// The spider is not pushed back by DoForceLose after this defeat.
				if (bossType != BOSS_TYPE_SPIDER) {
					isDoForse = true;
				}
				charStatus = CHARA_STATUS_DEATH;
				break;



			// Two effects are made here: an explosion at z = -1 and a spout at z = 0. For some
			// boss types, both are rotated relative to the rotation each prefab starts with.
			case CHARA_STATUS_LOSE_CLASH:{

					ChangeLosePoseClash();

					switch (particleScale) {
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

					ep2Obj = (GameObject)Instantiate(effectParticleSpoutPrefab);
					Vector3 pos1 = Vector3.zero;
					Vector3 pos2 = Vector3.zero;
					switch (bossType) {
						case BOSS_TYPE_BOB:
							pos1 = new Vector3(this.transform.position.x - 0.1f, this.transform.position.y + 0.5f, -1);
							Vector3 angle1 = epObj.transform.eulerAngles;
							angle1.x += 30;
							angle1.y -= 40;
							angle1.z -= 45;
							epObj.transform.eulerAngles = angle1;

							pos2 = new Vector3(this.transform.position.x - 0.05f, this.transform.position.y + 0.5f, 0);
							Vector3 angle2 = ep2Obj.transform.eulerAngles;
							angle2.x += 30;
							angle2.y -= 40;
							angle2.z -= 45;
							ep2Obj.transform.eulerAngles = angle2;

							break;
						case BOSS_TYPE_GEOFF:
							pos1 = new Vector3(this.transform.position.x + 0.4f, this.transform.position.y + 0.35f, -1);
							pos2 = new Vector3(this.transform.position.x + 0.45f, this.transform.position.y + 0.35f, 0);
							break;
						case BOSS_TYPE_GORDON:
							pos1 = new Vector3(this.transform.position.x + 0.35f, this.transform.position.y + 0.25f, -1);
							Vector3 angle3 = epObj.transform.eulerAngles;
							angle3.x += 90;
							angle3.y += 90;
							epObj.transform.eulerAngles = angle3;

							pos2 = new Vector3(this.transform.position.x - 0.15f, this.transform.position.y + 0.23f, 0);
							Vector3 angle4 = ep2Obj.transform.eulerAngles;
							angle4.x -= 90;
							angle4.y -= 90;
							ep2Obj.transform.eulerAngles = angle4;
							break;
						case BOSS_TYPE_MEXICO:
							pos1 = new Vector3(this.transform.position.x + 0.25f, this.transform.position.y + 0.25f, -1);
							Vector3 angle5 = epObj.transform.eulerAngles;
							angle5.x += 90;
							angle5.y += 90;
							epObj.transform.eulerAngles = angle5;

							pos2 = new Vector3(this.transform.position.x + 0.25f, this.transform.position.y + 0.2f, 0);
							Vector3 angle6 = ep2Obj.transform.eulerAngles;
							angle6.x -= 90;
							angle6.y -= 270;
							ep2Obj.transform.eulerAngles = angle6;
							break;
						case BOSS_TYPE_SPIDER:
							pos1 = new Vector3(this.transform.position.x - 0.3f, this.transform.position.y - 0.1f, -1);
							pos2 = new Vector3(this.transform.position.x - 0.05f, this.transform.position.y - 0.1f, 0);
							break;
						case BOSS_TYPE_CACTUS:
							pos1 = new Vector3(this.transform.position.x + 0.1f, this.transform.position.y + 0.33f, -1);
							pos2 = new Vector3(this.transform.position.x + 0.15f, this.transform.position.y + 0.33f, 0);
							break;
					}

					// Parenting happens after the offsets are computed, and the world position is
					// then set directly.
					epObj.transform.parent = this.transform;
					epObj.transform.position = pos1;
					epObj.renderer.sortingLayerName = "CottonParticle";
					epObj.renderer.sortingOrder = 2;

					ep2Obj.transform.parent = this.transform;
					// The spout rate grows with the particle level; for example, PARTICLE_LV_3
					// gives 20.
					ep2Obj.GetComponent<ParticleSystem>().emissionRate = CalcSpoutParticleVal();
					ep2Obj.transform.position = pos2;

					if (bossType != BOSS_TYPE_SPIDER) {
						isDoForse = true;
					}

					// For Gordon the damage burst starts at the spout's position instead of at the
					// explosion.
					if (bossType != BOSS_TYPE_GORDON) {
						DoParticleDamageExplosion(epObj.transform.position);
					} else {
						DoParticleDamageExplosion(ep2Obj.transform.position);
					}

					charStatus = CHARA_STATUS_DEATH;

					break;
				}



			// SplitPartsInstance must run first: it creates the detached upper part, and
			// ChangeLosePoseSplit then turns the remaining Body into the lower half.
			case CHARA_STATUS_LOSE_SPLIT:
				SplitPartsInstance();
				ChangeLosePoseSplit();
				switch (particleScale) {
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
				epObj.transform.position = new Vector3(this.transform.position.x, this.transform.position.y - 0.3f, -1);
				epObj.renderer.sortingLayerName = "CottonParticle";
				epObj.renderer.sortingOrder = 2;

				DoParticleDamageExplosion(epObj.transform.position);

				ep2Obj = (GameObject)Instantiate(effectParticleSpoutPrefab);
				ep2Obj.transform.parent = this.transform;
				ep2Obj.GetComponent<ParticleSystem>().emissionRate = CalcSpoutParticleVal();
				switch (bossType) {
					case BOSS_TYPE_BOB:
						ep2Obj.transform.position = new Vector3(this.transform.position.x + 0.3f, this.transform.position.y - 0.2f, 0);
						break;
					default:
						ep2Obj.transform.position = new Vector3(this.transform.position.x + 0.3f, this.transform.position.y - 0.2f, 0);
						break;
				}
				isDoForse = true;
				// The integer Random.Range(0, 2) returns 0 or 1, so the lower half keeps walking
				// after death half of the time.
				if (Random.Range(0, 2) == 0) {
					isWalkingAfterDeath = true;
				}
				charStatus = CHARA_STATUS_DEATH;
				break;



			// The head is spawned as a separate object, and the body left behind loses its feet
			// and is tipped over.
			case CHARA_STATUS_LOSE_NECK_FLY:
				SplitHeadInstance();
				ChangeLosePoseNeckFly();
				switch (particleScale) {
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
				epObj.transform.position = new Vector3(this.transform.position.x + 0.2f, this.transform.position.y, -1);
				epObj.renderer.sortingLayerName = "CottonParticle";
				epObj.renderer.sortingOrder = 2;

				DoParticleDamageExplosion(epObj.transform.position);


				ep2Obj = (GameObject)Instantiate(effectParticleSpoutPrefab);
				ep2Obj.transform.parent = this.transform;
				ep2Obj.GetComponent<ParticleSystem>().emissionRate = CalcSpoutParticleVal();
				ep2Obj.transform.position = new Vector3(this.transform.position.x + 0.2f, this.transform.position.y, 0);
				isDoForse = true;
				charStatus = CHARA_STATUS_DEATH;
				break;

			// Unlike the other defeats, this one creates no damage explosion; the effect is placed
			// one unit in front of the boss's own z.
			case CHARA_STATUS_LOSE_BEEHIVE:
				epObj = (GameObject)Instantiate(effectParticleMachinegunPrefab);
				epObj.transform.parent = this.transform;
				epObj.transform.position = new Vector3(this.transform.position.x + 0.1f, this.transform.position.y, this.transform.position.z - 1);

				isDoForse = true;
				charStatus = CHARA_STATUS_DEATH;
				break;

			// DEATH lasts exactly one frame before the wait begins.
			case CHARA_STATUS_DEATH:
				charStatus = CHARA_STATUS_LOSE_BOSS_WAIT;
				break;

			case CHARA_STATUS_LOSE_BOSS_WAIT:
				// Counts seconds; once BOSS_DOWN_TIME is reached, isDead switches Update to the
				// fade branch.
				bossRemainTime += Time.deltaTime;

				if (bossRemainTime >= BOSS_DOWN_TIME) {
					isDead = true;
					charStatus = CHARA_STATUS_LOSE;
				}
				break;
			}
    }

    /// <summary>
    /// Returns the boss to the normal state: rotation z is set to 0 and the effect and muzzle flash
    /// objects are destroyed. espObj, dhObj, isDead, isMoveStop and the timers are left as they
    /// are.
    /// </summary>
    public void Init() {

        Vector3 angle = this.transform.eulerAngles;
        angle.z = 0;
        this.transform.eulerAngles = angle;

        if (epObj != null) {
            Destroy(epObj);
        }

        if (ep2Obj != null) {
            Destroy(ep2Obj);
        }

        if (mfObj != null) {
            Destroy(mfObj);
        }

        if (mf2Obj != null) {
            Destroy(mf2Obj);
        }


        charStatus = CHARA_STATUS_NONE;
        isDoForse = false;
    }

    public void DoForceLose() {

        // Only acts after a defeat that set isDoForse; each call adds one more push, so calling it
        // every frame keeps pushing.
        if (isDoForse) {
            Vector3 pos = this.transform.position;
            // A leftward force of 30, applied at the boss's own position.
            GetComponent<Rigidbody2D>().AddForceAtPosition(Vector2.right * -30, new Vector2(pos.x, pos.y));
        }
    }

    // 勝利時のポーズ
    public void ChangeWinPose() {

        // The flash is parented to the boss. Every type except the spider also swaps child 0's
        // sprite to a shooting pose loaded from Resources.
        mfObj = (GameObject)Instantiate(muzzleFlashPrefab);
        mfObj.transform.parent = this.transform;

        switch (bossType) {
            case BOSS_TYPE_BOB:
                this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite =
                                                                    Resources.Load<Sprite>("Image/Charactor/Duel_Boss/Bob/bob_shoot");
                mfObj.transform.position = new Vector3(this.transform.position.x - 1.05f, this.transform.position.y - 0.17f, -1);
                break;
            case BOSS_TYPE_GEOFF:
                this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite =
                                                                    Resources.Load<Sprite>("Image/Charactor/Duel_Boss/Geoff/geoff_shoot");
                mfObj.transform.position = new Vector3(this.transform.position.x - 1.25f, this.transform.position.y - 0.27f, -1);
                break;
            case BOSS_TYPE_GORDON:
                this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite =
                                                                    Resources.Load<Sprite>("Image/Charactor/Duel_Boss/Gordon/gordon_shoot");
                mfObj.transform.position = new Vector3(this.transform.position.x - 1.1f, this.transform.position.y - 0.05f, -1);
                break;
            case BOSS_TYPE_MEXICO:
                this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite =
                                                                    Resources.Load<Sprite>("Image/Charactor/Duel_Boss/Mexico/mexico_shoot");
                mfObj.transform.position = new Vector3(this.transform.position.x - 1.2f, this.transform.position.y, -1);
                break;
            case BOSS_TYPE_SPIDER:
                mfObj.transform.position = new Vector3(this.transform.position.x - 1.28f, this.transform.position.y + 0.41f, -1);
                break;
            case BOSS_TYPE_CACTUS:
                this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite =
                                                                Resources.Load<Sprite>("Image/Charactor/Duel_Boss/SabotenKuma/saboten_shoot");
                mfObj.transform.position = new Vector3(this.transform.position.x - 1.1f, this.transform.position.y - 0.12f, -1);
                // The cactus gets a second flash with sorting order 5, drawn above the first one
                // at 4.
                mf2Obj = (GameObject)Instantiate(muzzleFlashPrefab);
                mf2Obj.transform.parent = this.transform;
                mf2Obj.transform.position = new Vector3(this.transform.position.x - 0.8f, this.transform.position.y - 0.15f, -1);
                mf2Obj.renderer.sortingLayerName = "Charactor";
                mf2Obj.renderer.sortingOrder = 5;
                break;


        }


        // Applies to the main flash for every boss type.
        mfObj.renderer.sortingLayerName = "Charactor";
        mfObj.renderer.sortingOrder = 4;

    }

    // 敗北時のポーズ
    public void ChangeLosePoseFlyingAway() {
    }

    /// <summary>
    /// Swaps child 0's sprite to the type's defeat sprite; an unknown bossType keeps the current
    /// sprite.
    /// </summary>
    public void ChangeLosePoseClash() {

        switch (bossType) {
            case BOSS_TYPE_BOB:
                this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = 
                    Resources.Load<Sprite>("Image/Charactor/Duel_Boss/Bob/bob_died");
                break;
            case BOSS_TYPE_GEOFF:
                this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = 
                    Resources.Load<Sprite>("Image/Charactor/Duel_Boss/Geoff/geoff_died");
                break;
            case BOSS_TYPE_GORDON:
                this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = 
                    Resources.Load<Sprite>("Image/Charactor/Duel_Boss/Gordon/gordon_died");
                break;
            case BOSS_TYPE_MEXICO:
                this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = 
                    Resources.Load<Sprite>("Image/Charactor/Duel_Boss/Mexico/mexico_died");
                break;
            case BOSS_TYPE_SPIDER:
                this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = 
                    Resources.Load<Sprite>("Image/Charactor/Duel_Boss/Spider/kumo_died");
                break;
            case BOSS_TYPE_CACTUS:
                this.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = 
                    Resources.Load<Sprite>("Image/Charactor/Duel_Boss/SabotenKuma/saboten_died");
                break;
        }
    }

    /// <summary>
    /// Destroying any earlier part first keeps at most one detached part alive for each boss.
    /// </summary>
    public void SplitPartsInstance() {

        if (espObj != null) {
            Destroy(espObj);
        }

        // Not parented to the boss, so it falls independently and is faded and destroyed by Update
        // and ObjDestroy.
        espObj = (GameObject)Instantiate(enemySplitPartsPrefab);
        switch (bossType) {
            case BOSS_TYPE_BOB:
                espObj.transform.position = new Vector3(this.transform.position.x + 0.4f, this.transform.position.y, 0);
                break;
            default:
                espObj.transform.position = new Vector3(this.transform.position.x + 0.4f, this.transform.position.y, 0);
                break;
        }
        espObj.renderer.sortingLayerName = "Charactor";
        espObj.renderer.sortingOrder = 2;

        GameObject po = (GameObject)Instantiate(effectParticleSpoutPrefab);
        // The spout is parented to the detached part so that it travels with it, and it is flipped
        // by 180 degrees on x.
        po.transform.parent = espObj.transform;
        po.GetComponent<ParticleSystem>().emissionRate = CalcSpoutParticleVal();
        switch (bossType) {
            default:
                po.transform.position = new Vector3(espObj.transform.position.x, espObj.transform.position.y - 0.5f, -1);
                break;
        }

        Vector3 angle = po.transform.eulerAngles;
        angle.x -= 180;
        po.transform.eulerAngles = angle;


        Vector3 angle1 = espObj.transform.eulerAngles;
        angle1.z -= 60;
        espObj.transform.eulerAngles = angle1;
        // The integer ranges give 50 to 99 to the right and 150 to 249 upward.
        espObj.GetComponent<Rigidbody2D>().AddForce(Vector2.right * Random.Range(50, 100));
        espObj.GetComponent<Rigidbody2D>().AddForce(Vector2.up * Random.Range(150, 250));
        
    }

    public void ChangeLosePoseSplit() {

        // Finds children by name; the Body sprite becomes the lower half, and the feet animations
        // are stopped until WalkLowerBody restarts them.
        for (int i = 0; i < this.transform.childCount; i++) {
            Transform trans = this.transform.GetChild(i);

            if (trans.name.Equals("Body")) {
                trans.gameObject.GetComponent<SpriteRenderer>().sprite =
                    Resources.Load<Sprite>("Image/Charactor/kuma_blowoff_lower_1");
                trans.gameObject.transform.position = new Vector3(this.transform.position.x + 0.2f, this.transform.position.y - 0.45f, -1);
            }

			if (trans.name.Equals ("LeftFoot")) {
				trans.transform.GetComponent<Animation> ().Stop ();
			}

			if (trans.name.Equals ("RightFoot")) {
				trans.transform.GetComponent<Animation> ().Stop ();
			}
        }
    }

    public void SplitHeadInstance() {

        if (espObj != null) {
            Destroy(espObj);
        }

        // Same scheme as SplitPartsInstance, but with the head prefab, a spout 0.3 below it and a
        // weaker throw.
        espObj = (GameObject)Instantiate(enemySplitHeadPrefab);
        espObj.transform.position = new Vector3(this.transform.position.x + 0.4f, this.transform.position.y, 0);
        espObj.renderer.sortingLayerName = "Charactor";
        espObj.renderer.sortingOrder = 2;

        GameObject po = (GameObject)Instantiate(effectParticleSpoutPrefab);
        po.transform.parent = espObj.transform;
        po.GetComponent<ParticleSystem>().emissionRate = CalcSpoutParticleVal();
        po.transform.position = new Vector3(espObj.transform.position.x, espObj.transform.position.y - 0.3f, -1);

        Vector3 angle = po.transform.eulerAngles;
        angle.x -= 180;
        po.transform.eulerAngles = angle;
    

        Vector3 angle1 = espObj.transform.eulerAngles;
        angle1.z -= 60;
        espObj.transform.eulerAngles = angle1;
        // The integer ranges give 10 to 49 to the right and 150 to 199 upward.
        espObj.GetComponent<Rigidbody2D>().AddForce(Vector2.right * Random.Range(10, 50));
        espObj.GetComponent<Rigidbody2D>().AddForce(Vector2.up * Random.Range(150, 200));
        
    }

    public void ChangeLosePoseNeckFly() {

        // Destroy is deferred to the end of the frame, so childCount stays the same while this
        // loop runs.
        for (int i = 0; i < this.transform.childCount; i++) {
            Transform trans = this.transform.GetChild(i);

            if (trans.name.Equals("Body")) {
                trans.gameObject.transform.position = new Vector3(this.transform.position.x + 0.1f, this.transform.position.y - 0.3f, -1);
            }

            if (trans.name.Equals("LeftFoot")) {
                Destroy(trans.gameObject);
            }

            if (trans.name.Equals("RightFoot")) {
                Destroy(trans.gameObject);
            }
        }
        // Tips the remaining body back 30 degrees and throws it with 50 to 79 to the right and 80
        // to 99 upward.
        Vector3 angle = this.transform.eulerAngles;
        angle.z -= 30;
        this.transform.eulerAngles = angle;
        GetComponent<Rigidbody2D>().AddForce(Vector2.right * Random.Range(50, 80));
        GetComponent<Rigidbody2D>().AddForce(Vector2.up * Random.Range(80, 100));
    }

    public void DoGuardParticle() {

        mfObj = (GameObject)Instantiate(recochetsFlashPrefab);
        mfObj.transform.parent = this.transform;
        // The float Random.Range includes both ends, so the flash lands between 0.6 and 0.2 to the
        // left of the boss and between 0.4 below and 0.3 above it.
        mfObj.transform.position = new Vector3(this.transform.position.x - 0.5f + Random.Range(-0.1f, 0.3f), this.transform.position.y + Random.Range(-0.4f, 0.3f), -1);
        mfObj.renderer.sortingLayerName = "Charactor";
        mfObj.renderer.sortingOrder = 33;

        // The flash removes itself after 1 second.
        Destroy(mfObj, 1.0f);
    }

    public void DoParticleDamageExplosion(Vector3 explotionPos) {

        // Once the previous explosion is destroyed, Unity's null comparison is true again. Until
        // then, further calls are ignored, so defeats happening at the same moment share one
        // burst.
        if (edeObj == null) {
            edeObj = (GameObject)Instantiate(damageExplosionPrefab);
            // Jitters the burst by up to 0.0375 to the left and up to 0.0375 upward (0.05 × 0.75).
            edeObj.transform.position = new Vector3(explotionPos.x - Random.Range(0f, 0.05f) * 0.75f, explotionPos.y + Random.Range(0f, 0.05f) * 0.75f, 0);

            Transform trans = edeObj.transform.GetChild(0);

            // Child 0 and each of its direct children are moved onto the CottonParticle layer,
            // with the children drawn above child 0.
            trans.particleSystem.renderer.sortingLayerName = "CottonParticle";
            trans.particleSystem.renderer.sortingOrder = 3;
            for (int i = 0; i < trans.transform.childCount; i++) {
                Transform trans2 = trans.transform.GetChild(i);

                trans2.particleSystem.renderer.sortingLayerName = "CottonParticle";
                trans2.particleSystem.renderer.sortingOrder = 4;
            }

            Destroy(edeObj, 1.0f);
        }
    }

    /// <summary>
    /// Shifts the boss 0.01 to the left per frame without deltaTime scaling, and replays both foot
    /// walk animations on every call.
    /// </summary>
    public void WalkLowerBody() {
        if (isWalkingAfterDeath) {
            this.transform.position = new Vector3(this.transform.position.x + -0.01f, this.transform.position.y, 0);
            for (int i = 0; i < this.transform.childCount; i++) {
                Transform trans = this.transform.GetChild(i);

                if (trans.name.Equals("LeftFoot")) {
                    trans.transform.GetComponent<Animation>().Play("EnemyLeftFoot@Move");
                }

                if (trans.name.Equals("RightFoot")) {
                    trans.transform.GetComponent<Animation>().Play("EnemyRightFoot@Move");
                }
            }
        }
    }

    public void ChangeShotAction() {

        // The loop only checks that a child named Body exists; the recoil animation is always
        // played on child 0.
        for (int i = 0; i < this.transform.childCount; i++) {
            Transform trans = this.transform.GetChild(i);

            if (trans.name.Equals("Body")) {
                this.transform.GetChild(0).gameObject.GetComponent<Animation>().Play("Boss@Recoil");
                break;
            }
        }
    }

    public void ChangeShotLoopAction() {

        // Same check as ChangeShotAction, but plays the looping recoil instead.
        for (int i = 0; i < this.transform.childCount; i++) {
            Transform trans = this.transform.GetChild(i);

            if (trans.name.Equals("Body")) {
                this.transform.GetChild(0).gameObject.GetComponent<Animation>().Play("Boss@RecoilLoop");
                break;
            }
        }
    }

    public int CalcSpoutParticleVal() {

        // Maps the particle level to an emission rate: 8, 10, 20 or 30, or 5 for any other value.
        switch (particleScale) {
            case PARTICLE_LV_1:
                return 8;
            case PARTICLE_LV_2:
                return 10;
            case PARTICLE_LV_3:
                return 20;
            case PARTICLE_LV_4:
                return 30;
        }
        return 5;
    }

    public void ObjDestroy() {
        // Sets isDead and removes the detached part, which is not a child. Destroying this
        // gameObject then takes all parented effects with it.
        isDead = true;

        if (espObj != null) {
            Destroy(espObj);
        }
        Destroy(this.gameObject);
    }
}
