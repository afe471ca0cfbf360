/*
 * Runs a large character through a frame-by-frame state machine held in charStatus, which outside
 * code drives through SetStatus. Start places it at y 6, and Update treats the first frame its
 * height rises again as the landing, which shakes the camera once. DAMAGE adds one hole and cotton
 * particle per request, up to five. EXPAND swells it for EXPLOSION_CNT frames, EXPLOSION splits it
 * into five flung parts plus a cotton body, and LOSE fades everything out and destroys it.
 * DoParticleDamageExplosion keeps a separate pool of short-lived hit effects.
 */
using UnityEngine;

public class BigBearObj : MonoBehaviour
{
    public const int CHARA_STATUS_NONE = 0;
    public const int CHARA_STATUS_DAMAGE = 1;
    public const int CHARA_STATUS_EXPAND = 2;
    public const int CHARA_STATUS_EXPLOSION = 3;
    public const int CHARA_STATUS_DEATH = 4;
    public const int CHARA_STATUS_LOSE = 5;

    /// <summary>
    /// Frames spent in EXPAND before it bursts; at 0.005 scale per frame the bear grows from 0.75
    /// to 0.85.
    /// </summary>
    public const int EXPLOSION_CNT = 20;
    /// <summary>
    /// Seconds LOSE waits before the fade-out starts.
    /// </summary>
    public const float DISSAPEAR_START_TIME = 3.0f;
    public const int NUM_OF_SPLIT_PATRS = 5;

    public GameObject effectParticlePrefab;     // 爆破エフェクトのプレハブ
    public GameObject effectParticleLExplosionPrefab;     // サイズ大きい爆破エフェクトのプレハブ
    public GameObject effectParticleBlowoutPrefab;        // 吹き飛ぶパーティクルエフェクトのプレハブ
    public GameObject damageHolePrefab;     // ダメージ穴のプレハブ
    public GameObject damageExplosionPrefab;    // ダメージエフェクトのプレハブ
    public GameObject enemySplitHeadPrefab;     // 敵が文割されたパーツのプレハブ
    public GameObject enemySplitLFootPrefab;    // 敵が文割されたパーツのプレハブ
    public GameObject enemySplitRFootPrefab;    // 敵が文割されたパーツのプレハブ
    public GameObject enemySplitLHandPrefab;    // 敵が文割されたパーツのプレハブ
    public GameObject enemySplitRHandPrefab;    // 敵が文割されたパーツのプレハブ

    protected GameObject env;
    private GameView gameView;

    private GameObject bb_camera;
    /// <summary>
    /// Filled only by the EXPLOSION step; LOSE and DestroyBigBear read these slots afterwards.
    /// </summary>
    private GameObject[] bbspObj = new GameObject[NUM_OF_SPLIT_PATRS];       // 分割されたパーツ
    /// <summary>
    /// A null entry marks a free slot, so a destroyed hole frees its slot once Unity completes the
    /// destruction.
    /// </summary>
    public GameObject[] bbdhObj = new GameObject[NUM_OF_SPLIT_PATRS];       // ダメージ穴オブジェクト
    public GameObject[] bbdhpObj = new GameObject[NUM_OF_SPLIT_PATRS];       // ダメージ穴オブジェクトのパーティクル
    /// <summary>
    /// Pool of up to 16 simultaneous hit effects; each slot frees itself when its one-second timed
    /// Destroy runs.
    /// </summary>
    public GameObject[] bbdeObj = new GameObject[16];       // ダメージエフエェクトオフジェクト

    public GameObject bbpObj;       // パーティクルオブジェクト
    public GameObject bbp2Obj;       // パーティクルオブジェクト

    public int charStatus;
    private int expondCnt;
    private float disappearTime;

    private bool isLanding;
    private Vector3 prevPos = Vector3.zero;

    // Use this for initialization
    void Start ()
    {
        charStatus = CHARA_STATUS_NONE;

        // z is reset to 0 and y to 6, so the landing check in Update always has a drop to watch.
        transform.position = new Vector3(transform.position.x, 6.0f, 0.0f);
        prevPos = transform.position;
        env = GameObject.Find("BackGround");
        if(env != null)
        {
            gameView = env.GetComponent<GameView>();
        }   

        bb_camera = GameObject.Find ("Main Camera");

    }

    /// <summary>
    /// SetStatus is the entry point for outside code: setting DAMAGE or EXPAND starts the matching
    /// step on the next Update.
    /// </summary>
    public int GetStatus()
    {
        return charStatus;
    }

    public void SetStatus(int st)
    {
        charStatus = st;
    }
    public Vector3 GetPos()
    {
        return transform.position;
    }

    // Update is called once per frame
    void Update ()
    {
        // Until landing, y is compared with the last frame. For example, after falling from 6 to
        // 2.0 and then reading 2.1, the first rise counts as the landing, the camera effect fires
        // once, and the check stops for good.
        if(isLanding == false)
        {
            if(transform.position.y > prevPos.y)
            {
                if(bb_camera != null)
                {
                    bb_camera.GetComponent<MainCamera>().MoveCameraAnimetionExplosion();
                }
                isLanding = true;
            }
            prevPos = transform.position;
        }

        switch(charStatus)
        {
            case CHARA_STATUS_NONE:
                break;

            // Handles one damage request per call: it fills the first free of five hole slots and
            // drops back to NONE; with all five full, it only resets the status.
            case CHARA_STATUS_DAMAGE:           // ダメージを受けた

                for(int i=0; i<NUM_OF_SPLIT_PATRS; i++)
                {
                    if(bbdhObj[i] == null)
                    {
                        bbdhObj[i] = (GameObject)Instantiate(damageHolePrefab);
                        bbdhObj[i].transform.parent = transform;
                        bbdhpObj[i] = (GameObject)Instantiate(effectParticleBlowoutPrefab);
                        bbdhpObj[i].transform.parent = transform;
                        Vector3 tmpPos;
                        // Integer Random.Range excludes its top, so 0..2 gives a one-in-three
                        // chance of the higher band (x +0.45..1.2, y +0.675..0.975); otherwise the
                        // lower band (x +0.825..1.2, y -1.05..0.45) is used.
                        if (Random.Range (0, 3) == 0) {
                            tmpPos = new Vector3 (
                              transform.position.x + Random.Range (0.6f, 1.6f) * 0.75f,
                              transform.position.y + Random.Range (0.9f, 1.3f) * 0.75f,
                              0.0f);
                        } else {
                            tmpPos = new Vector3 (
                              transform.position.x + Random.Range (1.1f, 1.6f) * 0.75f,
                              transform.position.y + Random.Range (-1.4f, 0.6f) * 0.75f,
                              0.0f);
                        }
                        bbdhObj[i].transform.position = tmpPos;
                        bbdhpObj[i].transform.position = tmpPos;
                        bbdhpObj[i].renderer.sortingLayerName = "CottonParticle";
                        bbdhpObj[i].renderer.sortingOrder = 2;
                        charStatus = CHARA_STATUS_NONE;
                        // The return leaves Update at once, so only one hole is added per request.
                        return;
                    }
                }
                charStatus = CHARA_STATUS_NONE;
                break;

            case CHARA_STATUS_EXPAND:           // 膨らんでる最中
                // Grows by 0.005 per frame from the base 0.75; for example, at count 10 the scale
                // is 0.80.
                expondCnt++;
                transform.localScale = new Vector3(0.75f + expondCnt * 0.005f, 0.75f + expondCnt * 0.005f, 1.0f);
                if(expondCnt >= EXPLOSION_CNT)
                {
                    charStatus = CHARA_STATUS_EXPLOSION;
                    // gameView is used without a null check here, so EXPAND needs the BackGround
                    // object to have been found at Start.
                    gameView.MoveCameraExplosion();
                    BreakBBSound();
                }
                break;

            case CHARA_STATUS_EXPLOSION:    // 爆発
                // Everything below runs in one frame. Holes are cleared and the five parts are
                // spawned at fixed offsets around the body. Each part gets a random z turn of up
                // to 180 degrees either way, a sideways push of -50..49, and an upward push of
                // 300..399 for the head or 300..499 for the rest.
                ClearAllDamageHole();

                // 弾けた綿を出す
                bbspObj[0] = (GameObject)Instantiate(enemySplitHeadPrefab);
                bbspObj[0].transform.position = new Vector3(transform.position.x + 1.2f, transform.position.y + 0.8f, 0.0f);
                Vector3 ea = bbspObj[0].transform.eulerAngles;
                ea.z -= Random.Range(-180, 180);
                bbspObj[0].transform.eulerAngles = ea;
                bbspObj[0].rigidbody2D.AddForce(Vector2.right * Random.Range (-50, 50));
                bbspObj[0].rigidbody2D.AddForce(Vector2.up * Random.Range (300, 400));

                bbspObj[1] = (GameObject)Instantiate(enemySplitLFootPrefab);
                bbspObj[1].transform.position = new Vector3(transform.position.x + 0.6f, transform.position.y - 1.45f, 0.0f);
                ea = bbspObj[1].transform.eulerAngles;
                ea.z -= Random.Range(-180, 180);
                bbspObj[1].transform.eulerAngles = ea;
                bbspObj[1].rigidbody2D.AddForce(Vector2.right * Random.Range (-50, 50));
                bbspObj[1].rigidbody2D.AddForce(Vector2.up * Random.Range (300, 500));

                bbspObj[2] = (GameObject)Instantiate(enemySplitRFootPrefab);
                bbspObj[2].transform.position = new Vector3(transform.position.x + 1.15f, transform.position.y - 1.5f, 0.0f);
                ea = bbspObj[2].transform.eulerAngles;
                ea.z -= Random.Range(-180, 180);
                bbspObj[2].transform.eulerAngles = ea;
                bbspObj[2].rigidbody2D.AddForce(Vector2.right * Random.Range (-50, 50));
                bbspObj[2].rigidbody2D.AddForce(Vector2.up * Random.Range (300, 500));

                bbspObj[3] = (GameObject)Instantiate(enemySplitLHandPrefab);
                bbspObj[3].transform.position = new Vector3(transform.position.x - 0.5f, transform.position.y - 0.65f, 0.0f);
                ea = bbspObj[3].transform.eulerAngles;
                ea.z -= Random.Range(-180, 180);
                bbspObj[3].transform.eulerAngles = ea;
                bbspObj[3].rigidbody2D.AddForce(Vector2.right * Random.Range (-50, 50));
                bbspObj[3].rigidbody2D.AddForce(Vector2.up * Random.Range (300, 500));

                bbspObj[4] = (GameObject)Instantiate(enemySplitRHandPrefab);
                bbspObj[4].transform.position = new Vector3(transform.position.x + 1.5f, transform.position.y - 0.95f, 0.0f);
                ea = bbspObj[4].transform.eulerAngles;
                ea.z -= Random.Range(-180, 180);
                bbspObj[4].transform.eulerAngles = ea;
                bbspObj[4].rigidbody2D.AddForce(Vector2.right * Random.Range (-50, 50));
                bbspObj[4].rigidbody2D.AddForce(Vector2.up * Random.Range (300, 500));

                // The bear itself becomes the cotton body: its sprite is swapped and it is shifted
                // by (+1.4, -0.7). Its box collider shrinks to 0.7 by 1.4, centred 0.9 below the
                // pivot, and it is then spun and pushed like the parts.
                this.GetComponent<SpriteRenderer> ().sprite = Resources.Load <Sprite> ("Image/Charactor/BigBear/boss_1_body_cotton");
                transform.position = new Vector3 (transform.position.x + 1.4f, transform.position.y - 0.7f, 0.0f);
                Vector2 tmpSize; tmpSize.x = 0.7f; tmpSize.y = 1.4f;
                gameObject.GetComponent<BoxCollider2D> ().size = tmpSize;
                tmpSize.x = 0.0f; tmpSize.y = -0.9f;
                gameObject.GetComponent<BoxCollider2D> ().center = tmpSize;
                ea = transform.eulerAngles;
                ea.z -= Random.Range (-180, 180);
                transform.eulerAngles = ea;
                rigidbody2D.AddForce (Vector2.right * Random.Range (-50, 50));
                rigidbody2D.AddForce (Vector2.up * Random.Range (300, 400));
                
                bbpObj = (GameObject)Instantiate(effectParticleLExplosionPrefab);
                bbpObj.transform.position = new Vector3(transform.position.x - 0.5f, transform.position.y + 0.4f, 0.0f);
                bbpObj.renderer.sortingLayerName = "CottonParticle";
                bbpObj.renderer.sortingOrder = 2;
                bbp2Obj = (GameObject)Instantiate(effectParticleLExplosionPrefab);
                bbp2Obj.transform.position = new Vector3(transform.position.x - 0.5f, transform.position.y - 0.5f, 0.0f);
                // The second burst is turned 180 degrees about y, so it mirrors the first.
                bbp2Obj.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
                bbp2Obj.renderer.sortingLayerName = "CottonParticle";
                bbp2Obj.renderer.sortingOrder = 2;

                charStatus = CHARA_STATUS_DEATH;
                break;

            // DEATH lasts a single frame before LOSE.
            case CHARA_STATUS_DEATH:
                charStatus = CHARA_STATUS_LOSE;
                break;

            case CHARA_STATUS_LOSE:
                disappearTime += Time.deltaTime;
                if(disappearTime >= DISSAPEAR_START_TIME)
                {
                    SpriteRenderer sr = GetComponent<SpriteRenderer>();
                    if(sr != null)
                    {
                        float alpha = sr.color.a - 0.1f;
                        if(alpha <= 0.0f)
                        {
                            alpha = 0.0f;
                            // Destroy is deferred to frame end, so the colour writes below still
                            // reach live objects this frame.
                            DestroyBigBear();
                        }
                        Color newSRcolor = sr.color;
                        newSRcolor.a = alpha;
                        sr.color = newSRcolor;
                        for(int i=0; i<NUM_OF_SPLIT_PATRS; i++)
                        {
                            // Relies on EXPLOSION having filled all five part slots.
                            SpriteRenderer srj = bbspObj[i].GetComponent<SpriteRenderer>();
                            if(srj != null)
                            {
                                Color newSRCcolor = srj.color;
                                newSRCcolor.a = alpha;
                                srj.color = newSRCcolor;
                            }
                        }
                    }
                }

                break;
        }


    }

    public void DestroyBigBear()
    {
        // Destroying self first still lets the loop below run, because Unity defers the
        // destruction.
        Destroy(this.gameObject);
        for (int i = 0; i < NUM_OF_SPLIT_PATRS; i++)
        {
            if (bbspObj[i] != null)
                 Destroy(bbspObj[i]);
        }
        if(bbpObj != null)
        {
            Destroy(bbpObj);
        }
        if(bbp2Obj != null)
        {
            Destroy(bbp2Obj);
        }
    }

    public void ClearAllDamageHole()
    {
        // Destroyed entries later compare equal to null, which frees the slots for the DAMAGE
        // step.
        for(int i=0; i<NUM_OF_SPLIT_PATRS; i++)
        {
            if(bbdhObj[i] != null)
                Destroy(bbdhObj[i]);
            if(bbdhpObj[i] != null)
                Destroy(bbdhpObj[i]);
        }
    }

    public void DoParticleDamageExplosion()
    {
        // Spawns at most one effect per call, in the first free slot; if all 16 are still alive,
        // nothing appears.
        for(int i=0; i<16; i++)
        {
            if(bbdeObj[i] == null)
            {
				bbdeObj[i] = (GameObject)Instantiate(damageExplosionPrefab);
                Vector3 tmpPos;
                if (Random.Range (0, 3) == 0) {
                    tmpPos = new Vector3 (
                       transform.position.x + Random.Range (0.6f, 1.6f) * 0.75f,
                       transform.position.y + Random.Range (0.9f, 1.3f) * 0.75f,
                       0.0f);
                } else {
                    tmpPos = new Vector3 (
                       transform.position.x + Random.Range (1.1f, 1.6f) * 0.75f,
                       transform.position.y + Random.Range (-1.4f, 0.6f) * 0.75f,
                       0.0f);
                }
                bbdeObj[i].transform.position = tmpPos;
                // Expects the prefab's child 0 to hold a particle system; on the same layer, its
                // own children sort at order 2, above its order 1.
                Transform tmpTra1 = bbdeObj[i].transform.GetChild(0);
                tmpTra1.particleSystem.renderer.sortingLayerName = "CottonParticle";
                tmpTra1.particleSystem.renderer.sortingOrder = 1;

                for(int j=0; j<tmpTra1.transform.childCount; j++)
                {
                    Transform tmpTra2 = tmpTra1.transform.GetChild(j);
                    tmpTra2.particleSystem.renderer.sortingLayerName = "CottonParticle";
                    tmpTra2.particleSystem.renderer.sortingOrder = 2;
                }


                Destroy(bbdeObj[i], 1.0f);
                break;
            }
        }
    }

    public void BreakBBSound(){
        SoundManager.Instance.PlaySE(11);
    }
}
