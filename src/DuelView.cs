/*
 * Runs the duel-mode scene as a step machine: Start spawns Nyango, creates the timers, freezes the
 * background and sets dv_step to DV_STEP_PLAY, and Update then runs one case of the dv_step switch
 * each frame. In play, a BossBattle object is spawned and polled until it reports its result; a
 * win waits two seconds and starts the next wave, and a loss goes through TimerEnd into a timed
 * settle chain that ends with the result board, score and hiscore text and a ranking submission.
 * All timed steps share stepTimer: each step sets it just before switching to a step that polls
 * IsEnd. dv_step is public, and this class never assigns DV_STEP_INIT, DV_STEP_READY_WAIT,
 * DV_STEP_PAUSE_INIT or DV_STEP_BACK_TITLE, so those steps begin only when another object writes
 * the field. Other objects also drive the round through the public methods HitTarget, MissTouch,
 * SuddenDeath, SetScore and makeBulletHole.
 */
using UnityEngine;

using Kayac.Lobi.SDK;

public class DuelView : MonoBehaviour {
	/// <summary>
	/// Sets the length of the three per-target object arrays and caps bullet holes per round,
	/// because shotCnt is reset only in DV_STEP_INIT.
	/// </summary>
	public const int NUM_OF_MAX_TARGET = 16;
	public const float TIME_DV_STEP_READY_WAIT	= 1.0f;
	/// <summary>
	/// Durations in seconds, passed to stepTimer.Set by the step that comes before the step they
	/// time.
	/// </summary>
	public const float TIME_DV_STEP_PLAY_FIRST	= 0.1f;
	public const float TIME_DV_STEP_BOSS_BREAK_WAIT	= 2.0f;
	public const float TIME_DV_STEP_SETTLE		= 1.0f;
	public const float TIME_DV_STEP_SETTLE_ZOOM_IN	= 0.1f;
	public const float TIME_DV_STEP_SETTLE_EFFECT	= 2.0f;
	public const float TIME_DV_STEP_SETTLE_RESULT_WAIT= 2.0f;
	
	public const int NUM_OF_MAX_COMBO_COUNT = 8;
	public const int NYANGO_SHOUT_FEVER_CNT = 3;
	/// <summary>
	/// SCORE and HISCORE are indexes into scoreText, and NUM_OF_SCORE is that array's length.
	/// </summary>
	public const int SCORE = 0;
	public const int HISCORE = 1;
	public const int NUM_OF_SCORE = 2;
	/// <summary>
	/// SetScore clamps the running score to this value.
	/// </summary>
	public const int NUM_OF_SCORE_MAX = 9999;

	/// <summary>
	/// Step ids used by the Update switch; pause steps 13 to 17 and DV_STEP_BACK_TITLE are separate
	/// from the round flow 0 to 12.
	/// </summary>
	public const int DV_STEP_INIT				= 0;
	public const int DV_STEP_READY_WAIT			= 1;
	public const int DV_STEP_READY				= 2;
	public const int DV_STEP_PLAY_FIRST			= 3;
	public const int DV_STEP_PLAY				= 4;
	public const int DV_STEP_BOSS_BATTLE		= 5;
	public const int DV_STEP_BOSS_BATTLE_END	= 6;
	public const int DV_STEP_BOSS_SHOT_WAIT		= 7;
	public const int DV_STEP_SETTLE				= 8;
	public const int DV_STEP_SETTLE_ZOOM_IN		= 9;
	public const int DV_STEP_SETTLE_EFFECT		= 10;
	public const int DV_STEP_RESULT_WAIT		= 11;
	public const int DV_STEP_RESULT				= 12;
	public const int DV_STEP_PAUSE_INIT			= 13;
	public const int DV_STEP_PAUSE_FIRST		= 14;
	public const int DV_STEP_PAUSE				= 15;
	public const int DV_STEP_PAUSE_HELP			= 16;
	public const int DV_STEP_PAUSE_CREDIT		= 17;
	public const int DV_STEP_BACK_TITLE			= 18;

	// Prefab
	public GameObject nyangoPrefab;
	public GameObject bossBattlePrefab;
	public GameObject bulletHolePrefab;
	public GameObject markBreakParticlePrefab;
	public GameObject fadePrefab;
	public GameObject shoutTextPrefab;
	public GameObject resultPrefab;
	public GameObject countDownTimerPrefab;
	public GameObject stopwatchPrefab;
	public GameObject timePrefab;
	public GameObject scorePrefab;
	public GameObject grayMaskPrefab;
	public GameObject resultBoardPrefab;
	public GameObject retryBtnPrefab;
	public GameObject backMenuBtnPrefab;
	public GameObject twitterBearPrefab;
	public GameObject resultRankingBtnPrefab;
	public GameObject tumbleweedPrefab;

	public GameObject pauseBtnPrefab;
	public GameObject pauseBoardPrefab;
	public GameObject pauseBackBtnPrefab;
	public GameObject soundBGMBtnPrefab;
	public GameObject soundSEBtnPrefab;
	public GameObject helpBtnPrefab;
	public GameObject creditBtnPrefab;
	public GameObject pauseBackTitleBtnPrefab;
	public GameObject helpPopupPrefab;
	public GameObject helpPopup2Prefab;
	public GameObject creditPopupPrefab;
	public GameObject rankingBtnPrefab;
	public GameObject profileBtnPrefab;
	public GameObject semiBarrelPrefab;
	public GameObject gerenukBarrelPrefab;
	public GameObject tamaBarrelPrefab;

	// Object
	private GameObject[] enemyObj = new GameObject[NUM_OF_MAX_TARGET];
	/// <summary>
	/// bhObj and mbpObj are filled in shotCnt order by makeBulletHole; a miss leaves its mbpObj
	/// slot null.
	/// </summary>
	private GameObject[] bhObj = new GameObject[NUM_OF_MAX_TARGET];
	private GameObject[] mbpObj = new GameObject[NUM_OF_MAX_TARGET];
	private GameObject bossBtl;
	public GameObject shoutTextObj;
	public GameObject nyangoObj;

	// variable
	private int shotCnt;
	/// <summary>
	/// Current step of the Update switch; public so other objects can move the scene into pause,
	/// reset or title steps.
	/// </summary>
	public int dv_step;
	private GameObject comboText;
	private int score;
	/// <summary>
	/// Reset to zero when DV_STEP_READY runs.
	/// </summary>
	public float recordShotTime;
	public bool isAppearBossTarget;
	public bool isAppearFeint;
	public bool isHitTarget;
	public bool isMissTouch;
	/// <summary>
	/// This class only ever sets isNextWave to true; DV_STEP_PLAY reads it to decide whether to
	/// start a boss battle.
	/// </summary>
	public bool isNextWave;
	/// <summary>
	/// This class only assigns false here; WinnerAction, LooserAction and MoveCamera branch on it.
	/// </summary>
	private bool isWin;

	// FinalResult
	public GameObject twitterBearObj;

	/// <summary>
	/// Holds the two result text objects made by SetResultScore; DV_STEP_INIT destroys them.
	/// </summary>
	private GameObject[] scoreText = new GameObject[NUM_OF_SCORE];

	// Pause
	public GameObject pauseBtnObj;
	private GameObject pauseBoardObj;

	private GameObject barrelBearSObj;
	private GameObject barrelBearGObj;
	private GameObject barrelBearTObj;

	private GameObject helpPopupObj;
	private GameObject helpPopup2Obj;

	private GameObject creditPopupObj;

	/// <summary>
	/// One shared timer for every timed step, so only one countdown can be pending at a time.
	/// </summary>
	public TimeTrigger stepTimer;
	public TimeTrigger instanceTimer;
	public TimeTrigger enemyShotTimer;
	public CGoogleAnalytics ga;

	// Use this for initialization
	void Start () {
		// Starts in DV_STEP_PLAY with isNextWave true, so the first Update creates the boss battle
		// at once and the ready steps are skipped.
		ga.analytics.TrackSession(true);
		ga.analytics.TrackAppview("DuelView");

		AdMobManager.instance.hide();
		
		nyangoObj = (GameObject)Instantiate(nyangoPrefab);
		nyangoObj.GetComponent<NyangoObj>().setDuelModePos();

		stepTimer = new TimeTrigger();
		instanceTimer = new TimeTrigger();
		enemyShotTimer = new TimeTrigger();
		isNextWave = true;
		dv_step = DV_STEP_PLAY;
		isAppearBossTarget = false;
		isWin = false;

		// score
		GameObject obj = GameObject.Find("Score");
		// The scene must contain an object named Score; GameObject.Find returns null otherwise and
		// this line throws.
		obj.renderer.sortingLayerName = "PopupWin";
		obj.renderer.sortingOrder = 0;
		
		score = 0;
		
		if(comboText != null) {
			Destroy(comboText);
		}

		// Passing false sets all four ground scroll animations to speed zero, freezing the
		// background.
		BGAnimationControl(false);

		pauseBtnObj = (GameObject)Instantiate(pauseBtnPrefab);
		// The pause button exists from the start but is created disabled.
		pauseBtnObj.GetComponent<DuelPauseBtn>().SetBtnEnable(false);

		SoundManager.Instance.StopBGM();
	}

	void Init() {

	}

	// Update is called once per frame
	void Update () {
		// Fetched every frame but used only by DV_STEP_READY.
		Stopwatch stopwatch = stopwatchPrefab.GetComponent<Stopwatch>();

		switch(dv_step) {
		case DV_STEP_INIT:
			// Full round reset: disables pause, destroys every leftover round and result object,
			// recreates Nyango, zeroes the score and shot count, and goes back to DV_STEP_PLAY.
			pauseBtnObj.GetComponent<DuelPauseBtn>().SetBtnEnable(false);

			// 敵消滅
			for(int i = 0 ; i < NUM_OF_MAX_TARGET ; i++) {
				if(enemyObj != null) {
					Destroy(enemyObj[i]);
				}
			}

			// 偽猫、マウスは一から呼ぶこと
			if(nyangoObj != null) {
				nyangoObj.GetComponent<NyangoObj>().DeleteExplosionParts();
				Destroy(nyangoObj);
			}
			nyangoObj = (GameObject)Instantiate(nyangoPrefab);
			nyangoObj.GetComponent<NyangoObj>().setDuelModePos();

			// グレーマスク削除
			GameObject grayMask = GameObject.Find("GrayMask(Clone)");
			if(grayMask != null) {
				Destroy(grayMask);
			}
			GameObject rButton = GameObject.Find("DuelResultBoard(Clone)");
			if(rButton!=null) {
				Destroy(rButton);
			}
			GameObject rtButton = GameObject.Find("DuelRetryBtn(Clone)");
			if(rtButton!=null) {
				Destroy(rtButton);
			}
			GameObject bmButton = GameObject.Find("DuelBackTitleBtn(Clone)");
			if(bmButton!=null) {
				Destroy(bmButton);
			}
			GameObject rrButton = GameObject.Find("DuelResultRankingBtn(Clone)");
			if(rrButton!=null) {
				Destroy(rrButton);
			}
			// ツイッタークマ削除
			if(twitterBearObj != null) {
				Destroy(twitterBearObj);
			}
			// 判定テキスト削除
			GameObject jText = GameObject.Find("JudgeText(Clone)");
			if(jText!=null) {
				Destroy(jText);
			}
			// テキスト削除
			GameObject rText = GameObject.Find("ResultText(Clone)");
			if(rText!=null) {
				Destroy(rText);
			}

			// Resetting shotCnt lets makeBulletHole fill bhObj and mbpObj from slot 0 again after
			// the loops below have emptied them.
			shotCnt = 0;

			// コンテテキスト削除
			if(comboText != null) {
				Destroy(comboText);
			}
			
			score = 0;
			// Requires the Score object, as in Start; the shown value is reset to 0 along with the
			// field.
			GameObject obj = GameObject.Find("Score");
			obj.GetComponent<TextMesh>().text = score.ToString();
			for(int i = 0 ; i < NUM_OF_SCORE ; i++) {
				if(scoreText[i] != null) {
					Destroy(scoreText[i]);
				}
			}
			
			// BulletHole
			for(int i=0 ; i<NUM_OF_MAX_TARGET; i++) {
				if(bhObj[i] != null) {
					Destroy(bhObj[i]);
				}
			}
			//Particle 
			for(int i=0 ; i<NUM_OF_MAX_TARGET; i++) {
				if(mbpObj[i] != null) {
					Destroy(mbpObj[i]);
				}
			}
			
			// Boss
			isAppearFeint = false;
			// BossBattle's own cleanup calls run before its GameObject is destroyed.
			if(bossBtl != null) {
				bossBtl.GetComponent<BossBattle>().DestroyBoss();
				bossBtl.GetComponent<BossBattle>().InitBossTarget();
				bossBtl.GetComponent<BossBattle>().DestroyShoutImage();
				Destroy(bossBtl);
			}
			isAppearBossTarget = false;			isWin = false;
			isNextWave = true;
			// With isNextWave true, the next frame's DV_STEP_PLAY sees the destroyed bossBtl as
			// null and instantiates a new battle.
			dv_step = DV_STEP_PLAY;
			SoundManager.Instance.StopBGM();
			break;

		case DV_STEP_READY_WAIT:
			// Advances to DV_STEP_READY once stepTimer, set by whoever entered this step, has run
			// out.
			if(stepTimer.IsEnd() == true) {
				dv_step = DV_STEP_READY;
			}
			break;
		case DV_STEP_READY:
			// Pauses the stopwatch and starts a 0.1 s wait before play.
			recordShotTime = 0.0f;
			
			stopwatch.ChangeState(Stopwatch.StopwatchState.PAUSE);
			
			dv_step = DV_STEP_PLAY_FIRST;
			stepTimer.Set(TIME_DV_STEP_PLAY_FIRST);
			break;

		case DV_STEP_PLAY_FIRST:
			if(stepTimer.IsEnd() == true) {
				dv_step = DV_STEP_PLAY;
				isNextWave = true;
			}
			break;

		case DV_STEP_PLAY:
			// A new battle is instantiated only when bossBtl is null, so resuming from pause
			// reuses the existing one and goes straight back to DV_STEP_BOSS_BATTLE.
			if(isNextWave == true) {
				if(bossBtl == null) {
					bossBtl = (GameObject)Instantiate(bossBattlePrefab);
				}
				dv_step = DV_STEP_BOSS_BATTLE;
				
			}
			else {
				// touch
				int touchCount = Input.touchCount;
				// Only the first two touches are checked, and only in their Began phase, so a held
				// finger is not counted again on later frames.
				if(touchCount > 2) touchCount = 2;
				for(int i = 0 ; i < touchCount ; i++) {
					Touch touch = Input.GetTouch(i);
					if(touch.phase == TouchPhase.Began) {
						TargetTouchAction(touch.position);
					}
				}
			}
			break;

		case DV_STEP_BOSS_BATTLE:
			// The frame loop stays in the boss battle step until BossBattle reports BB_STEP_RESULT;
			// this class never sets that value itself, so the change has to come from BossBattle.
			if(bossBtl.GetComponent<BossBattle>().bb_step == BossBattle.BB_STEP_RESULT) {
				dv_step = DV_STEP_BOSS_BATTLE_END;
			}
			break;

		case DV_STEP_BOSS_BATTLE_END:
			// On a win, the battle object is destroyed and a 2 s wait starts; Unity completes the
			// Destroy at the end of the frame, so bossBtl compares equal to null when DV_STEP_PLAY
			// next runs and a new wave is spawned. Anything else counts as a timeout and enters
			// the settle chain.
			if(bossBtl.GetComponent<BossBattle>().IsWinBossBattle() == true) {
				// ボス倒したとき
				if(bossBtl != null) {
					bossBtl.GetComponent<BossBattle>().DestroyBoss();
					bossBtl.GetComponent<BossBattle>().InitBossTarget();
					Destroy(bossBtl);
				}
				nyangoObj.GetComponent<NyangoObj>().ChangeReadyPose();
				dv_step = DV_STEP_BOSS_SHOT_WAIT;
				stepTimer.Set(TIME_DV_STEP_BOSS_BREAK_WAIT);
			}
			else {
				// 時間切れ
				TimerEnd();
			}
			break;

		case DV_STEP_BOSS_SHOT_WAIT:
			// After the 2 s pause following a boss win, returns to play with a new wave requested.
			if(stepTimer.IsEnd() == true) {
				dv_step = DV_STEP_PLAY;
				isNextWave = true;
			}
			break;

		case DV_STEP_SETTLE:
			// Settle chain timing from HitTarget or TimerEnd: 1.0 s settle, then 0.1 s zoom-in,
			// then 2.0 s effect, then 2.0 s result wait, so the board appears after 3.1 s and the
			// buttons after 5.1 s.
			if(stepTimer.IsEnd() == true) {
				stepTimer.Set(TIME_DV_STEP_SETTLE_ZOOM_IN);
				dv_step = DV_STEP_SETTLE_ZOOM_IN;
			}
			break;

		case DV_STEP_SETTLE_ZOOM_IN:
			// 結果準備
			if(stepTimer.IsEnd() == true) {
				stepTimer.Set(TIME_DV_STEP_SETTLE_EFFECT);
				dv_step = DV_STEP_SETTLE_EFFECT;
			}
			break;

		case DV_STEP_SETTLE_EFFECT:
			if(stepTimer.IsEnd() == true) {
				// Shows the gray mask and result board, stops all sound effects and switches to
				// BGM index 4.
				Instantiate(grayMaskPrefab);
				Instantiate(resultBoardPrefab);
				stepTimer.Set(TIME_DV_STEP_SETTLE_RESULT_WAIT);
				dv_step = DV_STEP_RESULT_WAIT;
				
				// BGMストップ、結果BGM再生
				SoundManager.Instance.StopSE();
				SoundManager.Instance.StopBGM();
				SoundManager.Instance.PlayBGM(4);
			}
			break;

		case DV_STEP_RESULT_WAIT:
			// 結果表示
			if(stepTimer.IsEnd() == true) {
				// The ranking button is added only when the Lobi core is ready; retry and
				// back-to-menu buttons are always added.
				Instantiate(retryBtnPrefab);
				Instantiate(backMenuBtnPrefab);
				if (LobiCoreBridge.IsReady()) {
					Instantiate(resultRankingBtnPrefab);
				}

				dv_step = DV_STEP_RESULT;

				// Child 1 and child 2 of the bear prefab must carry the left and right foot
				// animations; their walk speed is set to five times normal.
				twitterBearObj = (GameObject)Instantiate(twitterBearPrefab);
				twitterBearObj.transform.GetChild(1).gameObject.GetComponent<Animation>()["EnemyLeftFoot@Move"].speed = 5.0f;
				twitterBearObj.transform.GetChild(2).gameObject.GetComponent<Animation>()["EnemyRightFoot@Move"].speed = 5.0f;
				// The bear receives the current round score, not the hiscore.
				twitterBearObj.GetComponent<DuelTwitterBearObj>().SetTweetScore(score);

				// 結果表示
				SetResultScore();

				AdBannerDisp(true);
			}
			break;

		case DV_STEP_RESULT:
			// If the bear is destroyed while the result step runs, it is recreated on the next
			// frame, with the same foot speeds but without SetTweetScore.
			if (twitterBearObj == null) {
				twitterBearObj = (GameObject)Instantiate(twitterBearPrefab);
				twitterBearObj.transform.GetChild(1).gameObject.GetComponent<Animation>()["EnemyLeftFoot@Move"].speed = 5.0f;
				twitterBearObj.transform.GetChild(2).gameObject.GetComponent<Animation>()["EnemyRightFoot@Move"].speed = 5.0f;
			}
			// Only the ranking button is checked here, using a mouse-button press turned into a
			// world point and a 2D overlap test.
			if(Input.GetMouseButtonDown(0)) {
				Vector3 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D col = Physics2D.OverlapPoint(tapPoint);

				if(col && col.transform.gameObject.name.Equals("DuelResultRankingBtn(Clone)")) {
					GetRankingList();
				}
			}
			break;
			
			// ポーズ
		case DV_STEP_PAUSE_INIT:
			// Pauses the boss battle first, which requires bossBtl to exist; the pause step is
			// therefore only valid during a battle.
			PauseTouchObj();

			pauseBoardObj = (GameObject)Instantiate(pauseBoardPrefab);
			Instantiate(grayMaskPrefab);
			
			dv_step = DV_STEP_PAUSE_FIRST;
			break;

		case DV_STEP_PAUSE_FIRST:
			// The pause buttons are created only after the pause board's opening animation stops,
			// polled once per frame.
			if(pauseBoardObj.GetComponent<Animation>().isPlaying == false) {
				Instantiate(pauseBackBtnPrefab);
				Instantiate(soundBGMBtnPrefab);
				Instantiate(soundSEBtnPrefab);
				Instantiate(helpBtnPrefab);
				Instantiate(creditBtnPrefab);
				Instantiate(pauseBackTitleBtnPrefab);
				Instantiate(rankingBtnPrefab);
				Instantiate(profileBtnPrefab);
				dv_step = DV_STEP_PAUSE;

				AdBannerDisp(true);
			}
			break;

		case DV_STEP_PAUSE:
			if(Input.GetMouseButtonDown(0)) {
				Vector3 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D col = Physics2D.OverlapPoint(tapPoint);
				
				// A single tap can match more than one check below; each check compares the hit
				// collider's object name with a clone name.
				if(col) {
					//ゲームに戻る
					GameObject ancol = col.transform.gameObject;
					if(ancol.name.Equals("OptionBackButton(Clone)")) {
						// Removes the pause UI and resumes the boss battle; going to DV_STEP_PLAY
						// with isNextWave still true leads back to DV_STEP_BOSS_BATTLE on the next
						// frame with the existing battle.
						BackGamePlay();

						pauseBtnObj.GetComponent<DuelPauseBtn>().SetBtnEnable(true);
						dv_step = DV_STEP_PLAY;

						AdBannerDisp(false);
					}
					//ヘルプボタン
					if(ancol.name.Equals("HelpButton(Clone)")) {
						// A second help popup is never opened while one exists, and the pause
						// buttons' colliders are turned off so taps can only hit the popup.
						if(helpPopupObj == null) {
							helpPopupObj = (GameObject)Instantiate(helpPopupPrefab);
							
							for (int i=0; i<helpPopupObj.transform.childCount; i++) {
								Transform childObj = helpPopupObj.transform.GetChild(i);
								if(childObj.GetComponent<TextMesh>() != null) {
									// Each text child of the popup is put on the PopupWin sorting
									// layer at order 13 so it draws above the board and buttons.
									childObj.renderer.sortingLayerName = "PopupWin";
									childObj.renderer.sortingOrder = 13;
									if(childObj.name.Equals("DispText_nor")) {
										childObj.GetComponent<TextMesh>().text = "Tap to destroy.";
									}
									if(childObj.name.Equals("DispText_hard")) {
										childObj.GetComponent<TextMesh>().text = "Tap several times to \n destroy.";
									}
									if(childObj.name.Equals("DispText_order")) {
										childObj.GetComponent<TextMesh>().text = "Tap same colored \n targets in the order \n left to right to \n destroy.";
									}
									if(childObj.name.Equals("DispText_fever")) {
										childObj.GetComponent<TextMesh>().text = "Tap to rush into bonus time.";
									}
									if(childObj.name.Equals("DispText_fake")) {
										childObj.GetComponent<TextMesh>().text = "Game will be over if it is \n tapped.";
									}
								}
							}
							
							SetPauseBtnEnable(false);
							ga.analytics.TrackEvent("uiAction", "buttonPress", "help", 1);
							
							dv_step = DV_STEP_PAUSE_HELP;
						}
					}
					//クレジットボタン
					if(ancol.name.Equals("CreditButton(Clone)") && creditPopupObj == null) {
						creditPopupObj = (GameObject)Instantiate(creditPopupPrefab);
						
						for (int i=0; i<creditPopupObj.transform.childCount; i++) {
							Transform childObj = creditPopupObj.transform.GetChild(i);
							if(childObj.GetComponent<TextMesh>() != null) {
								childObj.renderer.sortingLayerName = "PopupWin";
								childObj.renderer.sortingOrder = 13;
								if(childObj.name.Equals("DispText")) {
									childObj.GetComponent<TextMesh>().text = "[SOUND]\nDOVA-SYNDROME\n\n\n[STAFF]\nDIRECTION & PROGRAMING\nLannoren Telratra\nPLANNING & DESIGN\nDaltador Rennonia\nMOTION DESIGN\nZenvevel Cyvivio";
								}
							}
						}
						
						SetPauseBtnEnable(false);
						dv_step = DV_STEP_PAUSE_CREDIT;
					}
					//プロフィール
					if(ancol.name.Equals("ProfileButton(Clone)")) {
						// Profile and ranking open Lobi screens while the scene stays in the pause
						// step.
						LobiCoreBridge.PresentProfile();
					}
					//ランキング
					if(ancol.name.Equals("RankingButton(Clone)")) {
						LobiRankingBridge.PresentRanking();
					}
				}
			}
			break;
			
			// ヘルプ
		case DV_STEP_PAUSE_HELP:
			if(Input.GetMouseButtonDown(0)) {
				Vector3 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D col = Physics2D.OverlapPoint(tapPoint);
				
				if(col) {
					//ヘルプポップアップ
					GameObject ancol = col.transform.gameObject;
					// Tapping the first help page opens page two and slides the first page out;
					// its collider is turned off at once so it cannot be tapped again during the
					// 0.5 s before Destroy removes it.
					if(ancol.name.Equals("HelpPopup(Clone)") && helpPopup2Obj == null) {
						helpPopup2Obj = (GameObject)Instantiate(helpPopup2Prefab);
						
						for (int i=0; i<helpPopup2Obj.transform.childCount; i++) {
							Transform childObj = helpPopup2Obj.transform.GetChild(i);
							if(childObj.GetComponent<TextMesh>() != null) {
								childObj.renderer.sortingLayerName = "PopupWin";
								childObj.renderer.sortingOrder = 13;
								if(childObj.name.Equals("DispText_dynamite")) {
									childObj.GetComponent<TextMesh>().text = "Tap to destroy. \n(Game will be over if it \n hits Nyango.)";
								}
								if(childObj.name.Equals("DispText_balloon")) {
									childObj.GetComponent<TextMesh>().text = "The time will be extended \n when the target icon is \n destroyed by tapping.";
								}
								if(childObj.name.Equals("DispText_bb")) {
									childObj.GetComponent<TextMesh>().text = "Game-set when the \n target icon is tapped.";
								}
							}
						}
						helpPopupObj.GetComponent<Animation>().Play( "Popup@MoveOut");
						helpPopupObj.collider2D.enabled = false;
						Destroy(helpPopupObj, 0.5f);
					}
					//ヘルプポップアップ2
					if(ancol.name.Equals("HelpPopup2(Clone)")) {
						SetPauseBtnEnable(true);
						helpPopup2Obj.GetComponent<Animation>().Play( "Popup@MoveOut");
						helpPopup2Obj.collider2D.enabled = false;
						Destroy(helpPopup2Obj, 0.5f);
						dv_step = DV_STEP_PAUSE;
					}
				}
			}
			break;
			
			// クレジット
		case DV_STEP_PAUSE_CREDIT:
			if(Input.GetMouseButtonDown(0)) {
				Vector3 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Collider2D col = Physics2D.OverlapPoint(tapPoint);
				
				if(col) {
					//クレジットポップアップ
					GameObject ancol = col.transform.gameObject;
					// Closing the credit popup follows the help popup pattern: buttons re-enabled,
					// slide-out, collider off, destroyed after 0.5 s.
					if(ancol.name.Equals("CreditPopup(Clone)")) {
						SetPauseBtnEnable(true);
						creditPopupObj.GetComponent<Animation>().Play( "Popup@MoveOut");
						creditPopupObj.collider2D.enabled = false;
						Destroy(creditPopupObj, 0.5f);
						dv_step = DV_STEP_PAUSE;
					}
				}
			}
			break;

			// タイトルへ
		case DV_STEP_BACK_TITLE:
			// Starts a 1 s fade to the title scene, hides the banner and raises the interstitial
			// flag; Destroy(this) removes only this component, so the step runs once.
			FadeManager.Instance.LoadLevel("TitleView", 1.0f);
			
			SoundManager.Instance.StopBGM();
			
			AdBannerDisp(false);
			AdInterstitialDisp();

			Destroy(this);
			break;
		}
	}
	
	private void TargetTouchAction(Vector3 touch) {
		Vector3 tapPoint = Camera.main.ScreenToWorldPoint(touch);
		Collider2D col = Physics2D.OverlapPoint(tapPoint);
		
		if(col) {	
		}
	}

	/// <summary>
	/// Ends the round as a loss: Nyango is set to the explosion status and the same settle chain as
	/// a timeout follows.
	/// </summary>
	public void SuddenDeath() {
		// nyangoLose is fixed at 1, so only the second case runs and Nyango always explodes.
		int nyangoLose = 1;
		switch(nyangoLose) {
			case 0:
				nyangoObj.GetComponent<NyangoObj>().charStatus = NyangoObj.CHARA_STATUS_LOSE_FLYING_AWAY;
				break;
			
			case 1:
				nyangoObj.GetComponent<NyangoObj>().charStatus = NyangoObj.CHARA_STATUS_LOSE_EXPLOSION;
				break;
		}

		TimerEnd();
		
	}
	
	/// <summary>
	/// Resumes the stopwatch, removes the battle fade if present, applies the winner pose, clears
	/// the round flags and starts the 1 s settle timer.
	/// </summary>
	public void HitTarget() {
		Stopwatch stopwatch = stopwatchPrefab.GetComponent<Stopwatch>();
		stopwatch.ChangeState(Stopwatch.StopwatchState.PLAY);
		
		// タイマーストップ
		GameObject battleFade = GameObject.Find("BattleFade(Clone)");
		if(battleFade != null) {
			Fade fade = battleFade.GetComponent<Fade>();
			fade.FadeDestroy();
		}
		
		WinnerAction();
		
		isHitTarget = false;
		isMissTouch = false;
		isAppearBossTarget = false;
		dv_step = DV_STEP_SETTLE;
		stepTimer.Set(TIME_DV_STEP_SETTLE);
	}
	
	/// <summary>
	/// Same ending as HitTarget, but the stopwatch is left as it is and WinnerAction is not called.
	/// </summary>
	public void TimerEnd() {
		// バトルフェードがあれば、消す
		GameObject battleFade = GameObject.Find("BattleFade(Clone)");
		if(battleFade != null) {
			Fade fade = battleFade.GetComponent<Fade>();
			fade.FadeDestroy();
		}
		
		isHitTarget = false;
		isMissTouch = false;
		isAppearBossTarget = false;
		dv_step = DV_STEP_SETTLE;
		stepTimer.Set(TIME_DV_STEP_SETTLE);
	}
	
	public void WinnerAction() {
		// Only a win changes Nyango's status here; otherwise its status is left alone.
		if(isWin) {
			// 勝者
			nyangoObj.GetComponent<NyangoObj>().charStatus = NyangoObj.CHARA_STATUS_WIN_POSE;
		}
		else {
			// 猫ちゃん次へ
		}
	}
	
	public void LooserAction() {
		if(isWin) {
			// 敗者
		}
		else {
			// 猫ちゃん撃たれる
			// Random.Range with integer bounds excludes the upper bound, so nyangoLose is 0 or 1 and
			// both cases can occur.
			int nyangoLose = Random.Range(0,2);
			switch(nyangoLose) {
				case 0:
				nyangoObj.GetComponent<NyangoObj>().charStatus = NyangoObj.CHARA_STATUS_LOSE_FLYING_AWAY;
				break;
				
				case 1:
				nyangoObj.GetComponent<NyangoObj>().charStatus = NyangoObj.CHARA_STATUS_LOSE_DIG;
				break;
			}
		}
	}
	
	public void MissTouch() {
		// HitTarget sets isMissTouch back to false before returning, so the flag is only true
		// while HitTarget runs.
		isMissTouch = true;
		HitTarget();
	}

	// ズーム
	public void MoveCamera() {
		// Zooms toward the winner or loser by passing isWin to the camera; does nothing if no
		// object named "Main Camera" exists.
		GameObject camera = GameObject.Find("Main Camera");
		if(camera != null) {
			MainCamera main = camera.GetComponent<MainCamera> ();
			main.ZoomChara(isWin);
		}
	}

	public void DoBlur(bool isBlur) {
		// Forwards the blur flag to MainCamera on "Main Camera", and does nothing if that object
		// is absent.
		GameObject camera = GameObject.Find("Main Camera");
		if(camera != null) {
			MainCamera main = camera.GetComponent<MainCamera> ();
			main.DoBlur(isBlur);
		}
	}

	// 弾痕
	public void makeBulletHole(Vector3 pos, bool isHit) {
		// Each call uses the next slot: after 16 calls, slots 0 to 15 are full and later calls do
		// nothing until DV_STEP_INIT resets shotCnt. The z position is forced to 0.
		if(shotCnt < NUM_OF_MAX_TARGET) {
			bhObj[shotCnt]			= (GameObject)Instantiate(bulletHolePrefab);
			bhObj[shotCnt].transform.position = new Vector3(
				pos.x, 
				pos.y, 
				0.0f);

			// パーティクル
			if(isHit) {
				// The break particle is made only on a hit, so a miss leaves its mbpObj slot null.
				mbpObj[shotCnt] = (GameObject)Instantiate(markBreakParticlePrefab);
				mbpObj[shotCnt].transform.position = new Vector3(
					pos.x, 
					pos.y, 
					0.0f);
			}
		
			shotCnt++;
		}
	}
	
	// SCORE
	public int GetScore() {
		return score;
	}

	// スコア加算
	public void SetScore(int addNum) {
		// Adds and clamps only from above: 9990 plus 20 gives 10010, which is stored and shown as
		// 9999; a negative addNum is added without a lower bound.
		score += addNum;
		if(score > NUM_OF_SCORE_MAX) {
			score = NUM_OF_SCORE_MAX;
		}

		GameObject objScore = GameObject.Find("Score");
		objScore.GetComponent<TextMesh>().text = score.ToString();
	}

	private void SetResultScore() {
		// スコア
		scoreText[SCORE] = (GameObject)Instantiate(scorePrefab);
		scoreText[SCORE].transform.position = new Vector3(
			0.55f, 
			1.4f, 
			-1.0f);
		scoreText[SCORE].renderer.sortingLayerName = "PopupWin";
		scoreText[SCORE].renderer.sortingOrder = 2;
		scoreText[SCORE].GetComponent<Animation>().Play( "ResultScore@Scaling");
		scoreText[SCORE].GetComponent<TextMesh>().text = score.ToString();
		
		// ハイスコア
		scoreText[HISCORE] = (GameObject)Instantiate(scorePrefab);
		scoreText[HISCORE].transform.position = new Vector3(
			0.55f, 
			-0.2f, 
			-1.0f);
		scoreText[HISCORE].renderer.sortingLayerName = "PopupWin";
		scoreText[HISCORE].renderer.sortingOrder = 2;

		// PlayerPrefs.GetInt returns 0 for a missing key. A stored 120 with a score of 150 saves
		// and shows 150 with the scaling animation; a score of 100 keeps and shows 120. A tie does
		// not overwrite.
		int hiscore = PlayerPrefs.GetInt ("dual_hiscore");
		if(hiscore < score) {
			PlayerPrefs.SetInt("dual_hiscore", score); 
			hiscore = score;
			scoreText[HISCORE].GetComponent<Animation>().Play( "ResultScore@Scaling");
		}
		// The ranking receives the best score so far, not this round's score.
		SendRankingScore(hiscore);
		scoreText[HISCORE].GetComponent<TextMesh>().text = hiscore.ToString();
	}
	
	// リザルトボタン有効無効
	public void SetResultBtnEnable(bool isEnable) {
		// Toggles the colliders of the result buttons found by clone name; buttons that are not
		// present are skipped.
		GameObject retryBtn = GameObject.Find("DuelRetryBtn(Clone)");
		GameObject backTBtn = GameObject.Find("DuelBackTitleBtn(Clone)");
		GameObject resultRankingBtn = GameObject.Find("DuelResultRankingBtn(Clone)");
		if(isEnable) {
			if(retryBtn != null) {
				retryBtn.collider2D.enabled = true;
			}
			if(backTBtn != null) {
				backTBtn.collider2D.enabled = true;
			}
			if(resultRankingBtn != null) {
				resultRankingBtn.collider2D.enabled = true;
			}
		}
		else {
			if(retryBtn != null) {
				retryBtn.collider2D.enabled = false;
			}
			if(backTBtn != null) {
				backTBtn.collider2D.enabled = false;
			}
			if(resultRankingBtn != null) {
				resultRankingBtn.collider2D.enabled = false;
			}
		}
	}
	
	public void BackGamePlay() {
		// グレーマスク削除
		GameObject grayMask = GameObject.Find("GrayMask(Clone)");
		if(grayMask != null) {
			Destroy(grayMask);
		}
		//ポーズ時のものを一括削除
		pauseBoardObj = GameObject.Find("PauseBoard(Clone)");
		if(pauseBoardObj!=null) {
			Destroy(pauseBoardObj);
		}
		GameObject backButton = GameObject.Find("OptionBackButton(Clone)");
		if(backButton!=null) {
			Destroy(backButton);
		}
		GameObject bgmButton = GameObject.Find("BGMButton(Clone)");
		if(bgmButton!=null) {
			Destroy(bgmButton);
		}
		GameObject seButton = GameObject.Find("SEButton(Clone)");
		if(seButton!=null) {
			Destroy(seButton);
		}
		GameObject helpButton = GameObject.Find("HelpButton(Clone)");
		if(helpButton!=null) {
			Destroy(helpButton);
		}
		GameObject creditButton = GameObject.Find("CreditButton(Clone)");
		if(creditButton!=null) {
			Destroy(creditButton);
		}
		GameObject backTitleBtn = GameObject.Find("DuelPauseBackTitleBtn(Clone)");
		if(backTitleBtn!=null) {
			Destroy(backTitleBtn);
		}
		GameObject profileBtn = GameObject.Find("ProfileButton(Clone)");
		if(profileBtn!=null) {
			Destroy(profileBtn);
		}
		GameObject rankingBtn = GameObject.Find("RankingButton(Clone)");
		if(rankingBtn!=null) {
			Destroy(rankingBtn);
		}
		
		// タッチオブジェを被せる
		RestartTouchObj();
	}



	/*
	 * ポーズ機構
	 * 
	 * */

	// タッチオブジェ被せる
	private void PauseTouchObj() {
		// Pause and resume are delegated to BossBattle, and both need bossBtl to still exist.
		bossBtl.GetComponent<BossBattle>().PauseBossBattle();
	}
	// タッチオブジェ撤去
	private void RestartTouchObj() {
		bossBtl.GetComponent<BossBattle>().RestartBossBattle();
	}
	
	// ポーズボタンの有効化/無効化
	public void SetPauseBtnEnable(bool isEnable) {
		// Turns the pause menu's button colliders on or off so that only the open popup can
		// receive taps.
		GameObject backButton = GameObject.Find("OptionBackButton(Clone)");
		GameObject bgmButton = GameObject.Find("BGMButton(Clone)");
		GameObject seButton = GameObject.Find("SEButton(Clone)");
		GameObject helpButton = GameObject.Find("HelpButton(Clone)");
		GameObject creditButton = GameObject.Find("CreditButton(Clone)");
		GameObject profileBtn = GameObject.Find("ProfileButton(Clone)");
		GameObject rankingBtn = GameObject.Find("RankingButton(Clone)");

		if(isEnable) {
			if(backButton != null) {
				backButton.collider2D.enabled = true;
			}
			if(bgmButton != null) {
				bgmButton.collider2D.enabled = true;
			}
			if(seButton != null) {
				seButton.collider2D.enabled = true;
			}
			if(helpButton != null) {
				helpButton.collider2D.enabled = true;
			}
			if(creditButton != null) {
				creditButton.collider2D.enabled = true;
			}
			if(profileBtn != null) {
				profileBtn.collider2D.enabled = true;
			}
			if(rankingBtn != null) {
				rankingBtn.collider2D.enabled = true;
			}
		}
		else {
			if(backButton != null) {
				backButton.collider2D.enabled = false;
			}
			if(bgmButton != null) {
				bgmButton.collider2D.enabled = false;
			}
			if(seButton != null) {
				seButton.collider2D.enabled = false;
			}
			if(helpButton != null) {
				helpButton.collider2D.enabled = false;
			}
			if(creditButton != null) {
				creditButton.collider2D.enabled = false;
			}
			if(profileBtn != null) {
				profileBtn.collider2D.enabled = false;
			}
			if(rankingBtn != null) {
				rankingBtn.collider2D.enabled = false;
			}
		}
	}

	public void BGAnimationControl(bool isStartMove) {
		//BGアニメーション開始
		GameObject bgGround1 = GameObject.Find ("BGAnime_ground_front");
		GameObject bgGround2 = GameObject.Find ("BGAnime_ground_front2");
		GameObject bgGround3 = GameObject.Find ("BGAnime_ground_mid");
		GameObject bgGround4 = GameObject.Find ("BGAnime_ground_mid2");
		if (isStartMove) {
			bgGround1.GetComponent<Animation>() ["BGGroundFro1@move"].speed = 0.5f;
			bgGround2.GetComponent<Animation>() ["BGGroundFro2@move"].speed = 0.5f;
			bgGround3.GetComponent<Animation>() ["BGGroundMid1@move"].speed = 0.5f;
			bgGround4.GetComponent<Animation>() ["BGGroundMid2@move"].speed = 0.5f;
		} else {
			bgGround1.GetComponent<Animation>() ["BGGroundFro1@move"].speed = 0.0f;
			bgGround2.GetComponent<Animation>() ["BGGroundFro2@move"].speed = 0.0f;
			bgGround3.GetComponent<Animation>() ["BGGroundMid1@move"].speed = 0.0f;
			bgGround4.GetComponent<Animation>() ["BGGroundMid2@move"].speed = 0.0f;
		}
	}	
	
	public void DispShotTime(bool isNyangoShot) {
		// Does nothing when no boss battle exists.
		if (bossBtl == null) {
			return;
		}
		if(isNyangoShot) {
			// No Nyango shot time is shown for a three-target battle.
			if(bossBtl.GetComponent<BossBattle>().battleType == BossBattle.BATTLE_TYPE_TARGET_3) {
				//16連射
				return;
			}
			bossBtl.GetComponent<BossBattle>().DispNyangoShotTime();
		}
		else {
			bossBtl.GetComponent<BossBattle>().DispBossShotTime();
		}
	}
	


	// ランキング送信
	private void SendRankingScore(int score) {
		// Submits to the "duel" board only when the Lobi core is ready, passing this object's name
		// and the method name SendRankingCallback so the result can be sent back by name.
		if (LobiCoreBridge.IsReady()) {
			LobiRankingAPIBridge.SendRanking(this.name, "SendRankingCallback", "duel", score);
		}
	}
	
	// ランキングリスト取得
	private void GetRankingList() {
		if (LobiCoreBridge.IsReady()) {
			LobiRankingBridge.PresentRanking();
		}
	}
	
	// ランキング送信（コールバック
	private void SendRankingCallback(string message) {
		// The ranking reply is only written to the log.
		Debug.Log(message);
	}

	// リザルト情報表示/非表示
	public void AdBannerDisp(bool isDisp) {
		// Shows the ad banner on true and hides it on false; the result step, pause menu and exits
		// call it.
		if(isDisp) {
			AdMobManager.instance.show ();
		} else {
			AdMobManager.instance.hide ();
		}
	}

	// Interstitial表示
	public void AdInterstitialDisp() {
		// Shows no ad itself; it sets the isShowFullAd flag, and only when isLanguageJP is stored
		// as 1.
		if (PlayerPrefs.GetInt ("isLanguageJP") == 1) {
			PlayerPrefs.SetInt ("isShowFullAd", 1);
		}
	}

	// セーブデータ削除
	private void DeleteSaveData() {
		// Deletes every PlayerPrefs key, including dual_hiscore and the ad flags.
		PlayerPrefs.DeleteAll();
		
	}
}
