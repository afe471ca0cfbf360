/*
 * Runs one boss duel as a frame-driven state machine. Update switches on bb_step, and each step
 * waits on stepTimer or on a game event before it sets the next step and that step's timer. The
 * INIT step picks the boss and the battle type from the current score. The intro steps walk the
 * boss in and play the duel animation. The PLAY step spawns fake and real target marks into a
 * 16-slot array and races the player's click against enemyShotTimer. Either outcome goes through
 * BattleFinished, which judges the round and hands off to the SETTLE steps for the win or loss
 * effects, while the lottery and timing helpers derive their numbers from the score cut into
 * groups of three.
 */
using UnityEngine;

//-----------------------
// ボスバトルの管理クラス
//-----------------------
public class BossBattle : MonoBehaviour
{
	//
	// 定数の定義
	//
	public const float TARGET_WAIT_TIME =					0.5f;							// ターゲット出現してから攻撃してくるまでの待機時間
	public const float TARGET_RAND_TIME =					5.0f;							// ターゲット出現から攻撃までのランダム待機時間
	public const float TARGET_RAND_TIME_AFTER_FAINT =     	3.0f;							// フェイント出現後のターゲット出現待機時間(0〜指定した値)
	//
	public const int BOSS_TYPE_A =							0;								// Aボスのタイプ
	//
	public const int NUM_OF_SCORE_GRADE =					3;								// 連戦難易度の狎尾タビのボス回数
	//
	public const float SHUTTER_OPEN_TIME_RAND =				3.0f;							// スタート時、開閉開始する時間のランダム(0〜指定値)
	//
	public const float BOSS_A_SHOT_TIME_BASE_G0 =			1.0f;							// 難易度[0,1]基本の攻撃時間(秒)
	public const float BOSS_A_SHOT_TIME_RAND_G0 =			1.0f;							// 難易度[0,1]ランダムの追加攻撃時間
	public const float BOSS_A_SHOT_TIME_BASE_G1 =			0.6f;							// 難易度[2,3]基本の攻撃時間(秒)
	public const float BOSS_A_SHOT_TIME_RAND_G1 =			0.5f;							// 難易度[2,3]ランダムの追加攻撃時間
	public const float BOSS_A_SHOT_TIME_BASE_G2 =			0.6f;							// 難易度[4,5]基本の攻撃時間(秒)
	public const float BOSS_A_SHOT_TIME_RAND_G2 =			0.4f;							// 難易度[4,5]ランダムの追加攻撃時間
	public const float BOSS_A_SHOT_TIME_BASE_G3 =			0.5f;							// 難易度[6,7]基本の攻撃時間(秒)
	public const float BOSS_A_SHOT_TIME_RAND_G3 =			0.4f;							// 難易度[6,7]ランダムの追加攻撃時間
	public const float BOSS_A_SHOT_TIME_BASE_G4 =			0.45f;							// 難易度[8,9]基本の攻撃時間(秒)
	public const float BOSS_A_SHOT_TIME_RAND_G4 =			0.4f;							// 難易度[8,9]ランダムの追加攻撃時間
	public const float BOSS_A_SHOT_TIME_BASE_G5 =			0.4f;							// 難易度[10,11]基本の攻撃時間(秒)
	public const float BOSS_A_SHOT_TIME_RAND_G5 =			0.4f;							// 難易度[10,11]ランダムの追加攻撃時間
	public const float BOSS_A_SHOT_TIME_BASE_G6 =			0.3f;							// 難易度[12,13]基本の攻撃時間(秒)
	public const float BOSS_A_SHOT_TIME_RAND_G6 =			0.3f;							// 難易度[12,13]ランダムの追加攻撃時間
	public const float BOSS_A_SHOT_TIME_BASE_G7 =			0.1f;							// 難易度[14〜]基本の攻撃時間(秒)
	public const float BOSS_A_SHOT_TIME_RAND_G7 =			0.3f;							// 難易度[14〜]ランダムの追加攻撃時間
	public const float TARGET_3_TIME_ADD =					0.35f;   						// ターゲット3ボスは攻撃までの追加時間

	
	//
	public const int BATTLE_TYPE_TARGET_1 =					0;								// バトルタイプ: ターゲット１つ
	public const int BATTLE_TYPE_FEINT =					1;								// バトルタイプ: フェイント
	public const int BATTLE_TYPE_TARGET_1_OTHER_ALL_FEINT =	2;								// バトルタイプ: ターゲット１つ＋他すべてフェイント
	public const int BATTLE_TYPE_TARGET_3 =					3;								// バトルタイプ: ターゲット3つ
	//
	public const float FEINT_APPEAR_PARSENT = 				50;								// フェイントの出現確率(1〜100)
	//
	public const int NUM_OF_MAX_TARGET =					16;								// ターゲットの最大数
	//
	public const float TIME_GV_STEP_PLAY_FIRST =			1.0f;							// [BBSTEP_PLAY_FIRST]ボス到着して次のステップに推移までの待機時間(秒)
	public const float TIME_GV_STEP_PLAY_ANIME_WAIT =		2.0f;							// [BBSTEP_PLAY_START_ANIME]アニメーション表示中の待機時間(秒)
	public const float TIME_GV_STEP_BOSS_COME_IN_WAIT =		2.0f;							// [BBSTEP_BOSS_COME_IN_WAIT]レベル演出後　ボスが来るまでの待機時間
	public const float TIME_GV_STEP_SETTLE =				0.3f;							// [BBSTEP_SETTLE]ズームイン前の待機時間
	public const float TIME_GV_STEP_SETTLE_ZOOM_IN =		0.05f;							// [BBSTEP_SETTLE_ZOOM_IN]ズームイン中の待機時間
	public const float TIME_GV_STEP_SETTLE_EFFECT =			1.5f;							// [BBSTEP_SETTLE_EFFECT]ズームイン2後の待機時間
	public const float TIME_GV_STEP_SETTLE_ZOOM_OUT =		2.0f;							// [BBSTEP_SETTLE_ZOOM_OUT]元の画角に戻す待機時間
	//
	public const float TIME_OPEN_SHUTTER_INTERVAL =			0.35f;							// [BBSTEP_PLAY_START_OPEN_SHUTTER]シャッター開く前の待機時間
	//
	// ステップ
	public const int BB_STEP_INIT =							0;								// 初期化
	public const int BB_STEP_BOSS_COME_IN_WAIT =			1;								// ボスが来るまでの待機時間
	public const int BB_STEP_BOSS_COME_IN =					2;								// ボス到着開始
	public const int BB_STEP_READY =						3;								// レベル演出までの待機
	public const int BB_STEP_PLAY_FIRST =					4;								// シュートタイム開始待機時間
	public const int BB_STEP_PLAY_START_ANIME =			  	5;								// アニメーション再生
	public const int BB_STEP_PLAY_START_OPEN_SHUTTER =	  	6;								// アニメーション終了後　シャッターを開く
	public const int BB_STEP_PLAY_START_SHUTTER_END =     	7;								// シャッター開く終了　シュートタイム開始アニメ起動
	public const int BB_STEP_PLAY =							8;								// ボスバトル開始
	public const int BB_STEP_SETTLE =						9;								// ボスバトル終了
	public const int BB_STEP_SETTLE_ZOOM_IN =				10;							// ズームイン1
	public const int BB_STEP_SETTLE_EFFECT =				11;				  				// エフェクト演出
	public const int BB_STEP_SETTLE_ZOOM_OUT =				12;								// ズームイン2　演出
	public const int BB_STEP_RESULT =						13;								// 結果
	//
	//
	// プレハブ
	public GameObject targetPrefab;                    										// ターゲット
	public GameObject crossMarkPrefab;														// バツマーク
	public GameObject shoutTextPrefab;														// ボスシュートイメージGO
	public GameObject nyangoShotTimePrefab;													// にゃんごバトル終了時の経過時間テキストGO
	public GameObject bossShotTimePrefab;													// ボスバトル終了時の経過時間テキストGO
	public GameObject valuationTextPrefab;													// グレーディング判定

	public GameObject stopwatchPrefab;														// ストップウォッチ
	public GameObject timePrefab;															// ボスが来る前のタイム表示GO
	public GameObject duelAnimetionPrefab;													// ボスバトル開始時の演出

    // ステップ
    public int bb_step;                                          							// バトル進行レート

	// 他ゲームオブジェクト
	protected GameObject env;                                         						// 背景オブジェクト
	private DuelView duelView;																// 背景スクリプト
	//
	private GameObject[] bossTargetObj = new GameObject[NUM_OF_MAX_TARGET];					// 生成したターゲットの格納
	private GameObject bossObj;																// 生成したボスオブジェクトの格納
	public GameObject nyangoShotTimeObj;													// 生成したにゃんごバトル終了時の経過時間テキストGOの格納
	public GameObject bossShotTimeObj;														// 生成したボスバトル終了時の経過時間テキストGOの格納
	public GameObject shoutTextObj;															// 生成したボスシュートイメージGOの格納
	private GameObject duelAnimeObj;														// 生成したデュエルアニメーションGOの格納

	//
	public int battleType;																	// バトルタイプ
	public int hitTargetCnt;																// ターゲットをヒットさせた数
	//
	private int selBoss;																	// 出現するボスのステータス番号
	/// <summary>
	/// Seconds until the first mark spawns. It is redrawn by RandAppearTime in INIT and forced to 0
	/// for Geoff before it is loaded into instanceTimer.
	/// </summary>
	private float randAppearTime = -1;														// ターゲットの出現する時間
	public	float recordShotTime;															// ボスに勝利した時の経過時間
	//
	private bool isAppearTarget;															// ターゲットが出現しているか
	private bool isAppearFeint;																// フェイントが出現しているか
	public	bool isHitTarget;																// ターゲットが当たったか
	public	bool isMissTouch;																// 当たってはいけないターゲットにぶつかったか
	/// <summary>
	/// Slot of the last fake mark. LotteryBattleType resets it to 0, and the BATTLE_TYPE_FEINT
	/// branch of InstanceGenerator compares against it.
	/// </summary>
	private int feintPos;																	// 生成したフェイントの位置
	private bool isWin;																		// ボスバトルに勝利したか
	//
	private int boss_lose_act = 2; // ボス撃破時の演出タイプ
	/// <summary>
	/// stepTimer paces the intro and settle steps, and instanceTimer times the fake and real mark
	/// spawns. enemyShotTimer counts down the player's window once a real mark is up, and its
	/// interval record becomes the shot time shown afterwards.
	/// </summary>
	public TimeTrigger stepTimer;															// ステップ毎のメインタイマー
	public TimeTrigger instanceTimer;														// ターゲットの生成タイミング用タイマー
	public TimeTrigger enemyShotTimer;														// 敵が攻撃するまで時間のカウント用

	// ボスのプレハブ格納
	public GameObject[] enemyPrefab = new GameObject[6];

    //
    // Start
    //
    private void Start()
    {
        // 背景オブジェクトの取得
        env = GameObject.Find("BackGround");

        if (env != null)
        {
            duelView = env.GetComponent<DuelView>();
        }

        // タイマー周りの初期化
        stepTimer = new TimeTrigger();
        instanceTimer = new TimeTrigger();
        enemyShotTimer = new TimeTrigger();

        // ボスバトルで勝利したか
        isWin = false;

        // 演出の開始
        bb_step = BB_STEP_INIT;
	}

    //
    // Update
    //
    private void Update()
    {
        // The Stopwatch component is taken directly from the object stopwatchPrefab references,
        // with no Instantiate, on every frame.
        Stopwatch stopwatch = stopwatchPrefab.GetComponent<Stopwatch>();

        switch (bb_step)
        {
            // [Step 0]初期化
            case BB_STEP_INIT:

                // The pause button stays off during setup. It is turned on only for the walk-in
                // (score above 0) and off again once the boss stops, which matches the steps
                // PauseBossBattle treats specially.
                duelView.pauseBtnObj.GetComponent<DuelPauseBtn>().SetBtnEnable(false);

                // フラグ初期化
                isAppearTarget = false;
                isWin = false;

                // ターゲットの出現待機時間
                randAppearTime = RandAppearTime();
                // ターゲットのパラメータ初期化
                InitBossTarget();

                // 表示してるオブジェクトの破棄
                if (shoutTextObj != null)
                {
                    Destroy(shoutTextObj);
                }
                // Cross marks are found by their clone name, and GameObject.Find returns a single
                // object, so only one cross mark is removed here.
                GameObject cross = GameObject.Find("CrossMark(Clone)");
                if (cross != null)
                {
                    Destroy(cross);
                }
                if(duelAnimeObj != null)
                {
                    Destroy(duelAnimeObj);
                }
				// A score of 0 skips the walk-in: boss 0 is placed directly with a one-target
				// battle and the flow jumps to READY. Any higher score draws a boss from its score
				// group and a battle type, then waits TIME_GV_STEP_BOSS_COME_IN_WAIT before the
				// boss is spawned.
				if (duelView.GetScore() > 0) {
					// ボスタイプをランダムで決定
					selBoss = LotteryBossType();
					// ボスバトルをランダムで決定
					LotteryBattleType();

					// ボスが来る演出へ
					duelView.BGAnimationControl(true);
					// Assumes a Nyango clone exists in the scene. GameObject.Find returns null
					// otherwise, and the GetComponent call on it would throw.
					GameObject.Find("Nyango(Clone)").GetComponent<NyangoObj>().WalkAnimationControl(true);
					GameObject.Find("Nyango(Clone)").GetComponent<NyangoObj>().HeadAnimationControl(false);
					duelView.pauseBtnObj.GetComponent<DuelPauseBtn>().SetBtnEnable(true);
					bb_step = BB_STEP_BOSS_COME_IN_WAIT;
					stepTimer.Set(TIME_GV_STEP_BOSS_COME_IN_WAIT);
				}
				else {
					// ボスバトルラウンドだよ。
					selBoss = 0;
					battleType = BATTLE_TYPE_TARGET_1;

					// 即挑む
					GameObject.Find("Nyango(Clone)").GetComponent<NyangoObj>().HeadAnimationControl(true);
					bossObj = (GameObject)Instantiate(enemyPrefab[selBoss]);
					bossObj.GetComponent<BossObj>().SetInfo(selBoss);
					bossObj.GetComponent<BossObj>().SetMoveType(BossObj.MOVE_TYPE_BOSS_FIRST); /* 既に攻撃ポジションに立つ */

					// レベル表示からスタート
					bb_step = BB_STEP_READY;
				}

                // BGM再生変更
                SoundManager.Instance.StopBGM();
                // BGM track 5 plays through setup and walk-in; OPEN_SHUTTER later switches to
                // track 1.
                SoundManager.Instance.PlayBGM(5);

                break;

            // [Step 1]ボスが来るまで時間を経過させる
            case BB_STEP_BOSS_COME_IN_WAIT:

                // The boss is only instantiated once the wait ends, with MOVE_TYPE_BOSS so that it
                // walks in. selBoss (0 to 5 from LotteryBossType) indexes the six-entry
                // enemyPrefab array.
                if (stepTimer.IsEnd())
                {
                    bossObj = (GameObject)Instantiate(enemyPrefab[selBoss]);
                    bossObj.GetComponent<BossObj>().SetInfo(selBoss);
                    bossObj.GetComponent<BossObj>().SetMoveType(BossObj.MOVE_TYPE_BOSS);

                    // 入場してくる演出へ
                    bb_step = BB_STEP_BOSS_COME_IN;
                }
                break;

            // [Step 2]ボスが入場
            case BB_STEP_BOSS_COME_IN:

                // ボスが入場開始待機
                if (bossObj.GetComponent<BossObj>().GetIsMoveStop())
                {
                    // Runs once, when the boss reports it has stopped moving. Nyango stops walking
                    // and turns its head, the background scroll stops, and pause is disabled
                    // again.
                    GameObject.Find("Nyango(Clone)").GetComponent<NyangoObj>().WalkAnimationControl(false);
                    GameObject.Find("Nyango(Clone)").GetComponent<NyangoObj>().HeadAnimationControl(true);
                    duelView.BGAnimationControl(false);
                    duelView.pauseBtnObj.GetComponent<DuelPauseBtn>().SetBtnEnable(false);
                    bb_step = BB_STEP_READY;
                }

                break;

            // [Step 3]余韻を残してから1秒
            case BB_STEP_READY:

                // レベル表示終了してから、一瞬の時間を取る。
                bb_step = BB_STEP_PLAY_FIRST;
                // READY lasts a single frame; it only arms the 1-second pause before the duel
                // animation.
                stepTimer.Set(TIME_GV_STEP_PLAY_FIRST);
                break;

            // [Step 4]アニメーションの生成からスタート
            case BB_STEP_PLAY_FIRST:

                if (stepTimer.IsEnd())
                {
                    // テキスト削除
                    if (shoutTextObj != null)
                    {
                        Destroy(shoutTextObj);
                    }

                    // SE再生
                    SoundManager.Instance.PlaySE(20);

                    // アニメーション生成
                    duelAnimeObj = (GameObject)Instantiate(duelAnimetionPrefab);
                    // ChangeBossAnimeImage reads both duelAnimeObj and bossObj, so it has to run
                    // after the Instantiate above and after the boss has been created.
                    ChangeBossAnimeImage();

                    // アニメーションスタート
                    bb_step = BB_STEP_PLAY_START_ANIME;
                    stepTimer.Set(TIME_GV_STEP_PLAY_ANIME_WAIT);
                }
                break;

            // Step[5]アニメーション演出中
            case BB_STEP_PLAY_START_ANIME:

                // アニメーションの再生速度を0にして止める
                if (stepTimer.IsEnd()) 
                {
                    Animator anim = duelAnimeObj.GetComponent<Animator>();
                    anim.speed = 0;

                    // シャッターを開くまでの待機ステップ処理へ
                    bb_step = BB_STEP_PLAY_START_OPEN_SHUTTER;
                    // The Animator is frozen at speed 0 and held there for a random 0 to 3 seconds
                    // drawn from SHUTTER_OPEN_TIME_RAND.
                    float sub_time = Random.Range(0.0f, SHUTTER_OPEN_TIME_RAND);
                    stepTimer.Set(sub_time);
                }

                break;

            // Step[6]アニメーション停止からランダム時間後に　シャッター開く
            case BB_STEP_PLAY_START_OPEN_SHUTTER:

                if (stepTimer.IsEnd())
                {
                    // アニメーション再生スタート
                    Animator anim = duelAnimeObj.GetComponent<Animator>();
                    anim.speed = 1;

                    // テキスト文字変更
                    shoutTextObj = (GameObject)Instantiate(shoutTextPrefab);
                    // shoutTextObj is created here and later switched to the fire and wasted
                    // sprites. PLAY and ZOOM_OUT dereference it without null checks, so the steps
                    // after this one rely on it being created here.
                    shoutTextObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/TextImage/text_ready_v2");
                    // SE再生
                    SoundManager.Instance.PlaySE(0);
                    // BGM再生変更
                    SoundManager.Instance.StopBGM();
                    SoundManager.Instance.PlayBGM(1);

                    bb_step = BB_STEP_PLAY_START_SHUTTER_END;
                    stepTimer.Set(TIME_OPEN_SHUTTER_INTERVAL);
                }

                break;

            // Step[7]シャッターが完全に開いたタイミングで焦り演出開始
            case BB_STEP_PLAY_START_SHUTTER_END:

                if (stepTimer.IsEnd())
                {
                    // レベル演出オブジェ削除
                    if (duelAnimeObj != null)
                    {
                        Destroy(duelAnimeObj);
                    }

                    // Geoff shows his target the moment play starts, with no random delay.
                    if (bossObj.GetComponent<BossObj>().GetBossType() == BossObj.BOSS_TYPE_GEOFF)
                    {
                        randAppearTime = 0;
                    }

                    // The first spawn waits randAppearTime on instanceTimer, which IsAppearTarget
                    // polls from the PLAY step.
                    instanceTimer.Set(randAppearTime);

                    // recordShotTime is cleared here and refilled only by JudgeBattle on a player
                    // win.
                    recordShotTime = 0;
                    // Stopwatch開始
                    stopwatch.ChangeState(Stopwatch.StopwatchState.PAUSE);

                    // 本格ステップ処理ステップへ
                    bb_step = BB_STEP_PLAY;
                }
                break;

            // Step[8]プレイ
            case BB_STEP_PLAY:

                // プレイヤーのクリック処理時の処理
                if (Input.GetMouseButtonDown(0))
                {
                    // The mouse position is turned into world space and the collider under that
                    // point is fetched. Only objects named "DuelTargetMark(Clone)", the clone name
                    // Instantiate produces, go on to be checked against the target array.
                    Vector2 touchPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D collition2d = Physics2D.OverlapPoint(touchPoint);
                    if (collition2d)
                    {
                        GameObject rayhitObj = collition2d.transform.gameObject;

                        if (rayhitObj.name.Equals("DuelTargetMark(Clone)"))
                        {
                            // CheckHitTarget returns -2 for a fake mark, the slot index for a real
                            // one, and -1 when the object is not in bossTargetObj; -1 falls
                            // through and play continues.
                            int returnNum = CheckHitTarget(rayhitObj);

                            // 以下、当たり判定の内容を次に棒映す

                            // 間違ったターゲットをクリック
                            if (returnNum == -2)
                            {
                                // isMissTouch has to be set before BattleFinished, because
                                // JudgeBattle reads it there to choose the loss, and
                                // BattleFinished then clears it. Disabling the colliders stops
                                // further clicks from landing on marks.
                                isMissTouch = true;

                                // ターゲットを全て非表示にする
                                for (int k = 0; k < NUM_OF_MAX_TARGET; k++)
                                {
                                    if (bossTargetObj[k] != null)
                                    {
                                        bossTargetObj[k].collider2D.enabled = false;
                                    }
                                }

                                BattleFinished();
                                return;
                            }
                            // 正解のターゲットをクリック
                            else if (returnNum != -1)
                            {
                                // にゃんごが射撃
                                GameObject.Find("Nyango(Clone)").GetComponent<NyangoObj>().ChangeShotAction();

                                // ３つターゲットバトルのとき
                                if (battleType == BATTLE_TYPE_TARGET_3)
                                {
                                    // In a three-target battle, each hit only plays a sound until
                                    // no enabled mark is left. The mark just hit is still non-null
                                    // this frame, since Unity destroys objects at the end of the
                                    // frame, so the isEnable flag cleared in CheckHitTarget is
                                    // what excludes it. Example: after the second of three hits
                                    // one mark is still enabled and the method returns; the third
                                    // hit finds none and ends the battle.
                                    for (int k = 0; k < NUM_OF_MAX_TARGET; k++)
                                    {
                                        if (bossTargetObj[k] != null && bossTargetObj[k].GetComponent<DuelTargetMark>().isEnable)
                                        {
                                            // SE再生
                                            SoundManager.Instance.PlaySE(1);
                                            return;
                                        }
                                    }

                                    // にゃんごシュートタイムを表示する
                                    DispNyangoShotTime();
                                }

                                // バトル終了
                                BattleFinished();
                                return;
                            }
                        }
                    }
                }



                // ターゲット表示が終わったらボスが倒してくる(表示処理)
                if (!isAppearTarget)
                {
                    // Spawning starts only once IsAppearTarget reports the real turn, and that
                    // check may first consume a pending fake spawn. Then the shot window from
                    // BossShotTime starts, the stopwatch is set to ZERO, and the text switches to
                    // the fire sprite.
                    if (IsAppearTarget())
                    {
                        // ターゲットの出現
                        InstanceGenerator();
                        // ボスが攻撃するまでのインターバルの時間を取得し、時間をセットする
                        float enemyShotTime = BossShotTime(selBoss);
                        enemyShotTimer.Set(enemyShotTime);
                        stopwatch.ChangeState(Stopwatch.StopwatchState.ZERO);
                        // テキストを攻撃合図に変更
                        shoutTextObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/TextImage/text_fire_v2");
                    }
                }
                // ターゲットが「時間切れ」
                else
                {
                    // If the window runs out before a valid click, the round is lost. isMissTouch
                    // is set before BattleFinished so JudgeBattle sees it. The boss time is shown
                    // afterwards, so DispBossShotTime runs with bb_step already at SETTLE.
                    if (enemyShotTimer.IsEnd())
                    {
                        isMissTouch = true;

                        BattleFinished();
                        // ボスタイムを表示する
                        DispBossShotTime();
                    }
                }

                break;

            // Step[9]ボスバトルが終了
            case BB_STEP_SETTLE:

                // ボスバトル処理が終了
                if (stepTimer.IsEnd())
                {
                    // 演出ステップ
                    stepTimer.Set(TIME_GV_STEP_SETTLE_ZOOM_IN);
                    bb_step = BB_STEP_SETTLE_ZOOM_IN;
                }

                break;

            // Step[10]ズームイン1演出
            case BB_STEP_SETTLE_ZOOM_IN:

                // ズームイン演出終了
                if (stepTimer.IsEnd())
                {
                    // 敗者演出
                    LooserAction();
                    // 演出ステップ
                    stepTimer.Set(TIME_GV_STEP_SETTLE_EFFECT);
                    // The loser's reaction runs after the 0.3 s settle wait and the 0.05 s
                    // zoom-in. On a win, LooserAction also saves the defeat flag and starts the
                    // boss break effect.
                    bb_step = BB_STEP_SETTLE_EFFECT;
                }

                break;

            // Step[11]エフェクト演出
            case BB_STEP_SETTLE_EFFECT:

                if (stepTimer.IsEnd())
                {
                    // 破壊アクション演出
                    if (isWin && bossObj != null)
                    {
                        // DoForceLose runs on the boss only on a win, 1.5 seconds after the break
                        // effect began.
                        bossObj.GetComponent<BossObj>().DoForceLose();
                    }

                    stepTimer.Set(TIME_GV_STEP_SETTLE_ZOOM_OUT);
                    bb_step = BB_STEP_SETTLE_ZOOM_OUT;
                }

                break;

            // Step[12]ズームイン2演出
            case BB_STEP_SETTLE_ZOOM_OUT:

                // エフェクト演出終了
                if (stepTimer.IsEnd())
                {
                    // ターゲットの当たり判定を無効にする
                    for (int k = 0; k < NUM_OF_MAX_TARGET; k++)
                    {
                        if (bossTargetObj[k] != null)
                        {
                            bossTargetObj[k].collider2D.enabled = false;
                        }
                    }

                    // On a win, 1 is passed to duelView.SetScore and the shout text is hidden. On
                    // a loss, Nyango is dropped and the text swaps to the wasted sprite.
                    if (isWin)
                    {
                        // スコア加算
                        duelView.SetScore(1);
                        // 「敗北」のテキストを消す
                        shoutTextObj.renderer.enabled = false;
                    }
                    else
                    {
                        // にゃんごが倒れる
                        GameObject obj = GameObject.Find("Nyango(Clone)");
                        if (obj != null)
                        {
                            obj.GetComponent<NyangoObj>().DoForceLose();
                        }

                        // 「敗北」のテキストを表示
                        shoutTextObj.renderer.enabled = true;
                        shoutTextObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/TextImage/text_wasted");
                    }

                    // RESULT does nothing, and no code in this class moves bb_step on from it;
                    // leaving it is up to code that writes the public bb_step.
                    bb_step = BB_STEP_RESULT;
                }

                break;

            // Step[13]結果
            case BB_STEP_RESULT:

                // 処理終了。

                break;
        }
    }

    
	//
	// ターゲットが出現する条件テスト
	//
	public bool IsAppearTarget()
    {
        // インスタンスする時間が経過
        if (instanceTimer.IsEnd())
        {
            // その時フェイントが出現フラグ立っていたら
            if (isAppearFeint)
            {
                // A pending feint is consumed here: the flag is cleared, one fake mark spawns, and
                // instanceTimer is rearmed for 0 to 3 seconds so the real mark comes on a later
                // tick. Returning false keeps the PLAY step polling.
                isAppearFeint = !isAppearFeint;
                InstanceGenerator_Fake();
                instanceTimer.Set(AfterFeintTargetAppearTime()); // まだ、即時タイマーが終了というコールステップに入るかも知れないのでスタートさせる
                return false;
            }

            // ターンの開始フラグ
            isAppearTarget = true;

            // Setting isAppearTarget switches the PLAY step from spawning marks to counting down
            // enemyShotTimer.
            return true;
        }

        return false;
    }

	//
	// ターゲットのポジションリストから重複しないポジションを選定する。
	//
	private int SetAppearPosition()
	{
		// ポジションリストのソース
		int[] posList = {	0,
			1,
			2,
			3,
			4,
			5,
			6,
			7,
			8,
			9,
			10,
			11,
			12,
			13,
			14,
			15};

		// ポジション保持用、リストをランダムで入れ替える
		System.Random rng = new System.Random();
		// Fisher-Yates shuffle of the 16 slot numbers. The first unoccupied slot in the shuffled
		// order is taken, so each free slot is equally likely. Example: with n at 15, k is drawn
		// from 0 to 15 and swapped into the last place, and this repeats down to n at 1.
		int n = posList.Length;
		while (n > 1) {
			n--;
			int k = rng.Next(n + 1);
			int value = posList[k];
			posList[k] = posList[n];
			posList[n] = value;
		}

		// ターゲットのオブジェクトが生成されていない空いてるポジションの検査
		for (int i=0; i<posList.Length; i++) {
			if( bossTargetObj[posList[i]] == null ){

                // ターゲットを生成したい位置を返す
                return posList[i];
			}
		}

		// -1 means all 16 slots hold live marks.
		return -1;
	}

	//
	// ターゲットを生成する
	//
	public void InstanceGenerator()
	{
		// ターゲットを生成したい位置
		int position = SetAppearPosition();

		// バトルタイプはターゲット１つ＋他すべてフェイント
		if (battleType == BATTLE_TYPE_TARGET_1_OTHER_ALL_FEINT) {
			// ターゲットと違う位置にフェイクターゲットを生成
			for (int i=0; i<NUM_OF_MAX_TARGET; i++) {

				// All 16 slots are filled: the drawn slot gets the one real mark and the other 15
				// get fakes. The array entries are overwritten directly.
				bossTargetObj[i] = (GameObject)Instantiate(targetPrefab);
				bossTargetObj[i].GetComponent<DuelTargetMark>().SetTargetPos(i);
				if (i == position) {
					bossTargetObj[i].GetComponent<DuelTargetMark>().SetTargetType(DuelTargetMark.TARGET_TYPE_NOR);
				} else {	
					bossTargetObj[i].GetComponent<DuelTargetMark>().SetTargetType(DuelTargetMark.TARGET_TYPE_FAKE);
				}
            }
		} 
		// バトルタイプは３つターゲット
		else if (battleType == BATTLE_TYPE_TARGET_3) {
			// 重複しない位置にターゲットを3つ生成
			for (int i=0; i<3; i++) {

				// Each call sees the slot filled on the previous pass as occupied, so the three
				// real marks land in three different slots.
				position = SetAppearPosition();

				bossTargetObj[position] = (GameObject)Instantiate(targetPrefab);
				bossTargetObj[position].GetComponent<DuelTargetMark>().SetTargetPos(position);
				bossTargetObj[position].GetComponent<DuelTargetMark>().SetTargetType(DuelTargetMark.TARGET_TYPE_NOR);
            }
		}
		// バトルタイプ: フェイントのみ生成
		else if (battleType == BATTLE_TYPE_FEINT) {

			// フェイントとターゲットと同じなら、ズラす
			if (feintPos == position) {
				// Random.Range with ints excludes the upper bound, so the shift is 1 to 14 and,
				// mod 16, never maps back onto feintPos. Example: position 15 with a shift of 3
				// gives 18 % 16 = 2.
				position = (position + Random.Range(1,NUM_OF_MAX_TARGET-1)) % NUM_OF_MAX_TARGET;		
			}

			bossTargetObj[position] = (GameObject)Instantiate(targetPrefab);
			bossTargetObj[position].GetComponent<DuelTargetMark>().SetTargetPos(position);
			bossTargetObj[position].GetComponent<DuelTargetMark>().SetTargetType(DuelTargetMark.TARGET_TYPE_NOR);

		}
		// バトルタイプ: ターゲットのみ生成
		else {
			
			// Plain battle: one real mark in the drawn slot.
			bossTargetObj[position] = (GameObject)Instantiate(targetPrefab);
			bossTargetObj[position].GetComponent<DuelTargetMark>().SetTargetPos(position);
			bossTargetObj[position].GetComponent<DuelTargetMark>().SetTargetType(DuelTargetMark.TARGET_TYPE_NOR);

		}
	}

	//
	// フェイク用のターゲットを生成する
	//
	public void InstanceGenerator_Fake()
	{
		// フェイントを生成したい位置
		feintPos = SetAppearPosition();

		// The fake mark's slot is kept in feintPos for InstanceGenerator to compare against.
		bossTargetObj[feintPos] = (GameObject)Instantiate(targetPrefab);
		bossTargetObj[feintPos].GetComponent<DuelTargetMark>().SetTargetPos(feintPos);
		bossTargetObj[feintPos].GetComponent<DuelTargetMark>().SetTargetType(DuelTargetMark.TARGET_TYPE_FAKE);
	}

    //
    // ターゲットにヒットしたか
    //
    public int CheckHitTarget(GameObject obj)
    {
        for (int j = 0; j < NUM_OF_MAX_TARGET; j++)
        {
            // Matching is by object reference against every slot.
            if (obj == bossTargetObj[j])
            {
                // フェイントマークの場合、判定NGとして「-2」を返す。この場合ゲームオーバー
                if (bossTargetObj[j].GetComponent<DuelTargetMark>().GetTargetType() == DuelTargetMark.TARGET_TYPE_FAKE)
                {
                    // A fake hit is fatal. The mark is disabled and destroyed, and the cross mark
                    // is placed 0.05 above it. Reading its transform after Destroy still works,
                    // because destruction happens at the end of the frame.
                    bossTargetObj[j].GetComponent<DuelTargetMark>().isEnable = false;
                    Destroy(bossTargetObj[j]);
                    // フェイントに触ってしまっていたら「X」を表示させる。
                    GameObject crossMarkObj = (GameObject)Instantiate(crossMarkPrefab);
                    crossMarkObj.transform.position = new Vector3(bossTargetObj[j].transform.position.x, bossTargetObj[j].transform.position.y + 0.05f, bossTargetObj[j].transform.position.z);

                    SoundManager.Instance.PlaySE(8);
                    return -2;
                }

                // Non-fake marks get the great text. TARGET_TYPE_NOR marks also get the break
                // particle and have isEnable cleared, which is the flag the three-target check in
                // Update reads.
                DispValuationTextTouchObj(bossTargetObj[j]);
                // ターゲット有り→は「効果音」を鳴らして、「ターゲットを消滅させる」
                if (bossTargetObj[j].GetComponent<DuelTargetMark>().GetTargetType() == DuelTargetMark.TARGET_TYPE_NOR)
                {
                    bossTargetObj[j].GetComponent<DuelTargetMark>().TargetBreakParticle();
                    bossTargetObj[j].GetComponent<DuelTargetMark>().isEnable = false;
                }

                Destroy(bossTargetObj[j]);
                // A slot index is never -1 or -2, so Update treats it as a valid hit.
                return j;
            }
        }

        return -1;
    }




    //
    // バトル終了処理
    //
    public void BattleFinished()
	{
        // ストップウォッチを止める
        Stopwatch stopwatch = stopwatchPrefab.GetComponent<Stopwatch>();
        // The stopwatch goes to PLAY when the round ends. SHUTTER_END set it to PAUSE, and the
        // real mark's spawn set it to ZERO.
        stopwatch.ChangeState(Stopwatch.StopwatchState.PLAY);

        // JudgeBattle has to run before WinnerAction, since it sets isWin, which WinnerAction
        // reads to decide whether the boss poses. The flags are cleared only after both have run.
        JudgeBattle();
		WinnerAction();

		// 各フラグ初期化
		isHitTarget = false;
		isMissTouch = false;
		isAppearTarget = false;
		// 判定が出たから、演出処理に入る
		bb_step = BB_STEP_SETTLE;
		// 早いタイミング
		stepTimer.Set(TIME_GV_STEP_SETTLE);
	}

	//
	// ターゲットを当てて、にゃんご勝利かボス勝利か判定する処理
	//
	public void JudgeBattle()
	{
		if (!isMissTouch) {
			// Random.Range(0, 3) yields 0, 1 or 2: 0 and 1 play SE 1, and 2 plays SE 21. The drawn
			// value is kept for BossBreakAction.
			boss_lose_act = Random.Range(0, 3);
			switch (boss_lose_act) {
			case 0:
			case 1:
			case 3:
				SoundManager.Instance.PlaySE(1);
				break;
			default:
				SoundManager.Instance.PlaySE(21);
				break;
			}
			isWin = true;
			// The player's reaction time is the interval enemyShotTimer has recorded when the hit
			// landed.
			recordShotTime = enemyShotTimer.GetIntevalRecord();	
		}
		// ボスが倒してきた音を流す
		else {
			// The losing sound is the boss's shot, chosen by boss type.
			BossShootSound();
		}
	}

    //
    // 敗者の演出（倒される）
    //
    public void LooserAction()
    {
        //敵の勝利時
        if (!isWin)
        {
            // にゃんごの敗北演出
            GameObject nyango = GameObject.Find("Nyango(Clone)");
            // Assumes Nyango exists; GameObject.Find would return null otherwise.
            NyangoObj nyangoObj = nyango.GetComponent<NyangoObj>();

            // Only 0 or 1 is drawn, so Nyango either flies away or is pierced.
            int nyangoLose = Random.Range(0, 2);
            switch (nyangoLose)
            {
                case 0:
                    nyangoObj.charStatus = NyangoObj.CHARA_STATUS_LOSE_FLYING_AWAY;
                    break;

                case 1:
                    nyangoObj.charStatus = NyangoObj.CHARA_STATUS_LOSE_DIG;
                    break;
            }
        }
        //// ボスが敗北してら
        else
        {
            // フラグ保存
            SaveBossFlag();

            // ボスが敗北したら
            if (bossObj != null)
            {
                // ボスバラバラにならせる
                BossBreakAction();
            }
        }
    }

    //
    // 撃破されたボスの演出
    //
    public void BossBreakAction()
    {
        if (bossObj != null)
        {
            // The style comes from the boss_lose_act drawn in JudgeBattle: 0 flies away, 1 digs, 2
            // clashes, 3 beehive, all at PARTICLE_LV_4.
            switch (boss_lose_act)
            {
                case 0:
                    bossObj.GetComponent<BossObj>().SetStatus(BossObj.CHARA_STATUS_LOSE_FLYING_AWAY, BossObj.PARTICLE_LV_4);
                    break;
                case 1:
                    bossObj.GetComponent<BossObj>().SetStatus(BossObj.CHARA_STATUS_LOSE_DIG, BossObj.PARTICLE_LV_4);
                    break;
                case 2:
                    bossObj.GetComponent<BossObj>().SetStatus(BossObj.CHARA_STATUS_LOSE_CLASH, BossObj.PARTICLE_LV_4);
                    break;
                case 3:
                    bossObj.GetComponent<BossObj>().SetStatus(BossObj.CHARA_STATUS_LOSE_BEEHIVE, BossObj.PARTICLE_LV_4);
                    break;
            }
        }
    }

    //
    // 勝者の演出
    //
    public void WinnerAction()
    {
        // プレイヤー勝利時は何もしない
        if (isWin)
        {
        }
        else if (bossObj != null)
        {
            // On a loss the boss takes its win pose and fires. Geoff uses the looping shot action
            // instead of the single one.
            bossObj.GetComponent<BossObj>().ChangeWinPose();

            if (bossObj.GetComponent<BossObj>().GetBossType() != BossObj.BOSS_TYPE_GEOFF)
            {
                bossObj.GetComponent<BossObj>().ChangeShotAction();
            }
            else
            {
                bossObj.GetComponent<BossObj>().ChangeShotLoopAction();
            }
        }
    }

    //
    // システムボスの難易度決定
    //
    public int LotteryBossType()
    {
        // The score is cut into groups of three, and each group draws from its own boss pool.
        // Example: score 7 gives group 2, and Random.Range(0, 4) picks boss 2, 3, 1 or 4; a score
        // of 12 or more draws any boss from 0 to 5.
        int s = duelView.GetScore();
        int group = s / NUM_OF_SCORE_GRADE;

        int boss_type = 0;
        int type = 0;

        switch (group)
        {
            // 0-2
            case 0:

                // Group 0 draws boss 0, 2 or 3 with equal chance.
                type = Random.Range(0, 3);

                // B_00,B_01, B_02
                switch (type)
                {
                    case 0:
                        boss_type = 0;
                        break;
                    case 1:
                        boss_type = 2;
                        break;
                    case 2:
                        boss_type = 3;
                        break;
                    default:
                        boss_type = 0;
                        break;
                }

                break;

            // 3-5
            case 1:

                type = Random.Range(0, 4);

                // B_00, B_02, B_03, B_01
                switch (type)
                {
                    case 0:
                        boss_type = 0;
                        break;
                    case 1:
                        boss_type = 2;
                        break;
                    case 2:
                        boss_type = 3;
                        break;
                    case 3:
                        boss_type = 1;
                        break;
                    default:
                        boss_type = 0;
                        break;
                }

                break;

            // 6-8
            case 2:

                type = Random.Range(0, 4);

                // B_02, B_03, B_01, B_04
                switch (type)
                {
                    case 0:
                        boss_type = 2;
                        break;
                    case 1:
                        boss_type = 3;
                        break;
                    case 2:
                        boss_type = 1;
                        break;
                    case 3:
                        boss_type = 4;
                        break;
                    default:
                        boss_type = 2;
                        break;
                }

                break;

            // 9-11
            case 3:

                // Group 3 (score 9 to 11) draws boss 1, 4 or 5 with equal chance.
                type = Random.Range(0, 3);

                // B_01, B04_, B_05
                switch (type)
                {
                    case 0:
                        boss_type = 1;
                        break;
                    case 1:
                        boss_type = 4;
                        break;
                    case 2:
                        boss_type = 5;
                        break;
                    default:
                        boss_type = 1;
                        break;
                }

                break;
			// 12~
            default:

                    boss_type = Random.Range(0, 6);
                break;
        }

        // The result is used as the enemyPrefab index and is the value passed to BossObj.SetInfo.
        return boss_type;
    }

    //
    // バトルタイプ決定抽選
    //
    public void LotteryBattleType()
    {
        // Resetting the feint state first clears anything left from the previous round before this
        // boss's draw.
        feintPos = 0;
        isAppearFeint = false;
        battleType = BATTLE_TYPE_TARGET_1;

        switch (selBoss)
        {
            // B_00 : ターゲット1
            case 0:
                battleType = BATTLE_TYPE_TARGET_1;
                break;
            // Boss 3 always gets one real mark with every other slot fake.
            case 3:
                battleType = BATTLE_TYPE_TARGET_1_OTHER_ALL_FEINT;
                break;
            // B_02 : ターゲット1 (フェイント抽選あり)
            case 2:
			    // When LotteryFeint wins, battleType keeps the TARGET_1 default set above and only
			    // isAppearFeint changes, so a single fake mark comes before the real one.
			    if (!LotteryFeint()) {
                    battleType = BATTLE_TYPE_TARGET_1;
                }
				break;
                // B_04 : ターゲット3
            case 4:
                battleType = BATTLE_TYPE_TARGET_3;
                break;
            // B_05 : ターゲット3 or ターゲット1 + 他すべてフェイント
            case 5:
                // Random.Range(0, 100) < 40 holds for 40 of the 100 values, so boss 5 gets three
                // targets 40% of the time.
                if (Random.Range(0, 100) < 40)
                {
                    battleType = BATTLE_TYPE_TARGET_3;
                
                }
                else
                {
                    battleType = BATTLE_TYPE_TARGET_1_OTHER_ALL_FEINT;
                }
                break;
            // 残りのボス
            default:

                //  30%でフェイント
                if (Random.Range(0, 100) < 30)
                {
                    // Boss 1, the only value from 0 to 5 without its own case, gets the all-fake
                    // layout 30% of the time. Otherwise it gets a single target with
                    // LotteryFeint's feint chance.
                    battleType = BATTLE_TYPE_TARGET_1_OTHER_ALL_FEINT;
                }
                // 70%でターゲット (フェイント抽選あり)
                else
                {
                    if (!LotteryFeint())
                    {
                        battleType = BATTLE_TYPE_TARGET_1;
                    }
                }

                break;
        }
    }

    // ボスが攻撃するまでの時間を計算して返す
    public float BossShotTime(int selectBoss)
    {
        // 時間差変数
        float subTime = 0;

        // ランダム要素
        int subTime_rand = 0;

        // ボスの難易度
        int s = duelView.GetScore();
        // Uses the same score grouping as LotteryBossType but maps it one table later. Scores
        // below 2 get a 1.0 s base plus up to 1.0 s, group 0 otherwise (score 2) uses the G1
        // constants, and groups 6 and above use G7.
        int group = s / NUM_OF_SCORE_GRADE;

        // ランダム時間
        float rand_time = 0;

        // 時間差を入れる変数
        float base_time = 0;

        // 超簡単サービス
        if (s < 2)
        {
            base_time = 1.0f;
            rand_time = 1.0f;
        }
        else
        {
            switch (group)
            {
                case 0:
                    base_time = BOSS_A_SHOT_TIME_BASE_G1;
                    rand_time = BOSS_A_SHOT_TIME_RAND_G1;
                    break;
                case 1:
                    base_time = BOSS_A_SHOT_TIME_BASE_G2;
                    rand_time = BOSS_A_SHOT_TIME_RAND_G2;
                    break;
                case 2:
                    base_time = BOSS_A_SHOT_TIME_BASE_G3;
                    rand_time = BOSS_A_SHOT_TIME_RAND_G3;
                    break;
                case 3:
                    base_time = BOSS_A_SHOT_TIME_BASE_G4;
                    rand_time = BOSS_A_SHOT_TIME_RAND_G4;
                    break;
                case 4:
                    base_time = BOSS_A_SHOT_TIME_BASE_G5;
                    rand_time = BOSS_A_SHOT_TIME_RAND_G5;
                    break;
                case 5:
                    base_time = BOSS_A_SHOT_TIME_BASE_G6;
                    rand_time = BOSS_A_SHOT_TIME_RAND_G6;
                    break;
                default:
                    base_time = BOSS_A_SHOT_TIME_BASE_G7;
                    rand_time = BOSS_A_SHOT_TIME_RAND_G7;
                    break;
            }
        }

        subTime = base_time;

        // The random part is drawn in whole milliseconds, and Range excludes the top. Example:
        // score 7 is group 2, with base 0.5 and rand 0.4, giving a draw of 0 to 399 ms; a draw of
        // 250 makes 0.75 s, or 1.10 s in a three-target battle.
        subTime_rand = Random.Range(0, (int)(rand_time * 1000.0f));

        subTime += (float)subTime_rand / 1000.0f;

        // ３つターゲットは少し時間追加
        if (battleType == BATTLE_TYPE_TARGET_3)
        {
            // battleType is read here, so it has to be set before the real mark spawns; INIT sets
            // it.
            subTime += TARGET_3_TIME_ADD;
        }

        return subTime;
    }

    //
    // ターゲットが出現するランダムな時間
    //
    public float RandAppearTime()
    {
        int rand = 500;
        // TARGET_RAND_TIME is cast to int before the multiply, so 5.0 becomes 5000 ms. The range
        // of 500 to 5499 ms gives a first-spawn delay from 0.5 to just under 5.5 seconds.
        int rand_time = rand + (int)TARGET_RAND_TIME * 1000;

        int sub_time = Random.Range(rand, rand_time);

        return (float)sub_time / 1000.0f;
    }



	//
	// フェイントを挿入する抽選
	//
	public bool LotteryFeint()
	{
		// Values 51 to 99 pass the test, so a feint is set for 49 of the 100 possible draws.
		int feint = Random.Range(0, 100);

		// (100 - feint)% の確率でフェイントが出現
		if (feint > FEINT_APPEAR_PARSENT) {
			isAppearFeint = true;
			return true;
		}

		return false;
	}

	//
	// フェイントが出た後、ターゲットが出現するまでの間の時間
	//
	public float AfterFeintTargetAppearTime()
	{
		// A draw of 0 to 2999 ms, so the real mark follows the fake by 0 to just under 3 seconds.
		int sub_time = Random.Range(0, (int)(TARGET_RAND_TIME_AFTER_FAINT * 1000));

		return (float)sub_time / 1000.0f;
	}

	//
	// このボスに勝てたか
	//
	public bool IsWinBossBattle()
	{
		return isWin;
	}

	//
	// ターゲット関連のパラメータ初期化
	//
	public void InitBossTarget()
	{
        // References stay in the array after Destroy. From the next frame they read as null
        // through Unity's null check, which SetAppearPosition relies on.
        for (int j = 0; j < NUM_OF_MAX_TARGET; j++)
        {
            if (bossTargetObj[j] != null)
            {
                Destroy(bossTargetObj[j]);
            }
        }

		GameObject crossMark = GameObject.Find("CrossMark(Clone)");
		
		if( crossMark != null ){
			Destroy(crossMark);
        }
		// hitTargetCnt is zeroed for the new round.
		hitTargetCnt = 0;
	}

    //
    // ターゲットが当たった時の装飾クラスを呼び出して装飾を付け足す
    //
    public void DispValuationTextTouchObj(GameObject obj)
    {
        GameObject ve = (GameObject)Instantiate(valuationTextPrefab);
        ve.transform.position = obj.transform.position;
        // The text sprite goes on the first child of the spawned object, and the object removes
        // itself after 1 second.
        ve.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/TextImage/text_great");
        Destroy(ve, 1.0f);
    }

    //
    // ボスを破壊
    //
    public void DestroyBoss()
    {
        if (bossObj != null)
        {
            Destroy(bossObj);
        }
        
    }

    //
    // ボスステート終了時に
    //
    public void DestroyShoutImage()
    {
        if (shoutTextObj != null)
        {
            Destroy(shoutTextObj);
        }

    }

    //
    // にゃんごのシュートタイムを表示
    //
    public void DispNyangoShotTime()
    {
        // シュートタイムステップ以外はおけー
        if (bb_step < BB_STEP_PLAY || bb_step > BB_STEP_SETTLE_ZOOM_OUT)
        {
            // Runs only from PLAY through SETTLE_ZOOM_OUT. Update calls this before
            // BattleFinished, while bb_step is still PLAY.
            return;
        }

        // Only one time text exists at a time: the null check stays false until the 2-second
        // Destroy has run.
        if (nyangoShotTimeObj == null)
        {
            nyangoShotTimeObj = (GameObject)Instantiate(nyangoShotTimePrefab);
            nyangoShotTimeObj.renderer.sortingLayerName = "GUI";

            float shotTime = enemyShotTimer.GetIntevalRecord();
            // Truncates to hundredths rather than rounding. Example: 1.237 s gives 123, printed as
            // "1" + "." + "23"; 0.05 s gives "0.05" because the decimal part is padded to two
            // digits.
            int calcShotTime = (int)(shotTime * 100.0f);
            int ShotTimeInt = calcShotTime / 100;
            int ShotTimeDec = calcShotTime % 100;

            string calce_s = ShotTimeInt.ToString();
            string calce_l = ShotTimeDec.ToString("00");
            nyangoShotTimeObj.GetComponent<TextMesh>().text = calce_s + "." + calce_l;

            Destroy(nyangoShotTimeObj, 2.0f);
        }
    }

    //
    // ボスのシュートタイムを表示
    //
    public void DispBossShotTime()
    {
        // Same formatting as DispNyangoShotTime, but with no step guard, since it is called right
        // after BattleFinished has moved bb_step to SETTLE.
        if (bossShotTimeObj == null)
        {
            bossShotTimeObj = (GameObject)Instantiate(bossShotTimePrefab);
            bossShotTimeObj.renderer.sortingLayerName = "GUI";

            float shotTime = enemyShotTimer.GetIntevalRecord();
            int calcShotTime = (int)(shotTime * 100.0f);
            int ShotTimeInt = calcShotTime / 100;
            int ShotTimeDec = calcShotTime % 100;

            string calce_s = ShotTimeInt.ToString();
            string calce_l = ShotTimeDec.ToString("00");
            bossShotTimeObj.GetComponent<TextMesh>().text = calce_s + "." + calce_l;

            Destroy(bossShotTimeObj, 2.0f);
        }
    }

    //
    // スローモーション
    //
    public void DoSlowmotion(bool isSlow)
    {
        if (isSlow)
        {
            // Time.timeScale is global, so this slows every scaled-time update in the game, not
            // only this battle.
            Time.timeScale = 0.5f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }
    
    // びりびり時のボスの射撃音
    public void BossShootSound()
    {
        // Boss types 0 to 5 map to SE 14 to 19; any other type plays nothing.
        int type = bossObj.GetComponent<BossObj>().GetBossType();
        switch (type)
        {
            case 0:
                SoundManager.Instance.PlaySE(14);
                break;
            case 1:
                SoundManager.Instance.PlaySE(15);
                break;
            case 2:
                SoundManager.Instance.PlaySE(16);
                break;
            case 3:
                SoundManager.Instance.PlaySE(17);
                break;
            case 4:
                SoundManager.Instance.PlaySE(18);
                break;
            case 5:
                SoundManager.Instance.PlaySE(19);
                break;
        }
    }

    // ボスバトル開始時のボスの差し替え演出
    public void ChangeBossAnimeImage()
    {
        int type = bossObj.GetComponent<BossObj>().GetBossType();

        Sprite changeSprite = new Sprite();

        switch(type)
        {
            case 0:
                changeSprite = Resources.Load<Sprite>("Image/Background/BGObj/duel_enemy_01");
                break;
            case 1:
                changeSprite = Resources.Load<Sprite>("Image/Background/BGObj/duel_enemy_02");
                break;
            case 2:
                changeSprite = Resources.Load<Sprite>("Image/Background/BGObj/duel_enemy_03");
                break;
            case 3:
                changeSprite = Resources.Load<Sprite>("Image/Background/BGObj/duel_enemy_04");
                break;
            case 4:
                changeSprite = Resources.Load<Sprite>("Image/Background/BGObj/duel_enemy_05");
                break;
            case 5:
                changeSprite = Resources.Load<Sprite>("Image/Background/BGObj/duel_enemy_06");
                break;
        }

        // Every direct child named "enemy" gets the sprite set on its own first child. Boss types
        // 0 to 5 map to duel_enemy_01 through duel_enemy_06.
        for (int j = 0; j < duelAnimeObj.transform.childCount; j++)
        {
            if (duelAnimeObj.transform.GetChild(j).name == "enemy")
            {
                GameObject enemyChild = duelAnimeObj.transform.GetChild(j).gameObject;
                enemyChild.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = changeSprite;
            }
        }
    }

    // ボスバトルポーズ機能
    public void PauseBossBattle()
    {
        // Cancel followed by SetRemainTime stores what was left of stepTimer, and
        // RestartBossBattle re-arms the timer with that value.
        stepTimer.Cancel();
        stepTimer.SetRemainTime();

        // The walk and background animations run only in the walk-in steps, so only those steps
        // stop them here.
        if (bb_step == BB_STEP_BOSS_COME_IN_WAIT || bb_step == BB_STEP_BOSS_COME_IN)
        {
            GameObject.Find("Nyango(Clone)").GetComponent<NyangoObj>().WalkAnimationControl(false);
            duelView.BGAnimationControl(false);
        }

        if (bossObj != null)
        {
            bossObj.GetComponent<BossObj>().isPause = true;
        }
    }

    // ボスバトルポーズ解除
    public void RestartBossBattle()
    {
        // Re-arms stepTimer with the stored remainder. The walk animations restart only if the
        // pause fell in the walk-in steps.
        stepTimer.Set(stepTimer.GetRemainTime());

        if (bb_step == BB_STEP_BOSS_COME_IN_WAIT || bb_step == BB_STEP_BOSS_COME_IN)
        {
            GameObject.Find("Nyango(Clone)").GetComponent<NyangoObj>().WalkAnimationControl(true);
            duelView.BGAnimationControl(true);
        }

        if (bossObj != null)
        {
            bossObj.GetComponent<BossObj>().isPause = false;
        }
    }

    // 撃破記録保存
    private void SaveBossFlag()
    {
        if (bossObj != null)
        {
            // The key is the prefix plus the boss type, for example "lb_boss_flag3" for boss 3,
            // set to 1 on every win over that boss.
            PlayerPrefs.SetInt("lb_boss_flag" + bossObj.GetComponent<BossObj>().GetBossType(), 1);
        }
    }
}
