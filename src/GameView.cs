/******************/
/*  メインゲーム  */
/******************/
using System;
using UnityEngine;
using Kayac.Lobi.SDK;
/// <summary>
/// Runs one round of the shooting game as a frame-by-frame state machine. Update switches on
/// gv_step, and each case either waits on stepTimer or on input before writing the next step, so a
/// round goes from the walk-in, READY and FIRE prompts into play, then through the settle or
/// time-up effects to the result board. Pause, help and credit screens branch off and return to
/// play. Taps during play go to TargetTouchAction, which asks the TargetMarkControl for a hit code
/// and turns it into enemy breaks, fever, guard or sudden death on the enemyObj slot array. At the
/// result step the score is folded into the saved high score, total score and player level, and
/// that level sets the extra seconds the countdown starts with in the next round.
/// </summary>
public class GameView : MonoBehaviour
{
    /* 殲滅ターゲットが表示される間隔 */
    public const float	TARGET_WAIT_TIME = 3.0f;
    public const float	TARGET_RAND_TIME = 4.0f;
    /// <summary>
    /// Compared against UnityEngine.Random.Range(0, 100) in LotteryFeint, where only draws of 51
    /// through 99 pass, so a feint is enabled on 49 of the 100 possible values.
    /// </summary>
    public const float	FEINT_APPEAR_PARSENT = 50.0f;
	
	/// <summary>
	/// Also sizes bhObj and mbpObj, so at most this many bullet holes are made in one round.
	/// </summary>
	public const int	NUM_OF_MAX_TARGET = 16;			/* 1画面でのターゲット */
	/// <summary>
	/// Size of the enemyObj slot array; once every slot holds a live enemy, the spawners create
	/// nothing more.
	/// </summary>
	public const int	NUM_OF_MAX_ENEMY = 32;			/* 1画面でのエネミー */
	public const int	NUM_OF_MAX_BIGBEAR_OBJ = 5;		/* 1ゲームでのスモールベアボール */
	
    public GameObject nyangoPrefab;         /* ニャンゴ */
    public GameObject bigBearPrefab;        /* ビックベアボール */
    /// <summary>
    /// Spawners index this with 0 to 2 for the randomly picked kinds and with 4 for the moving
    /// kinds.
    /// </summary>
    public GameObject[] enemyPrefab = new GameObject[5];    /* エネミー */
    public GameObject targetControlPrefab;  /* ターゲット */
    public GameObject bossBattlePrefab;     /* ボス出現 */
    public GameObject bulletHolePrefab;     /* 弾の後 */
    public GameObject markBreakParticlePrefab;   /* ターゲットマークを壊した時のパーティクル */
    public GameObject fadePrefab;           /* フェードインしてくるやつ */
    public GameObject shoutTextPrefab;      /* テキスト表示 */
    public GameObject feverTextPrefab;      /* FEVERタイム中テキスト表示 */
    public GameObject comboTextPrefab;      /* コンボ表示 */
    public GameObject feverChainTextPrefab; /* FEVER中の目玉の数表示 */

    public GameObject resultPrefab;         /* リザルト情報 */
    public GameObject countDownTimerPrefab;/* カウントダウン */

    public GameObject stopwatchPrefab;      /* 計測用 */
    public GameObject timePrefab;           /* 計測結果 */
    public GameObject scorePrefab;          /* 点数表示 */
    
    public GameObject grayMaskPrefab;       /* 終了マスク */
    public GameObject resultBoardPrefab;    /* リザルトボード */
    public GameObject retryBtnPrefab;       /* リトライボタン */
    public GameObject backMenuBtnPrefab;    /* メニューボタン */
    public GameObject twitterBearPrefab;    /* ツイートベアー */
    public GameObject resultStarPrefab;     /* リザルトスター */
    public GameObject levelNumberPrefab;/* 星マーク表示後に出る台詞 */
    public GameObject resultRankingBtnPrefab;   /* ランキング */
    public GameObject levelUpPopupPrefab;
    
    public GameObject tumbleweedPrefab;     /* ウィードくん */
    public GameObject pauseBtnPrefab;       /* ポーズボタン */
    public GameObject pauseBoardPrefab;     /* ポーズボード */
    public GameObject pauseBackBtnPrefab;   /* ポーズ戻る */
    public GameObject soundBGMBtnPrefab;    /* ポーズBGM */
    public GameObject soundSEBtnPrefab;     /* ポーズSE */
    public GameObject helpBtnPrefab;        /* ポーズヘルプ */
    public GameObject creditBtnPrefab;      /* ポーズクレジット */
    public GameObject pauseBackTitleBtnPrefab; /* ポーズタイトルへ戻る */
    public GameObject helpPopupPrefab;      /* ヘルプ */
    public GameObject helpPopup2Prefab;     /* ヘルプ */
    public GameObject creditPopupPrefab;    /* クレジット */
    public GameObject rankingBtnPrefab;     /* ランキング表示 */
    public GameObject profileBtnPrefab;     /* プロフィール表示 */

    public GameObject semiBarrelPrefab;     /* セミの攻撃 */
    public GameObject gerenukBarrelPrefab;  /* ガゼルの攻撃 */
    public GameObject tamaBarrelPrefab;     /* タマネコの攻撃 */
    
    /// <summary>
    /// Created once in Start and kept across resets; the INIT step calls InitGame on it rather than
    /// creating a new one.
    /// </summary>
    private GameObject tmControl;           /* TargetMarkControlへのリンク */
    public GameObject bossBtl;

    public GameObject shoutTextObj;         /* 指示の台詞 */
    public GameObject nyangoObj;            /* ニャンゴのアニメーション再生用 */
    private GameObject bigBearObj;          /* ビッグベアのアニメーション再生用 */
	/// <summary>
	/// Spawners fill the first null entry; Unity reports a destroyed enemy as null, so its slot
	/// becomes free again without being cleared here.
	/// </summary>
	private GameObject[] enemyObj = new GameObject[NUM_OF_MAX_ENEMY];			/* エネミーのアニメーション再生用 */

	/// <summary>
	/// Indexed by shotCnt in makeBulletHole, where mbpObj only gets an entry for a hit, so mbpObj
	/// can have null gaps between filled slots.
	/// </summary>
	private GameObject[] bhObj = new GameObject[NUM_OF_MAX_TARGET];		/* ニャンゴ弾の効果 */
	private GameObject[] mbpObj = new GameObject[NUM_OF_MAX_TARGET];		/* マークブレイクした時のパーティクル */
    
    /// <summary>
    /// Count of bullet holes made this round, stopped at NUM_OF_MAX_TARGET; only the INIT step
    /// resets it.
    /// </summary>
    private int shotCnt;                    /* ショット数 */

    /// <summary>
    /// Holds one of the GV_STEP_ constants. Update acts on it once per frame, and TimerEnd,
    /// HitTarget and other public methods also write it, so the last write in a frame decides which
    /// step runs next.
    /// </summary>
    public int gv_step;                     /* 全体のステップを管理 */

    /* コンボ関係 */
    private int comboCnt;
    /// <summary>
    /// Combo value at which the combo area switches from a tinted alpha to its animation; larger
    /// combos are shown as this value.
    /// </summary>
    public const int NUM_OF_MAX_COMBO_COUNT = 8;
    private GameObject comboText;

    /* TIME関係 */
    private int selEnemy = 999;

    /* feverchain関係 */
    private int feverChainCnt;
    private GameObject feverChainText;

    /* 点数表示関係 */
    public const int SCORE = 0;
    public const int HISCORE = 1;
    public const int TOTALSCORE = 2;
    public const int NUM_OF_SCORE = 3;
    /// <summary>
    /// Cap for one round's score in SetScore; NUM_OF_TOTAL_SCORE_MAX caps the saved total in
    /// SetResultScore.
    /// </summary>
    public const int NUM_OF_SCORE_MAX = 9999;
    public const int NUM_OF_TOTAL_SCORE_MAX = 999999;
    private int score;
    private GameObject[] scoreText = new GameObject[NUM_OF_SCORE];
    private int playerLevel;
    public const int NYANGO_SHOUT_FEVER_CNT = 3;

    /* ゲーム変数 */
    public float randAppearTime = -1;    /* ボス出現時間 */
    /// <summary>
    /// Reset to 0 at READY and set from enemyShotTimer's interval in JudgeBattle, but only when the
    /// shot was not a miss.
    /// </summary>
    private float recordShotTime;        /* 目玉が消えるまでの時間 */
    public bool isAppearBossTarget;     /* ボスターゲットの出現判定 */
    /// <summary>
    /// Set by LotteryFeint and cleared only in the INIT step before a new draw.
    /// </summary>
    public bool isAppearFeint;          /* 選択目玉の出現判定 */
    public bool isHitTarget;            /* 目玉に命中した弾丸がある */
    public bool isMissTouch;            /* はずんたチェック */
    /// <summary>
    /// When true, the next PLAY frame counts a combo for normal-to-feint appear types, asks the
    /// target controller for the next target and clears the flag.
    /// </summary>
    public bool isNextWave;             /* 次の波に進むチェック */
    /// <summary>
    /// Picks the longer settle zoom, the win animation and the camera effect. It is set by the
    /// big-bear target tap, JudgeBattle or SetIsWinBossBattle, and cleared in Start and INIT.
    /// </summary>
    private bool isWin;                 /* リザルト表示したらWin表示 */
    /// <summary>
    /// Score threshold for CheckBossAppear; after each won boss battle it steps through the
    /// BOSS_APPEAR_COUNT values.
    /// </summary>
    private int nextBossCnt = 10;       /*　次のボスカウント数 */

    /// <summary>
    /// Seconds added to the countdown's start time for player levels 1 to 5, chosen in
    /// GetStartAddTime; level 0 adds nothing.
    /// </summary>
    public const int ADD_TIME_LV_1 = 10;
    public const int ADD_TIME_LV_2 = 15;
    public const int ADD_TIME_LV_3 = 20;
    public const int ADD_TIME_LV_4 = 25;
    public const int ADD_TIME_LV_5 = 30;

    /// <summary>
    /// Successive values of nextBossCnt: 10, 30, 100, 200 and 10000. The last is above
    /// NUM_OF_SCORE_MAX (9999), so after the fourth win CheckBossAppear can no longer return true.
    /// </summary>
    public const int BOSS_APPEAR_COUNT_1 = 10;
    public const int BOSS_APPEAR_COUNT_2 = 30;
    public const int BOSS_APPEAR_COUNT_3 = 100;
    public const int BOSS_APPEAR_COUNT_4 = 200;
    public const int BOSS_APPEAR_COUNT_5 = 10000;

    /* タイマー */
    public GameObject countDownTimer;
    /// <summary>
    /// Drives the timed waits between steps: the step before a wait calls Set with a duration, and
    /// the waiting step polls IsEnd each frame.
    /// </summary>
    public TimeTrigger stepTimer;
    /// <summary>
    /// Polled by IsAppearBossTarget.
    /// </summary>
    public TimeTrigger instanceTimer;
    /// <summary>
    /// JudgeBattle reads its recorded interval on a hit.
    /// </summary>
    public TimeTrigger enemyShotTimer;
    public GameObject twitterBearObj;   /* ツイートベアー */

    /* ポーズ用 */
    public GameObject pauseBtnObj;      /* ポーズボタン */
    /// <summary>
    /// Created in PAUSE_INIT; PAUSE_FIRST waits until its animation stops before adding the
    /// buttons.
    /// </summary>
    private GameObject pauseBoardObj;   /* ポーズボード */
    
    /* バレルベア */
    private GameObject barrelBearSObj;
    private GameObject barrelBearGObj;
    private GameObject barrelBearTObj;
    
    /* ヘルプ画面 */
    private GameObject helpPopupObj;    /* ヘルプ */
    private GameObject helpPopup2Obj;   /* ヘルプ */
    
    /* クレジット画面 */
    private GameObject creditPopupObj;  /* クレジット */

    /* ニャンゴプレイヤーレベル */
    public const int PLAYER_LV_0 = 0;
    public const int PLAYER_LV_1 = 1;
    public const int PLAYER_LV_2 = 2;
    public const int PLAYER_LV_3 = 3;
    public const int PLAYER_LV_4 = 4;
    /// <summary>
    /// PLAYER_LV_5 also sizes the star array in SetResultScore, which is enough because
    /// CalcPlayerLevel never returns more than 5.
    /// </summary>
    public const int PLAYER_LV_5 = 5;
    
    /* トータルスコアでレベルアップ時の変動値 */
    public const int KILL_VAL_LV_0_TO_1 = 100;
    /// <summary>
    /// Total-score thresholds checked from the highest down in CalcPlayerLevel: 100, 300, 1000,
    /// 5000 and 10000 reach levels 1 to 5.
    /// </summary>
    public const int KILL_VAL_LV_1_TO_2 = 300;
    public const int KILL_VAL_LV_2_TO_3 = 1000;
    public const int KILL_VAL_LV_3_TO_4 = 5000;
    public const int KILL_VAL_LV_4_TO_5 = 10000;
    
    /* ゲームのステップ/フロー */
    public const int GV_STEP_INIT = 0;                 /* 初期化 */
    public const int GV_STEP_NYANGO_COME_IN = 1;       /* ニャンゴが歩いてくるアニメーション再生 */
    public const int GV_STEP_READY_WAIT = 2;           /* 'READY"を表示する前のウエイト */
    public const int GV_STEP_READY = 3;                /* 'READY"を表示 */
    public const int GV_STEP_PLAY_FIRST = 4;           /* 開始のセリフ1秒後にはじめのターゲット表示 */
    public const int GV_STEP_PLAY = 5;                 /* プレイ中 */
    public const int GV_STEP_BOSS_BATTLE = 6;          /* バレルベアが出現した時の処理 */
    public const int GV_STEP_BOSS_BATTLE_END = 7;      /* バレルベアバトル終了(分岐) */
    /// <summary>
    /// The settle route (8 to 10) follows TimerEnd or HitTarget. Time running out in PLAY takes 11
    /// and 12 instead, and both routes end at RESULT_WAIT and RESULT.
    /// </summary>
    public const int GV_STEP_SETTLE = 8;               /* 時間切れ(Win or Lose)演出処理 */
    public const int GV_STEP_SETTLE_ZOOM_IN = 9;       /* 時間切れ 演出 */
    public const int GV_STEP_SETTLE_EFFECT = 10;       /* 時間切れ 演出処理 */
    public const int GV_STEP_TIME_UP_WIN_ANIME = 11;   /* 時間切れまでの制限時間減少演出 */
    public const int GV_STEP_TIME_UP = 12;             /* 時間切れ */
    public const int GV_STEP_RESULT_WAIT = 13;         /* リザルトウエイト */
    public const int GV_STEP_RESULT = 14;              /* リザルト処理 */
    /// <summary>
    /// The pause steps run INIT, FIRST, then PAUSE. HELP and CREDIT branch from PAUSE and come back
    /// to it, and only the back button in PAUSE returns to GV_STEP_PLAY.
    /// </summary>
    public const int GV_STEP_PAUSE_INIT = 15;          /* ポーズ処理初期化 */
    public const int GV_STEP_PAUSE_FIRST = 16;         /* ポーズ処理 */
    public const int GV_STEP_PAUSE = 17;               /* ポーズ処理 */
    public const int GV_STEP_PAUSE_HELP = 18;          /* ポーズ処理 */
    public const int GV_STEP_PAUSE_CREDIT = 19;        /* ポーズ処理 */
    public const int GV_STEP_BACK_TITLE = 20;          /* タイトルへ戻る */
    
    /* 各ステップに入る前のウエイトタイム */
    public const float TIME_GV_STEP_READY_WAIT = 1.0f;
    public const float TIME_GV_STEP_PLAY_FIRST = 2.0f;
    public const float TIME_GV_STEP_SETTLE = 1.0f;
    public const float TIME_GV_STEP_SETTLE_ZOOM_IN = 0.1f;
    /// <summary>
    /// SETTLE_EFFECT and TIMEUP_WAIT are both 3.5 seconds, so the settle and time-up routes hold
    /// the scene equally long before the result board appears.
    /// </summary>
    public const float TIME_GV_STEP_SETTLE_EFFECT = 3.5f;
    public const float TIME_GV_STEP_TIMEUP_WIN_ANIME_WAIT = 0.5f;
    public const float TIME_GV_STEP_TIMEUP_WAIT = 3.5f;
    public const float TIME_GV_STEP_SETTLE_RESULT_WAIT = 2.0f;

    /// <summary>
    /// Used in Start, on the help button and on a level-up to send analytics, so it must be set
    /// before Start runs.
    /// </summary>
    public CGoogleAnalytics ga;

    // Use this for initialization
    void Start()
    {
        // Starts an analytics session and records the game screen view before any game object is
        // built.
        ga.analytics.TrackSession(true);
        ga.analytics.TrackAppview("GunFightView");

        // The banner stays hidden during play; AdBannerDisp shows it again at pause and at the
        // result.
        AdMobManager.instance.hide();

        nyangoObj = (GameObject)Instantiate(nyangoPrefab);
        // Reads the saved enemy selection, where a stored 999 means a random pick of 0, 1 or 2.
        // The value indexes MainMenuView.m_game_mode here and again in INIT.
        selEnemy = PlayerPrefs.GetInt("selEnemy");
        if (selEnemy == 999)
        {
            selEnemy = UnityEngine.Random.Range(0, 3);
        }
        // Built before the background check and the timers; every later step reaches the targets
        // through this single instance.
        tmControl = (GameObject)Instantiate(targetControlPrefab);
        // A mode value of 2 in column 0 swaps the background sprite and sets the y and z scale to
        // 1, keeping the current x scale.
        if (MainMenuView.m_game_mode[selEnemy,0] == 2)
        {
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Background/saloon_bg");
            transform.localScale = new Vector3(transform.localScale.x, 1f, 1f);
        }

        /* 各種タイマー */
        countDownTimer = (GameObject)Instantiate(countDownTimerPrefab);
        // The start time comes from the saved player level, for example level 3 adds 20 seconds.
        // The limit text is drawn at once, so it shows before the timer starts.
        countDownTimer.GetComponent<CountDownTimer>().SetStartTime(GetStartAddTime());
        countDownTimer.GetComponent<CountDownTimer>().ConvertTimeSpanToString(countDownTimer.GetComponent<CountDownTimer>().GetTimeLimit());
        // Three separate TimeTrigger objects, each tracking its own wait.
        stepTimer = new TimeTrigger();
        instanceTimer = new TimeTrigger();
        enemyShotTimer = new TimeTrigger();

        // A mode value of 1 in column 1 enables the feint lottery for this round.
        if (MainMenuView.m_game_mode[selEnemy, 1] ==1)
        {
            LotteryFeint();
        }
        
        // Start goes straight to the walk-in. GV_STEP_INIT is only for resetting a round that has
        // already been played.
        gv_step = GV_STEP_NYANGO_COME_IN;
        nyangoObj.GetComponent<NyangoObj>().WalkAnimationControl(true);
        
        isNextWave = false;
        nextBossCnt = BOSS_APPEAR_COUNT_1;

        isAppearBossTarget = false;
        isWin = false;
        
        /* ボス出現時間を設定(3秒後から７秒の幅でランダム) */
        randAppearTime = RandAppearTime();

        // The on-screen score is moved to the PopupWin sorting layer so it draws together with the
        // popup sprites.
        GameObject sCore = GameObject.Find("Score");
        sCore.renderer.sortingLayerName = "PopupWin";
        sCore.renderer.sortingOrder = 0;

        score = 0;
        
        comboCnt = 0;
        if (comboText != null)
        {
            Destroy(comboText);
        }

        feverChainCnt = 0;
        if (feverChainText != null)
        {
            Destroy(feverChainText);
        }

        /* ポーズボタン表示 */
        pauseBtnObj = (GameObject)Instantiate(pauseBtnPrefab);
        pauseBtnObj.GetComponent<PauseBtn>().SetBtnEnable(false);

        SoundManager.Instance.StopBGM();
        SoundManager.Instance.PlayBGM((int)SoundManager.BGMID.B000);
    }
    
    private void Init()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Looked up on every frame, although only the READY step uses it.
        Stopwatch sWatch = stopwatchPrefab.GetComponent<Stopwatch>();
        switch (gv_step)
        {
            // Tears down everything a finished round left behind, rebuilds the starting state and
            // falls into the walk-in. It mirrors Start but keeps tmControl, countDownTimer and the
            // pause button. Leftover UI is found by clone name, so an object whose prefab has
            // another name is not removed here.
            case GV_STEP_INIT:
                {pauseBtnObj.GetComponent<PauseBtn>().SetBtnEnable(false);

                    for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
                    {
                        if (enemyObj[i] != null)
                        {
                            Destroy(enemyObj[i]);
                        }
                    }
                    
                    if (bigBearObj != null)
                    {
                        Destroy(bigBearObj);
                    }

                    if (nyangoObj != null)
                    {
                        nyangoObj.GetComponent<NyangoObj>().DeleteExplosionParts();
                        Destroy(nyangoObj);
                    }
                    // Nyango is rebuilt rather than reset, so its position and animation start
                    // again from the prefab.
                    nyangoObj = (GameObject)Instantiate(nyangoPrefab);

                    GameObject grayMask = GameObject.Find("GrayMask(Clone)");
                    if (grayMask != null)
                    {
                        Destroy(grayMask);
                    }

                    GameObject resultBoard = GameObject.Find("ResultBoard(Clone)");
                    if (resultBoard != null)
                    {
                        Destroy(resultBoard);
                    }

                    GameObject retryBtn = GameObject.Find("RetryBtn(Clone)");
                    if (retryBtn != null)
                    {
                        Destroy(retryBtn);
                    }

                    GameObject titleBtn = GameObject.Find("BackTitleBtn(Clone)");
                    if (titleBtn != null)
                    {
                        Destroy(titleBtn);
                    }

                    GameObject resultRankingBtn = GameObject.Find("ResultRankingBtn(Clone)");
                    if (resultRankingBtn != null)
                    {
                        Destroy(resultRankingBtn);
                    }

                    if (twitterBearObj != null)
                    {
                        Destroy(twitterBearObj);
                    }

                    GameObject timePref = GameObject.Find("Time(Clone)");
                    if (timePref != null)
                    {
                        Destroy(timePref);
                    }

                    GameObject judgeTxt = GameObject.Find("JudgeText(Clone)");
                    if (judgeTxt != null)
                    {
                        Destroy(judgeTxt);
                    }

                    GameObject resultTxt = GameObject.Find("ResultText(Clone)");
                    if (resultTxt != null)
                    {
                        Destroy(resultTxt);
                    }

                    GameObject feverTxt = GameObject.Find("FeverImageText(Clone)");
                    if (feverTxt != null)
                    {
                        Destroy(feverTxt);
                    }

                    shotCnt = 0;
                    comboCnt = 0;
                    if (comboText != null)
                    {
                        Destroy(comboText);
                    }

                    feverChainCnt = 0;
                    if (feverChainText != null)
                    {
                        Destroy(feverChainText);
                    }

                    score = 0;
                    // Writes 0 to the text directly, because SetScore adds to the score rather
                    // than setting it.
                    GameObject sCore = GameObject.Find("Score");
                    sCore.GetComponent<TextMesh>().text = score.ToString();

                    for (int i = 0; i < NUM_OF_SCORE; i++)
                    {
                        if (scoreText[i] != null)
                        {
                            Destroy(scoreText[i]);
                        }
                    }
                    
                    for (int i = 0; i < NUM_OF_MAX_TARGET; i++)
					{
						if( bhObj[i] != null )
						{
							Destroy( bhObj[i] );
						}
					}

                    for (int i = 0; i < NUM_OF_MAX_TARGET; i++)
					{
						if (mbpObj[i] != null)
						{
							Destroy(mbpObj[i]);
						}
					}

                    // Targets are reset through the existing controller. The countdown start time
                    // is not set here, because SetResultScore already stored the next round's
                    // value.
                    tmControl.GetComponent<TargetMarkControl>().InitGame();

                    // The feint flag is cleared before the draw, so a round only has a feint if
                    // this draw passes.
                    isAppearFeint = false;
                    if (MainMenuView.m_game_mode[selEnemy, 1] ==1)
                    {
                        LotteryFeint();
                    }

                    // A leftover boss battle is torn down in the same order as after a won battle:
                    // the boss, then its target, then the object.
                    if (bossBtl != null)
                    {
                        bossBtl.GetComponent<BossBattle>().DestroyBoss();
                        bossBtl.GetComponent<BossBattle>().InitBossTarget();
                        Destroy(bossBtl);
                    }

                    isNextWave = false;
                    nextBossCnt = BOSS_APPEAR_COUNT_1;

                    isAppearBossTarget = false;
                    isWin = false;

                    if (shoutTextObj != null)
                    {
                        Destroy(shoutTextObj);
                    }

                    // Redraws the full time limit, which SetResultScore may have raised after a
                    // level-up.
                    countDownTimer.GetComponent<CountDownTimer>().ConvertTimeSpanToString(countDownTimer.GetComponent<CountDownTimer>().GetTimeLimit());
                    
                    gv_step = GV_STEP_NYANGO_COME_IN;
                    nyangoObj.GetComponent<NyangoObj>().WalkAnimationControl(true);

                    SoundManager.Instance.StopBGM();
                    SoundManager.Instance.PlayBGM((int)SoundManager.BGMID.B000);
                } break;

            case GV_STEP_NYANGO_COME_IN:
                {/* ニャンゴを所定の位置まで歩かせる */
                    Vector3 stopPos = new Vector3(-1.5f, 1f, 0);

                    // Adds 0.015 units per sixtieth of a second scaled by deltaTime, which is 0.9
                    // units per second whatever the frame rate.
                    nyangoObj.transform.position = new Vector3((nyangoObj.transform.position.x + 0.005f*3f * (Time.deltaTime*60f)), nyangoObj.transform.position.y, nyangoObj.transform.position.z);
                    
                    // The position is snapped to stopPos because the last move usually overshoots
                    // it. Then the 1-second READY wait starts and the walk animation gives way to
                    // the head animation.
                    if (nyangoObj.transform.position.x >= stopPos.x)
                    {
                        stepTimer.Set(TIME_GV_STEP_READY_WAIT);
                        gv_step = GV_STEP_READY_WAIT;                      
                        nyangoObj.transform.position = stopPos;
                        nyangoObj.GetComponent<NyangoObj>().WalkAnimationControl(false);
                        nyangoObj.GetComponent<NyangoObj>().HeadAnimationControl(true);
                    }
                } break;
                
            case GV_STEP_READY_WAIT:
                {/* "READY"を表示する前のウエイト */
                    if (stepTimer.IsEnd())
                    {
                        // One shout object is reused for the READY, FIRE, finish and wasted
                        // messages; any old one is replaced here.
                        if(shoutTextObj!=null)
                        {
                            Destroy(shoutTextObj);
                        }
                        shoutTextObj = (GameObject)Instantiate(shoutTextPrefab);
                        SoundManager.Instance.PlaySE((int)SoundManager.SEID.SE0000);
                        
                        gv_step = GV_STEP_READY;
                    }
                } break;
                
            case GV_STEP_READY:
                {/* "READY"を表示 */
                    // READY lasts for a single frame: it clears the recorded time, pauses the
                    // stopwatch, sets the sprite and starts the 2-second wait.
                    recordShotTime = 0;
                    sWatch.ChangeState(Stopwatch.StopwatchState.PAUSE);
                    shoutTextObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/TextImage/text_ready_v2");
                    gv_step = GV_STEP_PLAY_FIRST;
                    stepTimer.Set(TIME_GV_STEP_PLAY_FIRST);
                } break;

            case GV_STEP_PLAY_FIRST:
                {/* "READY"を表示したのち、セリフが消えた後「FIRE」を表示した後、ターゲットを２つ出す */
                    // After 2 seconds play begins: pause is enabled, the countdown and the target
                    // controller start, and the same shout object switches to FIRE. SetScore hides
                    // it when the score first reaches 1.
                    if (stepTimer.IsEnd())
                    {
                        gv_step = GV_STEP_PLAY;
                        pauseBtnObj.GetComponent<PauseBtn>().SetBtnEnable(true);
                        SoundManager.Instance.PlaySE((int)SoundManager.SEID.SE0009);
                        countDownTimer.GetComponent<CountDownTimer>().TimerStart();
                        tmControl.GetComponent<TargetMarkControl>().StartGame();
                        shoutTextObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/TextImage/text_fire_v2");
                    }
                } break;

            case GV_STEP_PLAY:
                {/* プレイ中 */
                    /* 制限時間チェック */
                    if (countDownTimer.GetComponent<CountDownTimer>().CheckTimerEnd())
                    {
                        // Time has run out. TimerEnd sets SETTLE and clears isMissTouch, so the
                        // step and the timer written after it override that step and send the
                        // round down the time-up route. The break skips wave and touch handling
                        // for this frame.
                        isMissTouch = true;
                        TimerEnd();
                        tmControl.GetComponent<TargetMarkControl>().FinishGame();
                        ResetComboDispAreaColor();
                        gv_step = GV_STEP_TIME_UP_WIN_ANIME;
                        stepTimer.Set(TIME_GV_STEP_TIMEUP_WIN_ANIME_WAIT);
                        SoundManager.Instance.PlaySE((int)SoundManager.SEID.SE0010);
                        break;
                    }
                    
                    /* ターゲット処理 */
                    if (isNextWave)
                    {
                        // Only appear types from NORMAL to FEINT add to the combo; other waves
                        // advance without counting. For example, three such waves in a row give
                        // comboCnt 3, a 0.18 alpha tint and a 3COMBO text.
                        int appearType = tmControl.GetComponent<TargetMarkControl>().GetAppearType();
                        if (appearType >= TargetMarkControl.APPEAR_TYPE_NORMAL && appearType <= TargetMarkControl.APPEAR_TYPE_FEINT)
                        {
                            comboCnt = comboCnt + 1;
                            ChangeComboDispAreaColor(comboCnt);
                        }
                        tmControl.GetComponent<TargetMarkControl>().SetNextTarget();
                        isNextWave = false;
                    }
                    
                    /* タッチ処理 */
                    int touchCnt = Input.touchCount;
                    // At most two touches are handled per frame, and only on the frame a finger
                    // goes down, so a finger held on the screen fires once.
                    if (touchCnt > 2)
                    {
                        touchCnt = 2;
                    }
                    for (int i = 0; i < touchCnt; i++)
                    {
                        Touch t = Input.GetTouch(i);
                        if (t.phase == TouchPhase.Began)
                        {
                            TargetTouchAction(t.position);
                        }
                    }
                } break;
                
            case GV_STEP_BOSS_BATTLE:
                {/* バレルベアが出現した時の処理 */
                    // The boss battle is treated as finished when its step reaches BB_STEP_RESULT.
                    if (bossBtl.GetComponent<BossBattle>().bb_step == BossBattle.BB_STEP_RESULT)
                    {
                        gv_step = GV_STEP_BOSS_BATTLE_END;
                    }
                } break;

            case GV_STEP_BOSS_BATTLE_END:
                {/* バレルベアバトル終了(分岐) */
                    // On a win the boss is removed, 10 seconds are added, the countdown resumes
                    // and the boss threshold steps up (10 to 30, 30 to 100 and so on). On a loss
                    // TimerEnd moves to SETTLE and picks the finish or wasted sprite from Nyango's
                    // status.
                    if (bossBtl.GetComponent<BossBattle>().IsWinBossBattle())
                    {
                        /* ボスにやられてない場合 */
                        if (bossBtl != null)
                        {
                            bossBtl.GetComponent<BossBattle>().DestroyBoss();
                            bossBtl.GetComponent<BossBattle>().InitBossTarget();
                            Destroy(bossBtl);
                        }

                        /* 10秒加算 */
                        countDownTimer.GetComponent<CountDownTimer>().AddTime(10);
                        countDownTimer.GetComponent<CountDownTimer>().TimerRestart();

                        SoundManager.Instance.PlaySE((int)SoundManager.SEID.SE0004);

                        // From 10000 no case matches, so the threshold stays there.
                        switch (nextBossCnt)
                        {
                            case BOSS_APPEAR_COUNT_1:
                                nextBossCnt = BOSS_APPEAR_COUNT_2;
                                break;
                            case BOSS_APPEAR_COUNT_2:
                                nextBossCnt = BOSS_APPEAR_COUNT_3;
                                break;
                            case BOSS_APPEAR_COUNT_3:
                                nextBossCnt = BOSS_APPEAR_COUNT_4;
                                break;
                            case BOSS_APPEAR_COUNT_4:
                                nextBossCnt = BOSS_APPEAR_COUNT_5;
                                break;
                        }

                        gv_step = GV_STEP_PLAY;
                        SoundManager.Instance.StopBGM();
                        SoundManager.Instance.PlayBGM((int)SoundManager.BGMID.B000);
                    }
                    else
                    {
                        /* ボスにやられていた場合 */
                        TimerEnd();
                        tmControl.GetComponent<TargetMarkControl>().FinishGame();
                    }
                } break;

            case GV_STEP_SETTLE:
                {/* 時間切れ(Win or Lose)演出処理 */
                    // isWin adds one second to the zoom wait, 1.1 seconds instead of 0.1, before
                    // the next step.
                    if (stepTimer.IsEnd())
                    {
                        SoundManager.Instance.PlaySE((int)SoundManager.SEID.SE0010);

                        /* ボスポインターを倒してたら演出大きく */
                        if (isWin)
                        {
                            stepTimer.Set(TIME_GV_STEP_SETTLE_ZOOM_IN + 1f);
                        }
                        else
                        {
                            stepTimer.Set(TIME_GV_STEP_SETTLE_ZOOM_IN);
                        }
                        gv_step = GV_STEP_SETTLE_ZOOM_IN;
                    }
                } break;
            case GV_STEP_SETTLE_ZOOM_IN:
                {
                    // The win animation plays only if isWin is set by the time this wait ends.
                    if (stepTimer.IsEnd())
                    {
                        if (isWin)
                        {
                            nyangoObj.GetComponent<NyangoObj>().DoWinAnimation();
                        }
                        stepTimer.Set(TIME_GV_STEP_SETTLE_EFFECT);
                        gv_step = GV_STEP_SETTLE_EFFECT;
                    }
                } break;
            case GV_STEP_SETTLE_EFFECT:
                {/* 時間切れ 演出処理 */
                    if (stepTimer.IsEnd())
                    {
                        // Same result-board entry as the time-up step: finish colour on the timer,
                        // then the gray mask and the board, then 2 seconds before the buttons and
                        // scores.
                        countDownTimer.GetComponent<CountDownTimer>().SetColorGameFinish();
                        Instantiate(grayMaskPrefab);
                        Instantiate(resultBoardPrefab);
                        stepTimer.Set(TIME_GV_STEP_SETTLE_RESULT_WAIT);
                        gv_step = GV_STEP_RESULT_WAIT;

                        SoundManager.Instance.StopBGM();
                        SoundManager.Instance.PlayBGM((int)SoundManager.BGMID.B004);
                    }
                } break;

            case GV_STEP_TIME_UP_WIN_ANIME:
                {/* 時間切れまでの制限時間減少演出 */
                    // On time-up Nyango plays the win animation without checking isWin.
                    if (stepTimer.IsEnd())
                    {
                        nyangoObj.GetComponent<NyangoObj>().DoWinAnimation();
                        stepTimer.Set(TIME_GV_STEP_TIMEUP_WAIT);
                        gv_step = GV_STEP_TIME_UP;
                    }
                } break;
            case GV_STEP_TIME_UP:
                {/* 時間切れ */
                    if (stepTimer.IsEnd())
                    {
                        countDownTimer.GetComponent<CountDownTimer>().SetColorGameFinish();
                        Instantiate(grayMaskPrefab);
                        Instantiate(resultBoardPrefab);
                        stepTimer.Set(TIME_GV_STEP_SETTLE_RESULT_WAIT);
                        gv_step = GV_STEP_RESULT_WAIT;
                        SoundManager.Instance.StopBGM();
                        SoundManager.Instance.PlayBGM((int)SoundManager.BGMID.B004);
                    }
                } break;

            case GV_STEP_RESULT_WAIT:
                {/* リザルトウエイト */
                    // Buttons, the tweet bear and the score texts come only after the 2-second
                    // wait. SetResultScore finds the board by name and parents the stars to it, so
                    // it depends on the board created in the step before.
                    if (stepTimer.IsEnd())
                    {
                        Instantiate(retryBtnPrefab);
                        Instantiate(backMenuBtnPrefab);
                        // The ranking button is created only when Lobi is ready, the same check
                        // GetRankingList makes.
                        if (LobiCoreBridge.IsReady())
                        {
                            Instantiate(resultRankingBtnPrefab);
                        }
                        gv_step = GV_STEP_RESULT;

                        twitterBearObj = (GameObject)Instantiate(twitterBearPrefab);
                        // The Move clips on children 1 and 2 play at speed 5.
                        twitterBearObj.transform.GetChild(1).gameObject.GetComponent<Animation>()["EnemyLeftFoot@Move"].speed = 5f;
                        twitterBearObj.transform.GetChild(2).gameObject.GetComponent<Animation>()["EnemyRightFoot@Move"].speed = 5f;

                        /* ツイート文用のスコアをセット */
                        twitterBearObj.GetComponent<TwitterBearObj>().SetTweetScore(score);
                        // Saves the high score, total and level and sets the next round's start
                        // time. It runs once per round because this step is left in the same
                        // frame.
                        SetResultScore();

                        /* バナー表示 */
                        AdBannerDisp(true);
                    }

                } break;
            case GV_STEP_RESULT:
                {/* リザルト処理 */
                    /* ツイートベアーを表示 */
                    if (twitterBearObj == null)
                    {
                        // Recreated with the same setup if the tweet bear has been destroyed while
                        // the result is showing.
                        twitterBearObj = (GameObject)Instantiate(twitterBearPrefab);
                        twitterBearObj.transform.GetChild(1).gameObject.GetComponent<Animation>()["EnemyLeftFoot@Move"].speed = 5f;
                        twitterBearObj.transform.GetChild(2).gameObject.GetComponent<Animation>()["EnemyRightFoot@Move"].speed = 5f;
                    }



                    // The result and pause steps read mouse button 0 rather than the touch list;
                    // Unity by default also reports a first touch as this button.
                    if(Input.GetMouseButtonDown(0))
                    {
                        Vector3 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        Collider2D fingerRange = Physics2D.OverlapPoint(touch);

                        if (fingerRange)
                        {
                            GameObject tutchObj = fingerRange.transform.gameObject;
                            // The popup's collider is disabled at once, so a second tap during the
                            // 0.5-second move-out cannot close it again. The result buttons it
                            // disabled are turned back on.
                            if (tutchObj.name.Equals("LevelUpPopup(Clone)"))
                            {
                                tutchObj.GetComponent<Animation>().Play("Popup@MoveOut");
                                tutchObj.collider2D.enabled = false;
                                Destroy(tutchObj,0.5f);
                                LevelUpPopupClose();
                            }
                            // This check runs even after the popup branch; the ranking only opens
                            // when Lobi is ready.
                            if (tutchObj.name.Equals("ResultRankingBtn(Clone)"))
                            {
                                GetRankingList();
                            }
                        }
                    }

                } break;

            case GV_STEP_PAUSE_INIT:
                {/* ポーズ処理初期化 */
                    // Runs for a single frame. It stops the target controller's timer and the
                    // countdown, freezes targets, enemies, dynamite and time-recovery objects,
                    // then adds the board and the mask.
                    tmControl.GetComponent<TargetMarkControl>().isWorkTimer = false;
                    countDownTimer.GetComponent<CountDownTimer>().TimerStop();
                    PauseTouchObj();

                    pauseBoardObj = (GameObject)Instantiate(pauseBoardPrefab);
                    Instantiate(grayMaskPrefab);
                    gv_step = GV_STEP_PAUSE_FIRST;

                } break;
                
            case GV_STEP_PAUSE_FIRST:
                {/* ポーズ処理 */
                    // Buttons appear only after the board's opening animation has finished, and
                    // the banner is shown along with them.
                    if (!pauseBoardObj.GetComponent<Animation>().isPlaying)
                    {
                        Instantiate(pauseBackBtnPrefab);
                        Instantiate(soundBGMBtnPrefab);
                        Instantiate(soundSEBtnPrefab);
                        Instantiate(helpBtnPrefab);
                        Instantiate(creditBtnPrefab);
                        Instantiate(pauseBackTitleBtnPrefab);
                        Instantiate(rankingBtnPrefab);
                        Instantiate(profileBtnPrefab);
                        gv_step = GV_STEP_PAUSE;
                        AdBannerDisp(true);
                    }

                } break;

            case GV_STEP_PAUSE:
                {/* ポーズ処理 */
                    // Each frame tests at most one tap, against one 2D collider at the pointer.
                    if (Input.GetMouseButtonDown(0))
                    {
                        Vector3 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        Collider2D fingerRange = Physics2D.OverlapPoint(touch);

                        if (fingerRange)
                        {
                            GameObject tutchObj = fingerRange.transform.gameObject;
                            if (tutchObj.name.Equals("OptionBackButton(Clone)"))
                            {
                                // Resume: the pause UI is removed and frozen objects restart. The
                                // countdown stays stopped during fever, because the fever tap
                                // stopped it; the target timer resumes either way.
                                BackGamePlay();
                                tmControl.GetComponent<TargetMarkControl>().isWorkTimer = true;
                                if (!tmControl.GetComponent<TargetMarkControl>().isFever)
                                {
                                    countDownTimer.GetComponent<CountDownTimer>().TimerRestart();
                                }
                                pauseBtnObj.GetComponent<PauseBtn>().SetBtnEnable(true);
                                gv_step = GV_STEP_PLAY;
                                AdBannerDisp(false);
                            }
                            if (tutchObj.name.Equals("HelpButton(Clone)"))
                            {
                                // Unity treats a destroyed popup as null, so a new one can open
                                // after the old one is dismissed; a tap while it still exists does
                                // nothing.
                                if (helpPopupObj == null)
                                {
                                    helpPopupObj = (GameObject)Instantiate(helpPopupPrefab);
                                    // Text children are moved to PopupWin order 13 so they draw
                                    // above the board, and children with known names get their
                                    // English help lines.
                                    for (int i = 0; i < helpPopupObj.transform.childCount; i++)
                                    {
                                        Transform child = helpPopupObj.transform.GetChild(i);
                                        if (child.GetComponent<TextMesh>() != null)
                                        {
                                            child.renderer.sortingLayerName = "PopupWin";
                                            child.renderer.sortingOrder = 13;
                                            if (child.name.Equals("DispText_nor"))
                                            {
                                                child.GetComponent<TextMesh>().text = "Tap to destroy.";
                                            }
                                            if (child.name.Equals("DispText_hard"))
                                            {
                                                child.GetComponent<TextMesh>().text = "Tap several times to \n destroy.";
                                            }
                                            if (child.name.Equals("DispText_order"))
                                            {
                                                child.GetComponent<TextMesh>().text = "Tap same colored \n targets in the order \n left to right to \n destroy.";
                                            }
                                            if (child.name.Equals("DispText_fever"))
                                            {
                                                child.GetComponent<TextMesh>().text = "Tap to rush into bonus time.";
                                            }
                                            if (child.name.Equals("DispText_fake"))
                                            {
                                                child.GetComponent<TextMesh>().text = "Game will be over if it is \n tapped.";
                                            }
                                        }
                                    }

                                    // The pause buttons lose their colliders, so taps reach only
                                    // the popup until it is closed in PAUSE_HELP.
                                    SetPauseBtnEnable(false);
                                    ga.analytics.TrackEvent("uiAction", "buttonPress", "help", 1);
                                    gv_step = GV_STEP_PAUSE_HELP;
                                }
                            }
                            if (tutchObj.name.Equals("CreditButton(Clone)"))
                            {
                                if (creditPopupObj == null)
                                {
                                    // Same setup as the help popup; the credit text goes into the
                                    // child named DispText.
                                    creditPopupObj = (GameObject)Instantiate(creditPopupPrefab);
                                    for (int i = 0; i < creditPopupObj.transform.childCount; i++)
                                    {
                                        Transform child = creditPopupObj.transform.GetChild(i);
                                        if (child.GetComponent<TextMesh>() != null)
                                        {
                                            child.renderer.sortingLayerName = "PopupWin";
                                            child.renderer.sortingOrder = 13;
                                            if (child.name.Equals("DispText"))
                                            {
                                                child.GetComponent<TextMesh>().text = "[SOUND]\nDOVA-SYNDROME\n\n\n[STAFF]\nDIRECTION & PROGRAMING\n" +
                                                    "Kenji Yamada\nPLANNING & DESIGN\nAiko Sato\nMOTION DESIGN\nRyo Mori";
                                            }
                                        }
                                    }

                                    SetPauseBtnEnable(false);
                                    gv_step = GV_STEP_PAUSE_CREDIT;
                                }
                            }
                            if (tutchObj.name.Equals("ProfileButton(Clone)"))
                            {
                                // Profile and ranking open Lobi's own screens, while the game
                                // stays in GV_STEP_PAUSE underneath.
                                LobiCoreBridge.PresentProfile();
                            }
                            if (tutchObj.name.Equals("RankingButton(Clone)"))
                            {
                                LobiRankingBridge.PresentRanking();
                            }
                        }
                    }

                } break;

            case GV_STEP_PAUSE_HELP:
                {/* ポーズ処理 */
                    if (Input.GetMouseButtonDown(0))
                    {
                        Vector3 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        Collider2D fingerRange = Physics2D.OverlapPoint(touch);

                        if (fingerRange)
                        {
                            GameObject tutchObj = fingerRange.transform.gameObject;
                            // A tap on page one opens page two and slides page one out over 0.5
                            // seconds. A tap on page two closes it, re-enables the pause buttons
                            // and returns to PAUSE.
                            if (tutchObj.name.Equals("HelpPopup(Clone)"))
                            {
                                if (helpPopup2Obj == null)
                                {
                                    helpPopup2Obj = (GameObject)Instantiate(helpPopup2Prefab);
                                    for (int i = 0; i < helpPopup2Obj.transform.childCount; i++)
                                    {
                                        Transform child = helpPopup2Obj.transform.GetChild(i);
                                        if (child.GetComponent<TextMesh>() != null)
                                        {
                                            child.renderer.sortingLayerName = "PopupWin";
                                            child.renderer.sortingOrder = 13;
                                            if (child.name.Equals("DispText_dynamite"))
                                            {
                                                child.GetComponent<TextMesh>().text = "Tap to destroy. \n(Game will be over if it \n hits Nyango.)";
                                            }
                                            if (child.name.Equals("DispText_balloon"))
                                            {
                                                child.GetComponent<TextMesh>().text = "The time will be extended \n when the target icon is \n destroyed by tapping.";
                                            }
                                            if (child.name.Equals("DispText_bb"))
                                            {
                                                child.GetComponent<TextMesh>().text = "Game-set when the \n target icon is tapped.";
                                            }
                                        }
                                    }

                                    helpPopupObj.GetComponent<Animation>().Play("Popup@MoveOut");
                                    helpPopupObj.collider2D.enabled = false;
                                    Destroy(helpPopupObj,0.5f);
                                }
                            }
                            if (tutchObj.name.Equals("HelpPopup2(Clone)"))
                            {
                                SetPauseBtnEnable(true);

                                helpPopup2Obj.GetComponent<Animation>().Play("Popup@MoveOut");
                                helpPopup2Obj.collider2D.enabled = false;
                                Destroy(helpPopup2Obj, 0.5f);
                                gv_step = GV_STEP_PAUSE;
                            }
                        }
                    }

                } break;

            case GV_STEP_PAUSE_CREDIT:
                {/* ポーズ処理 */
                    if (Input.GetMouseButtonDown(0))
                    {
                        Vector3 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        Collider2D fingerRange = Physics2D.OverlapPoint(touch);

                        if (fingerRange)
                        {
                            GameObject tutchObj = fingerRange.transform.gameObject;
                            // Closing the credit popup works like closing the second help page.
                            if (tutchObj.name.Equals("CreditPopup(Clone)"))
                            {
                                SetPauseBtnEnable(true);
                                creditPopupObj.GetComponent<Animation>().Play("Popup@MoveOut");
                                creditPopupObj.collider2D.enabled = false;
                                Destroy(creditPopupObj, 0.5f);
                                gv_step = GV_STEP_PAUSE;
                            }
                        }
                    }

                } break;

            case GV_STEP_BACK_TITLE:
                {/* タイトルへ戻る */
                    // Starts a 1-second fade to the title scene, hides the banner and sets the
                    // interstitial flag. It then removes this component, so Update never runs this
                    // step a second time.
                    FadeManager.Instance.LoadLevel("TitleView", 1.0f);
                    SoundManager.Instance.StopBGM();

                    AdBannerDisp(false);

                    AdInterstitialDisp();

                    Destroy(this);
                } break;


        }
    }

    /* ターゲットをクリックした時の処理 */
    private void TargetTouchAction(Vector3 touch)
    {
        // Converts the screen position to a world point and takes the one 2D collider under it; a
        // tap on empty space does nothing.
        Vector3 pos = Camera.main.ScreenToWorldPoint(touch);
        Collider2D fingerRange = Physics2D.OverlapPoint(pos);

        if (fingerRange)
        {
            GameObject tutchObj = fingerRange.transform.gameObject;
            if (tutchObj.name.Equals("TargetMark(Clone)"))
            {
                /* ターゲット消灯チェック */
                int checkCnt = tmControl.GetComponent<TargetMarkControl>().CheckHitTarget(tutchObj);
                if (checkCnt == -2)
                {
                    /* FAKEターゲットを撃ったので強制ゲームオーバー */
                    SuddenDeath();
                    return;
                }
                
                if (checkCnt == -3)
                {
                    /* 必殺ターゲットを撃ったのでAllDead */
                    nyangoObj.GetComponent<NyangoObj>().ChangeShotAction();
                    EnemyAllClearAction();
                    countDownTimer.GetComponent<CountDownTimer>().TimerStop();
                    
                    comboCnt = 0;
                    ResetComboDispAreaColor();
                    Instantiate(feverTextPrefab);
                    return;
                }

                if (checkCnt == -4)
                {
                    /* がコンドルを撃ったのでENEMYをガード */
                    nyangoObj.GetComponent<NyangoObj>().ChangeShotAction();
                    EnemyGuardAction();
                    return;
                }

                // The chain count comes before the -1 test, so during fever it also counts a
                // target tap that breaks nothing.
                if (tmControl.GetComponent<TargetMarkControl>().isFever)
                {
                    /* FEVERタイム中ならば破壊数をチェックしする */
                    feverChainCnt = feverChainCnt + 1;

                    // FeverChain Text表示追加
                    if (comboText != null)
                    {
                        Destroy(comboText);
                    }
                    if( feverChainText != null )
					{
						Destroy( feverChainText );
					}
                    feverChainText = (GameObject)Instantiate(feverChainTextPrefab);
                    feverChainText.renderer.sortingLayerName = "GUI";
                    // Shows 1HIT for a chain of one and, for example, 5HITS for five. The text
                    // removes itself after 2 seconds, and any combo text is removed first so the
                    // two never overlap.
                    feverChainText.renderer.sortingOrder = feverChainCnt;
                    if (feverChainCnt > 1)
                    {
                        feverChainText.GetComponent<TextMesh>().text = feverChainCnt.ToString() + "HITS";
                    }
                    else
                    {
                        feverChainText.GetComponent<TextMesh>().text = feverChainCnt.ToString() + "HIT";
                    }
                    Destroy(feverChainText, 2f);
                }

                // Any value other than -1 plays Nyango's shot and breaks the first enemy linked to
                // that id.
                if (checkCnt != -1)
                {
                    /* 命中したらニャンゴのアニメーション再生 */
                    nyangoObj.GetComponent<NyangoObj>().ChangeShotAction();
                    
                    /* 全エネミーに当たり判定 */
                    EnemyBreakAction(checkCnt);
                    return;
                }


            }

            // Big bear target: the bear expands, the round ends through TimerEnd, every target is
            // cleared and 30 points are added. isWin is set after TimerEnd, which does not touch
            // it, so the SETTLE step gives the longer win effect.
            if (tutchObj.name.Equals("BBTargetMark(Clone)"))
            {
                nyangoObj.GetComponent<NyangoObj>().ChangeShotAction();
                BigBearBreakAction();
                tmControl.GetComponent<TargetMarkControl>().DispValuationTextTouchObj(tutchObj);
                TimerEnd();
                tmControl.GetComponent<TargetMarkControl>().FinishGame();
                tmControl.GetComponent<TargetMarkControl>().ClearAllTarget();

                /* マークに書かれた加点数 */
                tmControl.GetComponent<TargetMarkControl>().AddScore(30);
                countDownTimer.GetComponent<CountDownTimer>().TimerStop();
                isWin = true;
                return;
            }

            // Time recovery shows its value text and removes itself; the time text is then redrawn
            // from the timer's current value.
            if (tutchObj.name.Equals("TimeRecovery(Clone)"))
            {
                tmControl.GetComponent<TargetMarkControl>().DispValuationTextTouchObj(tutchObj);
                tutchObj.GetComponent<TimeRecoveryObj>().ObjDestroy();
                countDownTimer.GetComponent<CountDownTimer>().ConvertTimeSpanToString(countDownTimer.GetComponent<CountDownTimer>().GetTime());
                return;
            }

            // Dynamite only shows its value text and is removed through its own ObjDestroy.
            if (tutchObj.name.Equals("Dynamite(Clone)"))
            {
                tmControl.GetComponent<TargetMarkControl>().DispValuationTextTouchObj(tutchObj);
                tutchObj.GetComponent<DynamiteObj>().ObjDestroy();
                return;
            }
        }

    }

    /* 必殺技をうっちゃったぜ */
    public void SuddenDeath()
    {
        comboCnt = 0;
        ResetComboDispAreaColor();
        // The fixed value 1 always selects CHARA_STATUS_LOSE_EXPLOSION.
        int nyangoLose = 1;
        switch (nyangoLose)
        {
            case 0:
                /* 通常負けの時 */
                nyangoObj.GetComponent<NyangoObj>().charStatus = NyangoObj.CHARA_STATUS_LOSE_FLYING_AWAY;
                break;
            case 1:
                /* 頭打たれて負の時 */
                nyangoObj.GetComponent<NyangoObj>().charStatus = NyangoObj.CHARA_STATUS_LOSE_EXPLOSION;
                break;
        }

        // The status is set before TimerEnd, which reads Nyango's charStatus to choose between the
        // finish and wasted sprites.
        TimerEnd();
        countDownTimer.GetComponent<CountDownTimer>().TimerStop();
        tmControl.GetComponent<TargetMarkControl>().FinishGame();
    }

#region ゲーム条件チェック

    /* ボス出現条件チェック */
    private bool CheckBossAppear()
    {
        // For example, with nextBossCnt 30 a score of 29 gives false and a score of 30 gives true.
        if (score >= nextBossCnt)
        {
            return true;
        }
        return false;
    }
    
    /* ボス討伐状況を管理各メソッドに通知する */
    public void SetIsWinBossBattle(bool isBtlWin)
    {
        // Feeds the settle zoom length, the win animation and MoveCamera.
        isWin = isBtlWin;
    }

    /* ティラ台鵜を出すタイミングを決める */
    public bool IsAppearBossTarget()
    {
        // Returns true once instanceTimer has ended and latches isAppearBossTarget; TimerEnd and
        // HitTarget clear the latch.
        if (instanceTimer.IsEnd())
        {
            isAppearBossTarget = true;
            return true;
        }
        return false;
    }
#endregion

#region タイマー終了処理
    /// <summary>
    /// Ends a shot exchange: the stopwatch plays, the finish text shows, the battle fade goes and
    /// Nyango wins if isWin. Flags are cleared, a new boss time is drawn and SETTLE follows 1
    /// second later. Unlike TimerEnd it does not disable the pause button.
    /// </summary>
    public void HitTarget()
    {
        Stopwatch sWatch = stopwatchPrefab.GetComponent<Stopwatch>();
        sWatch.ChangeState(Stopwatch.StopwatchState.PLAY);
        shoutTextObj.renderer.enabled = true;
        shoutTextObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/TextImage/text_finish_v2");

        GameObject fade = GameObject.Find("BattleFade(Clone)");
        if (fade != null)
        {
            Fade f = fade.GetComponent<Fade>();
            f.FadeDestroy();
        }
        
        WinnerAction();
		isHitTarget = false;
        isMissTouch = false;
        isAppearBossTarget = false;
        randAppearTime = RandAppearTime();
        gv_step = GV_STEP_SETTLE;
        stepTimer.Set(TIME_GV_STEP_SETTLE);
    }

    /// <summary>
    /// Shared end path for time-out, boss loss, sudden death and the big-bear win. It sets SETTLE
    /// itself, so a caller that wants another step must write gv_step afterwards, as the time-up
    /// branch in PLAY does.
    /// </summary>
    public void TimerEnd()
    {
        shoutTextObj.renderer.enabled = true;
        if (nyangoObj.GetComponent<NyangoObj>().charStatus >= NyangoObj.CHARA_STATUS_LOSE_FLYING_AWAY)
        {
            /* テキスト「wasted」にしたいとき */
            shoutTextObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/TextImage/text_wasted");
        }
        else
        {
            shoutTextObj.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/TextImage/text_finish_v2");
        }

        /* BattleビンゴボードをFadeさせたい時 */
        GameObject fade = GameObject.Find("BattleFade(Clone)");
        if (fade != null)
        {
            Fade f = fade.GetComponent<Fade>();
            f.FadeDestroy();
        }

        isHitTarget = false;
        isMissTouch = false;
        isAppearBossTarget = false;
        
        pauseBtnObj.GetComponent<PauseBtn>().SetBtnEnable(false);
        gv_step = GV_STEP_SETTLE;
        stepTimer.Set(TIME_GV_STEP_SETTLE);
    }
#endregion

#region エネミー
    /// <summary>
    /// Fills every empty slot and gives each new enemy its own slot index as target id; occupied
    /// slots keep their enemies.
    /// </summary>
    public void InstanceEnemyAllGenerator()
    {
        int type;
        for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
        {
            if(enemyObj[i] == null )
            {
                type = UnityEngine.Random.Range(0,3);
                enemyObj[i] = (GameObject)Instantiate(enemyPrefab[type]);
                enemyObj[i].GetComponent<EnemyObj>().SetInfo(type);
                enemyObj[i].GetComponent<EnemyObj>().SetMoveType((int)EnemyObj.MOVE_TYPE.DROP);
                enemyObj[i].GetComponent<EnemyObj>().SetTargetId(i);
            }
        }
    }
    
    /// <summary>
    /// Creates one enemy in the first empty slot, linked to the given id; when every slot is full
    /// nothing is created.
    /// </summary>
    public void InstanceEnemyFeverGenerator(int id)
    {
        int type;
        for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
        {
            if (enemyObj[i] == null)
            {
                type = UnityEngine.Random.Range(0, 3);
                enemyObj[i] = (GameObject)Instantiate(enemyPrefab[type]);
                enemyObj[i].GetComponent<EnemyObj>().SetInfo(type);
                enemyObj[i].GetComponent<EnemyObj>().SetMoveType((int)EnemyObj.MOVE_TYPE.DROP);
                enemyObj[i].GetComponent<EnemyObj>().SetTargetId(id);
                break;
            }
        }
    }
    
    public void InstanceBigBearGenerator()
    {
        for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
        {
            if (enemyObj[i] != null)
            {
                // Existing enemies are given CHARA_STATUS_DEATH and unlinked (target id -1) before
                // the big bear appears. Only one big bear is created.
                enemyObj[i].GetComponent<EnemyObj>().SetStatus(EnemyObj.CHARA_STATUS_DEATH, EnemyObj.PARTICLE_LV_1);
                enemyObj[i].GetComponent<EnemyObj>().SetTargetId(-1);
            }
        }
        if (bigBearObj == null)
        {
            bigBearObj = (GameObject)Instantiate(bigBearPrefab);
        }
    }

    /* マークブレイクした時にエネミーが仲間かチェック */
    public bool CheckEnemyConnectedTargetId(int targetId)
    {
        // True when any live slot carries the id; destroyed enemies read as null and are skipped.
        for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
        {
            if (enemyObj[i] != null && enemyObj[i].GetComponent<EnemyObj>().GetTargetId() == targetId )
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Fills only the first empty slot. ENEMY_TYPE_NORMAL is replaced by a random 0 to 2, used both
    /// as prefab index and as stored type. Moving types use prefab 4, and any other type uses
    /// prefab 0 but keeps its own type. With no empty slot nothing is created.
    /// </summary>
    public void InstanceEnemyGenerator(int id,int enemyType,int moveType)
    {
        for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
        {
            if (enemyObj[i] == null)
            {
                int type = 0;
                if (enemyType == EnemyObj.ENEMY_TYPE_NORMAL)
                {
                    type = UnityEngine.Random.Range(0, 3);
                    enemyType = type;
                }
                if (enemyType == EnemyObj.ENEMY_TYPE_MOVING || enemyType == EnemyObj.ENEMY_TYPE_MOVING_B)
                {
                    type = 4;
                }
                enemyObj[i] = (GameObject)Instantiate(enemyPrefab[type]);
                enemyObj[i].GetComponent<EnemyObj>().SetInfo(enemyType);
                enemyObj[i].GetComponent<EnemyObj>().SetMoveType(moveType);
                enemyObj[i].GetComponent<EnemyObj>().SetTargetId(id);
                // Order-type enemies take their slot index as shield layer.
                if (enemyType >= EnemyObj.ENEMY_TYPE_ORDER_B && enemyType <= EnemyObj.ENEMY_TYPE_ORDER_Y)
                {
                    enemyObj[i].GetComponent<EnemyObj>().SetShieldLayer(i);
                }
                return;
            }
        }
    }

	public void JudgeBattle()
	{
        if (!isMissTouch)
        {/* 通常ショットは当てる演出を完遂してから反応を返す（仕様） */
            isWin = true;
			// The interval is recorded only on a hit; a miss plays SE0002 and leaves isWin and
			// recordShotTime as they were.
			recordShotTime = enemyShotTimer.GetIntevalRecord();
			Debug.Log ("TIME : " + recordShotTime );
		} else
        {/* 弾あたらねえ演出したとき */
            SoundManager.Instance.PlaySE((int)SoundManager.SEID.SE0002);
        }
	}

    /* リザルト処理　Win */
    public void WinnerAction()
    {
        if (isWin)
        {/* プレイヤーが勝ったときの処理 */
            nyangoObj.GetComponent<NyangoObj>().DoWinAnimation();
        }
    }

    /* リザルト処理　Lose */
    public void LooserAction()
    {
        if (isWin)
        {/* プレイヤーが勝ったときの処理 */
        }
        else
        {/* プレイヤーの負け演出 */
            NyangoObj nyango = nyangoObj.GetComponent<NyangoObj>();
            // The int Range picks 0 or 1: Nyango either flies away or is pierced.
            int looseAnime = UnityEngine.Random.Range(0, 2);
            switch (looseAnime)
            {
                case 0:
                    /* 通常負けの時 */
                    nyango.charStatus = NyangoObj.CHARA_STATUS_LOSE_FLYING_AWAY;
                    break;
                case 1:
                    /* 頭打たれて負の時 */
                    nyango.charStatus = NyangoObj.CHARA_STATUS_LOSE_DIG;
                    break;
            }
        }
    }
    
    public void MissTouch()
    {
        // The flag is set before HitTarget runs, and HitTarget clears it again before it returns.
        isMissTouch = true;
        HitTarget();
    }
    
    public void EnemyBreakAction(int targetId)
    {
        // Stops at the first enemy linked to targetId, so one tap breaks at most one enemy. The
        // lose actions receive the slot index i, not the id.
        for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
        {
            if( enemyObj[i] != null )
            {
                if( enemyObj[i].GetComponent<EnemyObj>().GetTargetId() == targetId)
				{
                    // Moving types get one of two random outcomes, shield and order types lose
                    // their shield, and every other type gets one of three outcomes.
                    switch (enemyObj[i].GetComponent<EnemyObj>().GetEnemyType())
                    {
                        case EnemyObj.ENEMY_TYPE_MOVING:
                        case EnemyObj.ENEMY_TYPE_MOVING_B:
                            /* 動く目玉ターゲットを被弾 */
                            MovingEnemyLoseAction(i);
                            break;
                        case EnemyObj.ENEMY_TYPE_SHIELD:
                        case EnemyObj.ENEMY_TYPE_ORDER_B:
                        case EnemyObj.ENEMY_TYPE_ORDER_R:
                        case EnemyObj.ENEMY_TYPE_ORDER_Y:
                            /* 目玉の前に敵がいるのでヒットでシールド壊すよ */
                            ShieldEnemyLoseAction(i);
                            break;
                        default:
                            /* 命中した目玉の仲間をヒットエフェクト */
                            NormalEnemyLoseAction(i);
                            break;
                    }
                   return;
                }
            }
        }
    }

    /* 移動する目玉ターゲットを被弾 */
    public void MovingEnemyLoseAction(int targetId)
    {
        // A random choice between flying away and splitting, each with a particle scale based on
        // the current score.
        int enemyLose = UnityEngine.Random.Range(0,2);
        switch (enemyLose)
        {
            case 0:
                enemyObj[targetId].GetComponent<EnemyObj>().SetStatus(EnemyObj.CHARA_STATUS_LOSE_FLYING_AWAY, CalcDamageParticleScale());
                break;
            case 1:
                enemyObj[targetId].GetComponent<EnemyObj>().SetStatus(EnemyObj.CHARA_STATUS_LOSE_SPLIT, CalcDamageParticleScale());
                break;
        }
    }

    /* 目玉の前に敵がいるのでヒットでシールド壊す  */
    public void ShieldEnemyLoseAction(int targetId)
    {
        // The shield breaks before the status change; the particle size grows with the score
        // through CalcDamageParticleScale.
        enemyObj[targetId].GetComponent<EnemyObj>().BreakShield();
        enemyObj[targetId].GetComponent<EnemyObj>().SetStatus(EnemyObj.CHARA_STATUS_LOSE_FLYING_AWAY, CalcDamageParticleScale());
    }

    public void NormalEnemyLoseAction(int targetId)
        {
            // Picks one of three lose statuses: flying away, split or neck fly.
            int enemyLose = UnityEngine.Random.Range(0,3);
            switch( enemyLose )
            {
                case 0:
                    enemyObj[targetId].GetComponent<EnemyObj>().SetStatus(EnemyObj.CHARA_STATUS_LOSE_FLYING_AWAY, CalcDamageParticleScale());
                    break;
                case 1:
                    enemyObj[targetId].GetComponent<EnemyObj>().SetStatus(EnemyObj.CHARA_STATUS_LOSE_SPLIT, CalcDamageParticleScale());
                    break;
                case 2:
                    enemyObj[targetId].GetComponent<EnemyObj>().SetStatus(EnemyObj.CHARA_STATUS_LOSE_NECK_FLY, CalcDamageParticleScale());
                    break;
            }
        }

    public void EnemyGuardAction()
    {
        for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
        {
            if (enemyObj[i] != null)
            {
                // Only the first enemy with CHARA_STATUS_NONE shows the guard effect.
                if (enemyObj[i].GetComponent<EnemyObj>().charStatus == EnemyObj.CHARA_STATUS_NONE)
                {
                    enemyObj[i].GetComponent<EnemyObj>().DoGuardParticle();
                    return;
                }
            }
        }
    }
    
    public void EnemyAllBreakAction()
    {
        for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
        {
            // Enemies already dead are skipped. Shielded ones lose the shield and fly away, the
            // rest split.
            if (enemyObj[i] != null && !enemyObj[i].GetComponent<EnemyObj>().GetIsDead() )
            {
                if (enemyObj[i].GetComponent<EnemyObj>().IsEnemyHavingShield())
                {
                    enemyObj[i].GetComponent<EnemyObj>().BreakShield();
                    enemyObj[i].GetComponent<EnemyObj>().SetStatus(EnemyObj.CHARA_STATUS_LOSE_FLYING_AWAY, CalcDamageParticleScale());
                }
                else
                {
                    enemyObj[i].GetComponent<EnemyObj>().SetStatus(EnemyObj.CHARA_STATUS_LOSE_SPLIT, CalcDamageParticleScale());
                }
            }
        }
    }
    
    /// <summary>
    /// Removes only the moving enemies, then resets the combo count and its tint, so the next wave
    /// starts a fresh combo.
    /// </summary>
    public void MovingEnemyAllClearAction()
    {
        for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
        {
            if (enemyObj[i] != null )
            {
                if (enemyObj[i].GetComponent<EnemyObj>().GetEnemyType() == EnemyObj.ENEMY_TYPE_MOVING ||
                    enemyObj[i].GetComponent<EnemyObj>().GetEnemyType() == EnemyObj.ENEMY_TYPE_MOVING_B)
                {
                    enemyObj[i].GetComponent<EnemyObj>().ObjDestroy();
                }
            }
        }
        ResetComboCount();
        ResetComboDispAreaColor();
    }
    
    public void EnemyAllClearAction()
    {
        // Enemies already dead are left to finish on their own; the rest are destroyed without any
        // lose status.
        for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
        {
            if (enemyObj[i] != null && !enemyObj[i].GetComponent<EnemyObj>().GetIsDead() )
            {
                enemyObj[i].GetComponent<EnemyObj>().ObjDestroy();
            }
        }
    }
#endregion

#region ビッグベア(大型ビーム)

    public Vector3 GetBigBearPos()
    {
        // Returns Vector3.zero when no bear exists.
        if (bigBearObj != null)
        {
            return bigBearObj.GetComponent<BigBearObj>().GetPos();
        }
        return Vector3.zero;
    }

    public void BigBearBreakAction()
    {
        if (bigBearObj != null)
        {
            bigBearObj.GetComponent<BigBearObj>().SetStatus(BigBearObj.CHARA_STATUS_EXPAND);
        }
    }

    public void BigBearDamageAction()
    {
        if (bigBearObj != null)
        {
            // Damage applies only from CHARA_STATUS_NONE. A bear already damaged or broken is not
            // changed.
            if (bigBearObj.GetComponent<BigBearObj>().GetStatus() == BigBearObj.CHARA_STATUS_NONE)
            {
                bigBearObj.GetComponent<BigBearObj>().SetStatus(BigBearObj.CHARA_STATUS_DAMAGE);
            }
        }
    }
    
    public void BigBearDamageSmallAction()
    {
        if (bigBearObj != null)
        {
            bigBearObj.GetComponent<BigBearObj>().DoParticleDamageExplosion();
        }
    }
#endregion

    /* 画面の全ての目玉を消す処理 */
    public void DynamiteBreak()
    {
        // Dynamite has no effect during fever or big-bear waves; in any other wave every target
        // and every living enemy breaks.
        int appearType = tmControl.GetComponent<TargetMarkControl>().GetAppearType();

        switch (appearType)
        {
            case TargetMarkControl.APPEAR_TYPE_FEVER:
            case TargetMarkControl.APPEAR_TYPE_BIG_BEAR:
                break;
            default:
                tmControl.GetComponent<TargetMarkControl>().BreakAllTarget();
                EnemyAllBreakAction();
                break;
        }
    }

    public void MoveCamera()
    {
        GameObject camera = GameObject.Find("Main Camera");
        if (camera != null)
        {
            MainCamera cam = camera.GetComponent<MainCamera>();
            // The camera zoom uses isWin to pick its effect; nothing happens if no object is named
            // Main Camera.
            cam.ZoomChara(isWin);
        }
    }

    public void MoveCameraExplosion()
    {
        GameObject camera = GameObject.Find("Main Camera");
        if (camera != null)
        {
            MainCamera cam = camera.GetComponent<MainCamera>();
            cam.MoveCameraAnimetionExplosion();
        }
    }
    
    /* 弾痕をセット */
    public void makeBulletHole(Vector3 pos, bool isHit)
    {
        // Only the first 16 shots in a round leave a hole; later shots have no effect until INIT
        // resets shotCnt. The hole and the particle are placed at z 0 whatever z the input has.
        if (shotCnt < NUM_OF_MAX_TARGET)
        {
            bhObj[shotCnt] = (GameObject)Instantiate(bulletHolePrefab);
            bhObj[shotCnt].transform.position = new Vector3(pos.x, pos.y, 0);
			if( isHit )
			{
				mbpObj[shotCnt] = (GameObject)Instantiate(markBreakParticlePrefab );
				mbpObj[shotCnt].transform.position = new Vector3(pos.x, pos.y, 0);
			}
			shotCnt++;
        }
    }

    /* ボス出現時間をランダムで決める */
    public float RandAppearTime()
    {
        // The int Range excludes maxVal, so the result is 3.000 to 6.999 seconds in millisecond
        // steps; a draw of 4521 gives 4.521.
        int minVal = 3000;
        int maxVal = minVal + 4000;

        return (float)UnityEngine.Random.Range(minVal, maxVal)/1000;
    }

    /* 出現するフェイントか抽選する */
    public void LotteryFeint()
    {
        // A draw of 50 or less leaves isAppearFeint as it was; only INIT clears it before drawing.
        if (UnityEngine.Random.Range(0, 100) > FEINT_APPEAR_PARSENT)
        {
            isAppearFeint = true;
        }
    }

    /* フェイントの後に目玉を出す時間を指定する */
    public float AfterFeintTargetAppearTime()
    {
        // Returns 0.000 to 3.999 seconds, and dividing by 1000f keeps the fraction, so a draw of
        // 2750 gives 2.75.
        int maxVal = 4000;
        return UnityEngine.Random.Range(0, maxVal) / 1000f;
    }

    /* ------------------------- */
    /*  スコア関連 */
    /* ------------------------- */
    /* スコアをゲッター */
    public int GetScore()
    {
        return score;
    }
    /* スコアをセッター */
    public void SetScore(int addNum)
    {
        // Adds rather than sets: with score 9998, SetScore(3) gives 10001, which is clamped to
        // 9999. The text is rewritten on every call.
        score = score + addNum;
        if (score > NUM_OF_SCORE_MAX)
        {
            score = NUM_OF_SCORE_MAX;
        }

        GameObject sCore = GameObject.Find("Score");
        sCore.GetComponent<TextMesh>().text = score.ToString();

        // Reaching exactly 1 hides the shout text left over from FIRE.
        if (score == 1)
        {
            shoutTextObj.renderer.enabled = false;
        }
    }
    
    /* リザルト結果にスコアを表示 */
    private void SetResultScore()
    {
        /* ゲーム後スコアを指定 */
        scoreText[SCORE] = (GameObject)Instantiate(scorePrefab);
        // Current score goes at y 1.97, high score at 1.01 and total at 0.07, all on PopupWin
        // order 2.
        scoreText[SCORE].transform.position = new Vector3(0.55f,1.97f, -1);
        scoreText[SCORE].renderer.sortingLayerName = "PopupWin";
        scoreText[SCORE].renderer.sortingOrder = 2;
        scoreText[SCORE].GetComponent<Animation>().Play("ResultScore@Scaling");
        scoreText[SCORE].GetComponent<TextMesh>().text = score.ToString();

        scoreText[HISCORE] = (GameObject)Instantiate(scorePrefab);
        scoreText[HISCORE].transform.position = new Vector3(0.55f, 1.01f, -1);
        scoreText[HISCORE].renderer.sortingLayerName = "PopupWin";
        scoreText[HISCORE].renderer.sortingOrder = 2;
        // Only a new best is saved and animated; the best score, not this round's score, is sent
        // to the ranking.
        int hiscore = PlayerPrefs.GetInt("hiscore");
        if (hiscore < score)
        {
            /* ハイスコア処理 */
            PlayerPrefs.SetInt("hiscore", score);
            hiscore = score;

            scoreText[HISCORE].GetComponent<Animation>().Play("ResultScore@Scaling");
        }
        /* ランキングにスコアを送る */
        SendRankingScore(hiscore);

        scoreText[HISCORE].GetComponent<TextMesh>().text = hiscore.ToString();

        /* トータルスコア表示 */
        scoreText[TOTALSCORE] = (GameObject)Instantiate(scorePrefab);
        scoreText[TOTALSCORE].transform.position = new Vector3(0.55f, 0.07f, -1);
        scoreText[TOTALSCORE].renderer.sortingLayerName = "PopupWin";
        scoreText[TOTALSCORE].renderer.sortingOrder = 2;
        int totalScore = PlayerPrefs.GetInt("totalscore");
        // The level before this round comes from the old total, so a level-up can be detected.
        // CalcPlayerLevel saves playerlv on every call, so the later call leaves the new level
        // stored.
        int lastLv = CalcPlayerLevel(totalScore);
        // For example, an old total of 250 gives level 1, and adding 80 gives 330 and level 2, so
        // the level-up popup shows and the next round starts with 15 extra seconds.
        totalScore = totalScore + score;
        if (totalScore > NUM_OF_TOTAL_SCORE_MAX)
        {
            totalScore = NUM_OF_TOTAL_SCORE_MAX;
        }

        PlayerPrefs.SetInt("totalscore", totalScore);
        scoreText[TOTALSCORE].GetComponent<TextMesh>().text = totalScore.ToString();

        /* レベル計算 */
        int currentLv = CalcPlayerLevel(totalScore);

        /* 星表示 */
        GameObject resultBoard = GameObject.Find("ResultBoard(Clone)");
        /* レベル番号表示 */
        GameObject levelNumber = (GameObject)Instantiate(levelNumberPrefab);
        // The level number and the stars are parented to the board found by name, so they move and
        // disappear with it.
        levelNumber.transform.parent = resultBoard.transform;
        levelNumber.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/NumberText/BigText/font_" + currentLv.ToString());

        GameObject[] star = new GameObject[PLAYER_LV_5];
        for (int i = 0; i < currentLv; i++)
        {
            star[i] = (GameObject)Instantiate( resultStarPrefab );
            // Each star sits 0.56 units right of the one before and is raised by the board's y.
            star[i].transform.position = new Vector3(star[i].transform.position.x + (i*0.56f), star[i].transform.position.y + resultBoard.transform.position.y, star[i].transform.position.z);
            star[i].transform.parent = resultBoard.transform;
        }

        /* レベルアップしていた場合は追加ポップを表示する */
        if (currentLv > lastLv)
        {
            LevelUpPopupDisp(currentLv);
            ga.analytics.TrackEvent("event", "levelup", "lv_" + currentLv.ToString(), 1);
        }

        /* レベルアップで加算するタイムをセットする */
        countDownTimer.GetComponent<CountDownTimer>().SetStartTime(GetStartAddTime());
        countDownTimer.GetComponent<CountDownTimer>().ConvertTimeSpanToString(countDownTimer.GetComponent<CountDownTimer>().GetTimeLimit());
    }

    /* レベルを計算する処理 */
    private int CalcPlayerLevel(int total)
    {
        // Checks from the highest threshold down, so 999 gives level 2 and 1000 gives level 3. It
        // also saves the result as playerlv.
        int playerLevel = PLAYER_LV_0;
        
        if (total >= KILL_VAL_LV_4_TO_5)
        {
            playerLevel = PLAYER_LV_5;
        }
        else if (total >= KILL_VAL_LV_3_TO_4)
        {
            playerLevel = PLAYER_LV_4;
        }
        else if (total >= KILL_VAL_LV_2_TO_3)
        {
            playerLevel = PLAYER_LV_3;
        }
        else if (total >= KILL_VAL_LV_1_TO_2)
        {
            playerLevel = PLAYER_LV_2;
        }
        else if (total >= KILL_VAL_LV_0_TO_1)
        {
            playerLevel = PLAYER_LV_1;
        }

        PlayerPrefs.SetInt("playerlv",playerLevel);
        return playerLevel;
    }

    /* プレイヤーレベルによってスタート時に加算する時間を決定 */
    private int GetStartAddTime()
    {
        // Reads the saved level, caches it for GetPlayerLevel and returns 10, 15, 20, 25 or 30
        // seconds for levels 1 to 5; level 0 or any value outside 1 to 5 adds 0.
        int playerLevel = PlayerPrefs.GetInt("playerlv");
        this.playerLevel = playerLevel;
        if (playerLevel > PLAYER_LV_0)
        {
            switch(playerLevel)
            {
                case PLAYER_LV_1:
                    return ADD_TIME_LV_1;
                case PLAYER_LV_2:
                    return ADD_TIME_LV_2;
                case PLAYER_LV_3:
                    return ADD_TIME_LV_3;
                case PLAYER_LV_4:
                    return ADD_TIME_LV_4;
                case PLAYER_LV_5:
                    return ADD_TIME_LV_5;
            }
        }
        return 0;
    }

// ---------- [ COMBOカウンタ ] ----------
    /* コンボカウント取得 */
    public int GetComboCount()
    {
        return comboCnt;
    }
    
    /* コンボカウントリセット */
    public void ResetComboCount()
    {
        comboCnt = 0;
    }

    /// <summary>
    /// Clears the chain count and removes the fever image text, found by name.
    /// </summary>
    public void ResetFeverChainCount()
    {
        feverChainCnt = 0;

        GameObject feverTxt = GameObject.Find("FeverImageText(Clone)");
        if( feverTxt!=null )
		{
			Destroy(feverTxt);
		}
    }
    
    public void ChangeComboDispAreaColor(int combo)
    {
        // Combos above 8 show as 8. At 8 the area's animation takes over; below it the tint alpha
        // is combo times 0.06, so 1 gives 0.06 and 7 gives 0.42.
        if (combo > NUM_OF_MAX_COMBO_COUNT)
        {
            combo = NUM_OF_MAX_COMBO_COUNT;
        }
        
        GameObject dispArea = GameObject.Find("ComboDispArea");
        if (combo >= NUM_OF_MAX_COMBO_COUNT)
        {
            dispArea.GetComponent<Animation>().enabled = true;
        }
        else
        {
            dispArea.GetComponent<SpriteRenderer>().color = new Color(255f / 255f, 0.765f, 0f / 255f, combo * 0.06f);
        }

        // From a combo of 2 up, a COMBO text replaces any combo or fever chain text and removes
        // itself after 2 seconds.
        if (combo >= 2)
        {
            /* COMBO表示追加 */
            if (comboText != null)
            {
                Destroy(comboText);
            }
            if (feverChainText != null)
            {
                Destroy(feverChainText);
            }
            comboText = (GameObject)Instantiate(comboTextPrefab);
            comboText.renderer.sortingLayerName = "GUI";
            comboText.renderer.sortingOrder = combo;
            comboText.GetComponent<TextMesh>().text = combo.ToString() + "COMBO";
            Destroy(comboText, 2f);
        }
    }
    
    public void ResetComboDispAreaColor()
    {
        // Alpha 0 and the animation turned off return the area to its resting state, with the same
        // yellow colour.
        GameObject dispArea = GameObject.Find("ComboDispArea");
        dispArea.GetComponent<SpriteRenderer>().color = new Color(255f / 255f, 0.765f, 0f / 255f, 0f);
        dispArea.GetComponent<Animation>().enabled = false;
    }

    public void SetResultBtnEnable(bool isEnable)
    {
        // Turns the colliders of the three result buttons on or off; a button that does not exist
        // is skipped.
        GameObject retryBtn = GameObject.Find("RetryBtn(Clone)");
        GameObject titleBtn = GameObject.Find("BackTitleBtn(Clone)");
        GameObject resultRankingBtn = GameObject.Find("ResultRankingBtn(Clone)");

        if (isEnable)
        {
            if (retryBtn != null)
            {
                retryBtn.collider2D.enabled = true;
            }
            if (titleBtn != null)
            {
                titleBtn.collider2D.enabled = true;
            }
            if (resultRankingBtn != null)
            {
                resultRankingBtn.collider2D.enabled = true;
            }
        }
        else
        {
            if (retryBtn != null)
            {
                retryBtn.collider2D.enabled = false;
            }
            if (titleBtn != null)
            {
                titleBtn.collider2D.enabled = false;
            }
            if (resultRankingBtn != null)
            {
                resultRankingBtn.collider2D.enabled = false;
            }
        }
    }

    /// <summary>
    /// Removes the pause UI by clone name and restarts the frozen objects; pauseBoardObj is looked
    /// up again by name before it is destroyed.
    /// </summary>
    public void BackGamePlay()
    {
        GameObject grayMask = GameObject.Find("GrayMask(Clone)");
        if (grayMask != null)
        {
            Destroy(grayMask);
        }

        pauseBoardObj = GameObject.Find("PauseBoard(Clone)");
        if (pauseBoardObj != null)
        {
            Destroy(pauseBoardObj);
        }

        GameObject pauseBackBtn = GameObject.Find("OptionBackButton(Clone)");
        if (pauseBackBtn != null)
        {
            Destroy(pauseBackBtn);
        }

        GameObject bGMBtn = GameObject.Find("BGMButton(Clone)");
        if (bGMBtn != null)
        {
            Destroy(bGMBtn);
        }

        GameObject sEBtn = GameObject.Find("SEButton(Clone)");
        if (sEBtn != null)
        {
            Destroy(sEBtn);
        }

        GameObject hButton = GameObject.Find("HelpButton(Clone)");
        if (hButton != null)
        {
            Destroy(hButton);
        }

        GameObject cButton = GameObject.Find("CreditButton(Clone)");
        if (cButton != null)
        {
            Destroy(cButton);
        }

        GameObject pauseBackTitleBtn = GameObject.Find("PauseBackTitleBtn(Clone)");
        if (pauseBackTitleBtn != null)
        {
            Destroy(pauseBackTitleBtn);
        }

        GameObject profileBtn = GameObject.Find("ProfileButton(Clone)");
        if (profileBtn != null)
        {
            Destroy(profileBtn);
        }

        GameObject rankingBtn = GameObject.Find("RankingButton(Clone)");
        if (rankingBtn != null)
        {
            Destroy(rankingBtn);
        }
        
        RestartTouchObj();
    }
    
    private void PauseTouchObj()
    {
        // Freezes everything that moves or can be tapped in play; RestartTouchObj undoes the same
        // list in the same order. Only the first dynamite and the first time-recovery object found
        // by name are paused.
        tmControl.GetComponent<TargetMarkControl>().PauseTargetMark();

        for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
        {
            if (enemyObj[i] != null)
            {
                enemyObj[i].GetComponent<EnemyObj>().isPause = true;
            }
        }

        GameObject dynamite = GameObject.Find("Dynamite(Clone)");
        if (dynamite != null)
        {
            dynamite.GetComponent<DynamiteObj>().PauseObj();
        }

        GameObject timeRecovery = GameObject.Find("TimeRecovery(Clone)");
        if (timeRecovery != null)
        {
            timeRecovery.GetComponent<TimeRecoveryObj>().PauseObj();
        }
    }

    private void RestartTouchObj()
    {
        tmControl.GetComponent<TargetMarkControl>().RestartTargetMark();

        for (int i = 0; i < NUM_OF_MAX_ENEMY; i++)
        {
            if (enemyObj[i] != null)
            {
                enemyObj[i].GetComponent<EnemyObj>().isPause = false;
            }
        }

        GameObject dynamite = GameObject.Find("Dynamite(Clone)");
        if (dynamite != null)
        {
            dynamite.GetComponent<DynamiteObj>().RestartObj();
        }

        GameObject timeRecovery = GameObject.Find("TimeRecovery(Clone)");
        if (timeRecovery != null)
        {
            timeRecovery.GetComponent<TimeRecoveryObj>().RestartObj();
        }
    }

    public void SetPauseBtnEnable(bool isEnable)
    {
        // Turns the colliders of the pause buttons found by name on or off; the help and credit
        // popups use it to block the buttons while they are open.
        GameObject backBtn = GameObject.Find("OptionBackButton(Clone)");
        GameObject soundBGM = GameObject.Find("BGMButton(Clone)");
        GameObject soundSE = GameObject.Find("SEButton(Clone)");
        GameObject helpBtn = GameObject.Find("HelpButton(Clone)");
        GameObject credit = GameObject.Find("CreditButton(Clone)");
        GameObject profileBtn = GameObject.Find("ProfileButton(Clone)");
        GameObject rankingBtn = GameObject.Find("RankingButton(Clone)");

        if (isEnable)
        {
            if (backBtn != null)
            {
                backBtn.collider2D.enabled = true;
            }
            if (soundBGM != null)
            {
                soundBGM.collider2D.enabled = true;
            }
            if (soundSE != null)
            {
                soundSE.collider2D.enabled = true;
            }
            if (helpBtn != null)
            {
                helpBtn.collider2D.enabled = true;
            }
            if (credit != null)
            {
                credit.collider2D.enabled = true;
            }
            if (profileBtn != null)
            {
                profileBtn.collider2D.enabled = true;
            }
            if (rankingBtn != null)
            {
                rankingBtn.collider2D.enabled = true;
            }
        }
        else
        {
            if (backBtn != null)
            {
                backBtn.collider2D.enabled = false;
            }
            if (soundBGM != null)
            {
                soundBGM.collider2D.enabled = false;
            }
            if (soundSE != null)
            {
                soundSE.collider2D.enabled = false;
            }
            if (helpBtn != null)
            {
                helpBtn.collider2D.enabled = false;
            }
            if (credit != null)
            {
                credit.collider2D.enabled = false;
            }
            if (profileBtn != null)
            {
                profileBtn.collider2D.enabled = false;
            }
            if (rankingBtn != null)
            {
                rankingBtn.collider2D.enabled = false;
            }
        }
    }

    /* レベルアップ時に新しいレベルを表示する */
    private void LevelUpPopupDisp(int lv)
    {
        // The text uses the new level and the full time limit, START_TIME plus GetStartAddTime,
        // which reads the playerlv just saved. The result buttons and the tweet bear lose their
        // colliders until LevelUpPopupClose turns them back on.
        GameObject levelUpPopup = (GameObject)Instantiate(levelUpPopupPrefab);
        for (int i = 0; i < levelUpPopup.transform.childCount; i++)
        {
            Transform child = levelUpPopup.transform.GetChild(i);
            if (child.GetComponent<TextMesh>() != null)
            {
                child.renderer.sortingLayerName = "PopupWin";
                child.renderer.sortingOrder = 13;
                if (child.name.Equals("DispText"))
                {
                    child.GetComponent<TextMesh>().text = "Raise the level of " + lv + " !\n" +
                                                          "The time limit extended to \n" + (CountDownTimer.START_TIME + GetStartAddTime()) + " seconds.";
                }
            }
        }

        GameObject retryBtn = GameObject.Find("RetryBtn(Clone)");
        if (retryBtn != null)
        {
            retryBtn.collider2D.enabled = false;
        }
        GameObject titlebtn = GameObject.Find("BackTitleBtn(Clone)");
        if (titlebtn != null)
        {
            titlebtn.collider2D.enabled = false;
        }
        GameObject tweetBtn = GameObject.Find("TwitterBear(Clone)");
        if (tweetBtn != null)
        {
            tweetBtn.collider2D.enabled = false;
        }
        GameObject resultRankingBtn = GameObject.Find("ResultRankingBtn(Clone)");
        if (resultRankingBtn != null)
        {
            resultRankingBtn.collider2D.enabled = false;
        }

        SoundManager.Instance.PlaySE((int)SoundManager.SEID.SE0013);
    }

    private void LevelUpPopupClose()
    {
        // Turns back on the four colliders that LevelUpPopupDisp disabled.
        GameObject retryBtn = GameObject.Find("RetryBtn(Clone)");
        if (retryBtn != null)
        {
            retryBtn.collider2D.enabled = true;
        }
        GameObject titlebtn = GameObject.Find("BackTitleBtn(Clone)");
        if (titlebtn != null)
        {
            titlebtn.collider2D.enabled = true;
        }
        GameObject tweetBtn = GameObject.Find("TwitterBear(Clone)");
        if (tweetBtn != null)
        {
            tweetBtn.collider2D.enabled = true;
        }
        GameObject resultRankingBtn = GameObject.Find("ResultRankingBtn(Clone)");
        if (resultRankingBtn != null)
        {
            resultRankingBtn.collider2D.enabled = true;
        }
    }

    /* プレイヤーレベルGETTER */
    public int GetPlayerLevel()
    {
        // Cached by GetStartAddTime, so it holds the level read when the countdown's start time
        // was last set.
        return playerLevel;
    }

    /* ターゲットに当たった時の爆発数を素点に応じて増やす */
    public int CalcDamageParticleScale()
    {
        // Integer division by 30: scores 0 to 29 give particle level 1, 30 to 59 level 2, 60 to
        // 119 level 3, and 120 and up level 4.
        int scale = score / 30;

        switch (scale)
        {
            case 0:
                return EnemyObj.PARTICLE_LV_1;
            case 1:
                return EnemyObj.PARTICLE_LV_2;
            case 2:
            case 3:
                return EnemyObj.PARTICLE_LV_3;
            default:
                return EnemyObj.PARTICLE_LV_4;
        }
    }

    private void SendRankingScore(int score)
    {
        if (LobiCoreBridge.IsReady())
        {
            // Sends under the ranking key gunfight, passing this object's name and
            // SendRankingCallback so that the reply comes back to this component.
            LobiRankingAPIBridge.SendRanking(this.name, "SendRankingCallback", "gunfight", score);
        }
    }

    private void GetRankingList()
    {
        if (LobiCoreBridge.IsReady())
        {
            LobiRankingBridge.PresentRanking();
        }
    }

    /// <summary>
    /// Only logs the ranking reply.
    /// </summary>
    private void SendRankingCallback(string message)
    {
        Debug.Log(message);
    }

    public void AdBannerDisp(bool isDisp)
    {
        if (isDisp)
        {
            AdMobManager.instance.show();
        }
        else
        {
            AdMobManager.instance.hide();
        }
    }

    public void AdInterstitialDisp()
    {
        // Sets a saved flag for a full-screen ad only when the language flag is 1; no ad is shown
        // from here.
        if (PlayerPrefs.GetInt("isLanguageJP") == 1)
        {
            PlayerPrefs.SetInt("isShowFullAd", 1);
        }
    }

    private void DeleteSaveData()
    {
        // Clears every saved key, including hiscore, totalscore, playerlv and selEnemy.
        PlayerPrefs.DeleteAll();
    }
}
