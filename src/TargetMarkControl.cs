/*
 * Runs a round's waves of targets for the GameView found at Start. SetNextTarget picks a wave
 * type: fever once GameView's combo count reaches its maximum, otherwise LotteryAppearType. It
 * then clones TargetMarks into targetObj slots and asks GameView for the enemies tied to those
 * slots. Update runs the feint and fever timers, refills slots during fever and adds the big
 * bear's mark. When only fake marks are left, it clears the wave and sets gameView.isNextWave.
 * CheckHitTarget turns a tapped object into a slot index or a negative code, breaking and scoring
 * as it goes; FinishGame freezes everything, and InitGame clears it for another StartGame.
 */
using UnityEngine;

/// <summary>
/// Puts up the waves of targets of the gunfight and the enemies tied to them, and judges the taps
/// on them. A target's id is its slot (0 to 15), and an enemy is tied to a target by that id.
/// </summary>
public class TargetMarkControl : MonoBehaviour
{
	/* 出現タイプ */
	public const int APPEAR_TYPE_NORMAL = 0;	// 通常
	public const int APPEAR_TYPE_MULTI = 1;		// 複数
	public const int APPEAR_TYPE_HARD = 2;		// 連打
	public const int APPEAR_TYPE_ORDER = 3;		// 順番
	public const int APPEAR_TYPE_FAKE = 4;		// にせもの
	public const int APPEAR_TYPE_MOVING = 5;	// 移動
	public const int APPEAR_TYPE_FEINT = 6;		// フェイント
	public const int APPEAR_TYPE_FEVER = 7;		// フィーバー
	public const int APPEAR_TYPE_BALLOON = 8;	// 時間回復
	public const int APPEAR_TYPE_BIG_BEAR = 9;	// ビッグベア

	public const int SCORE_APPEAR_LV_1 = 5;		// 連打、にせもの、フェイントが出るスコア
	public const int SCORE_APPEAR_LV_2 = 10;	// 順番、移動、時間回復、ダイナマイトが出るスコア
	public const float FEVER_TIME = 5.0f;		// フィーバータイムの長さ(秒)
	public const int NUM_OF_BIG_BEAR_TARGET = 3;	// ビッグベア上のターゲット数

	public GameObject targetMarkPrefab;			// ターゲット
	public GameObject fakeMarkPrefab;			// フェイント
	public GameObject bbTargetMarkPrefab;		// ビッグベアのマーク
	public GameObject dynamitePrefab;			// ダイナマイト
	public GameObject timeRecoveryPrefab;		// 時間回復
	public GameObject valuationTextPrefab;		// 評価テキスト

	protected GameObject env;
	private GameView gameView;

	/// <summary>
	/// Indexed by slot id, with null meaning no mark there; the same id ties a slot to the enemy
	/// GameView spawned for it.
	/// </summary>
	private GameObject[] targetObj = new GameObject[GameView.NUM_OF_MAX_TARGET];
	private GameObject fakeMarkObj;
	private GameObject bbTargetMarkObj;
	private GameObject dynamiteObj;
	private GameObject timeRecoveryObj;

	/// <summary>
	/// This is -1 before the first wave and after InitGame; LotteryAppearType compares against it
	/// to avoid repeating a type.
	/// </summary>
	private int appearType = -1;
	private bool isWaveOpen;				// 波のターゲットが出ている
	private bool isFinish;
	private bool isBigBearDone;
	private bool isFeverStart;				// 次のフレームでフィーバーのターゲットを並べる
	private float feverStartTime;
	/// <summary>
	/// A negative value means no feint is pending; a feint wave sets it from
	/// GameView.AfterFeintTargetAppearTime.
	/// </summary>
	private float feintTime = -1;			// フェイントの後にターゲットを出すまでの時間
	private float feverTime;				// フィーバーの残り時間

	/// <summary>
	/// Update does nothing while this is false; StartGame sets it, and FinishGame and InitGame
	/// clear it.
	/// </summary>
	public bool isWorkTimer;
	public bool isFever;

	void Start ()
	{
		// The scene needs an object named BackGround carrying GameView, because every later step
		// reads gameView.
		env = GameObject.Find("BackGround");
		if (env != null)
		{
			gameView = env.GetComponent<GameView>();
		}
	}

	void Update ()
	{
		// ポーズ中と終了後は何もしない
		if (isFinish || !isWorkTimer)
		{
			return;
		}

		/* フェイントの後のターゲット */
		if (feintTime >= 0)
		{
			feintTime -= Time.deltaTime;
			// This fires once, on the frame the countdown drops below zero: the fake mark goes,
			// one normal target and its enemy appear, and the wave opens so that it can clear.
			if (feintTime < 0)
			{
				Destroy(fakeMarkObj);
				PutNormalTarget(TargetMark.TARGET_TYPE_NOR, EnemyObj.ENEMY_TYPE_NORMAL);
				isWaveOpen = true;
			}
		}

		/* フィーバータイム */
		if (isFever)
		{
			feverTime -= Time.deltaTime;
			if (feverTime <= 0)
			{
				// Returning at once keeps anything else from running on the frame fever ends.
				FinishFever();
				return;
			}
		}

		// 敵が消えた次のフレームで、ターゲットと敵を全部に並べる
		if (isFeverStart)
		{
			// Time.time is fixed within a frame, so the strict comparison holds only on a later
			// frame than the tap that set feverStartTime.
			if (Time.time > feverStartTime)
			{
				isFeverStart = false;
				for (int i = 0; i < GameView.NUM_OF_MAX_TARGET; i++)
				{
					// Slots that still hold a mark or a tied enemy are skipped, so nothing is
					// doubled.
					if (targetObj[i] == null && !gameView.CheckEnemyConnectedTargetId(i))
					{
						MakeTarget(i, TargetMark.TARGET_TYPE_NOR);
					}
				}
				gameView.InstanceEnemyAllGenerator();
			}
			// Returning here keeps the fever refill and the wave-clear check out of the same
			// frame.
			return;
		}

		if (isFever)
		{
			/* 壊したターゲットと敵を戻す */
			for (int i = 0; i < GameView.NUM_OF_MAX_TARGET; i++)
			{
				// On every frame of fever, each slot emptied by a break gets a new mark and a
				// fever enemy.
				if (targetObj[i] == null && !gameView.CheckEnemyConnectedTargetId(i))
				{
					MakeTarget(i, TargetMark.TARGET_TYPE_NOR);
					gameView.InstanceEnemyFeverGenerator(i);
				}
			}
			return;
		}

		// The big bear's mark is added once GameView reports it, 1 unit to the right of the bear's
		// position.
		if (appearType == APPEAR_TYPE_BIG_BEAR && bbTargetMarkObj == null && gameView.IsAppearBossTarget())
		{
			bbTargetMarkObj = (GameObject)Instantiate(bbTargetMarkPrefab);
			bbTargetMarkObj.transform.position = gameView.GetBigBearPos() + new Vector3(1.0f, 0.0f, 0.0f);
		}

		// isWaveOpen goes false first so that this runs once per wave; ClearTargets(true) also
		// removes any fake mark left over.
		if (isWaveOpen && IsWaveCleared())
		{
			isWaveOpen = false;
			ClearTargets(true);
			gameView.isNextWave = true;
		}
	}

	/* ゲーム開始 */
	public void StartGame()
	{
		isWorkTimer = true;
		isFinish = false;
		SetNextTarget();
	}

	/* 次の波を抽選して出す */
	public void SetNextTarget()
	{
		// After FinishGame, no new wave starts.
		if (isFinish)
		{
			return;
		}

		int type;
		if (gameView.GetComboCount() >= GameView.NUM_OF_MAX_COMBO_COUNT)
		{
			type = APPEAR_TYPE_FEVER;
		}
		else
		{
			type = LotteryAppearType();
		}
		appearType = type;
		// This stays true until InitGame, so the big bear comes at most once per round.
		isBigBearDone = isBigBearDone || type == APPEAR_TYPE_BIG_BEAR;
		isWaveOpen = true;

		switch (type)
		{
			case APPEAR_TYPE_NORMAL:
				PutNormalTarget(TargetMark.TARGET_TYPE_NOR, EnemyObj.ENEMY_TYPE_NORMAL);
				break;
			case APPEAR_TYPE_MULTI:
				// Random.Range with ints excludes its upper bound, so a multi wave has 2 to 4
				// targets.
				for (int i = Random.Range(2, 5); i > 0; i--)
				{
					PutNormalTarget(TargetMark.TARGET_TYPE_NOR, EnemyObj.ENEMY_TYPE_NORMAL);
				}
				break;
			case APPEAR_TYPE_HARD:
				PutNormalTarget(TargetMark.TARGET_TYPE_BARRAGE_3, EnemyObj.ENEMY_TYPE_SHIELD);
				break;
			case APPEAR_TYPE_ORDER:
				{
					// 同じ色を横一列に3つ、左から壊す
					int color = Random.Range(0, 3);
					// color (0 to 2) offsets both TARGET_TYPE_SHIELD_B and ENEMY_TYPE_ORDER_B, so
					// target and enemy share a color. MOVE_TYPE_POS_A + i sends each of the three
					// enemies to a different spot.
					int first = FreeRow();
					for (int i = 0; i < 3; i++)
					{
						MakeTarget(first + i, TargetMark.TARGET_TYPE_SHIELD_B + color);
						gameView.InstanceEnemyGenerator(first + i, EnemyObj.ENEMY_TYPE_ORDER_B + color, EnemyObj.MOVE_TYPE_POS_A + i);
					}
				}
				break;
			case APPEAR_TYPE_FAKE:
				// One or two normal targets come first, then a fake mark in a further free slot.
				for (int i = Random.Range(1, 3); i > 0; i--)
				{
					PutNormalTarget(TargetMark.TARGET_TYPE_NOR, EnemyObj.ENEMY_TYPE_NORMAL);
				}
				MakeTarget(FreeSlot(), TargetMark.TARGET_TYPE_FAKE);
				break;
			case APPEAR_TYPE_MOVING:
				// The enemy type is ENEMY_TYPE_MOVING or the one after it.
				PutNormalTarget(TargetMark.TARGET_TYPE_MOVING, EnemyObj.ENEMY_TYPE_MOVING + Random.Range(0, 2));
				break;
			case APPEAR_TYPE_FEINT:
				// No targets exist yet, so the wave stays closed until Update's feint countdown
				// opens it; an open empty wave would count as cleared.
				isWaveOpen = false;
				fakeMarkObj = (GameObject)Instantiate(fakeMarkPrefab);
				feintTime = gameView.AfterFeintTargetAppearTime();
				break;
			case APPEAR_TYPE_FEVER:
				MakeTarget(FreeSlot(), TargetMark.TARGET_TYPE_FEVER);
				break;
			case APPEAR_TYPE_BALLOON:
				// This wave is only the balloon, and IsWaveCleared waits for it to be destroyed.
				timeRecoveryObj = (GameObject)Instantiate(timeRecoveryPrefab);
				break;
			case APPEAR_TYPE_BIG_BEAR:
				// Three marks go on the bear. IsWaveCleared never ends this wave, and
				// CheckHitTarget replaces each broken mark.
				gameView.InstanceBigBearGenerator();
				for (int i = 0; i < NUM_OF_BIG_BEAR_TARGET; i++)
				{
					PutBigBearTarget();
				}
				gameView.instanceTimer.Set(gameView.randAppearTime);
				break;
		}

		/* ダイナマイト */
		if (type <= APPEAR_TYPE_FEINT && gameView.GetScore() >= SCORE_APPEAR_LV_2 && dynamiteObj == null && Random.Range(0, 4) == 0)
		{
			dynamiteObj = (GameObject)Instantiate(dynamitePrefab);
			int slot = FreeSlot();
			dynamiteObj.transform.position = new Vector3(TargetMark.m_target_pos[slot, 0], TargetMark.m_target_pos[slot, 1], 0);
		}
	}

	/* スコアに応じて、前回と違うタイプを抽選 */
	private int LotteryAppearType()
	{
		// At most nine types can be listed, so ten entries are enough.
		int[] types = new int[10];
		int num = 0;
		int score = gameView.GetScore();
		types[num++] = APPEAR_TYPE_NORMAL;
		types[num++] = APPEAR_TYPE_MULTI;
		if (score >= SCORE_APPEAR_LV_1)
		{
			types[num++] = APPEAR_TYPE_HARD;
			types[num++] = APPEAR_TYPE_FAKE;
			if (gameView.isAppearFeint)
			{
				types[num++] = APPEAR_TYPE_FEINT;
			}
		}
		if (score >= SCORE_APPEAR_LV_2)
		{
			types[num++] = APPEAR_TYPE_ORDER;
			types[num++] = APPEAR_TYPE_MOVING;
			types[num++] = APPEAR_TYPE_BALLOON;
		}
		// ビッグベアは1ラウンドに1回
		if (score >= GameView.BOSS_APPEAR_COUNT_1 && !isBigBearDone)
		{
			types[num++] = APPEAR_TYPE_BIG_BEAR;
		}

		// Every list holds at least two distinct types, so the result always differs from
		// appearType. For example, a score of 7 without feint lists NORMAL, MULTI, HARD and FAKE.
		// If FAKE was last and gets picked, index 3 becomes (3 + 1) % 4 = 0, NORMAL, which
		// therefore has twice the chance of the others.
		int pick = Random.Range(0, num);
		// 前回と同じなら次の候補にする
		if (types[pick] == appearType)
		{
			pick = (pick + 1) % num;
		}
		return types[pick];
	}

	public int GetAppearType()
	{
		return appearType;
	}

	/* ターゲットと、それに結びついた敵を出す(移動の敵以外は3か所のどこかへ歩いてくる) */
	private void PutNormalTarget(int targetType, int enemyType)
	{
		// Enemy types below ENEMY_TYPE_MOVING walk to one of three positions, POS_A to POS_A + 2;
		// the others get MOVE_TYPE_MOVING.
		int moveType = EnemyObj.MOVE_TYPE_MOVING;
		if (enemyType < EnemyObj.ENEMY_TYPE_MOVING)
		{
			moveType = EnemyObj.MOVE_TYPE_POS_A + Random.Range(0, 3);
		}
		int slot = FreeSlot();
		MakeTarget(slot, targetType);
		gameView.InstanceEnemyGenerator(slot, enemyType, moveType);
	}

	private void PutBigBearTarget()
	{
		int slot = FreeSlot();
		MakeTarget(slot, TargetMark.TARGET_TYPE_NOR);
		Vector3 pos = gameView.GetBigBearPos();
		// This overrides the slot position set by MakeTarget: x lands 0.45 to 1.2 right of the
		// bear, and y from 1.05 below to 0.45 above it.
		targetObj[slot].transform.position = new Vector3(pos.x + Random.Range(0.6f, 1.6f) * 0.75f, pos.y + Random.Range(-1.4f, 0.6f) * 0.75f, 0);
	}

	private void MakeTarget(int slot, int targetType)
	{
		// The clone is stored in targetObj[slot] whatever was there before.
		targetObj[slot] = (GameObject)Instantiate(targetMarkPrefab);
		TargetMark tm = targetObj[slot].GetComponent<TargetMark>();
		// 移動ターゲットは位置より先にタイプを決める
		tm.SetTargetType(targetType);
		tm.SetTargetPos(slot);
	}

	/* ターゲットも、結びついた敵もいない場所 */
	private int FreeSlot()
	{
		// The search starts at a random slot and wraps, so a start of 14 checks 14, 15, 0, 1 and
		// onward. The first pass wants a slot with no mark and no tied enemy; the second accepts a
		// slot whose enemy remains; start is returned when no slot is empty.
		int start = Random.Range(0, GameView.NUM_OF_MAX_TARGET);
		for (int i = 0; i < GameView.NUM_OF_MAX_TARGET; i++)
		{
			int slot = (start + i) % GameView.NUM_OF_MAX_TARGET;
			if (targetObj[slot] == null && !gameView.CheckEnemyConnectedTargetId(slot))
			{
				return slot;
			}
		}
		for (int i = 0; i < GameView.NUM_OF_MAX_TARGET; i++)
		{
			int slot = (start + i) % GameView.NUM_OF_MAX_TARGET;
			if (targetObj[slot] == null)
			{
				return slot;
			}
		}
		return start;
	}

	/* 横に3つ空いている場所の左端 */
	private int FreeRow()
	{
		int start = Random.Range(0, 8);
		for (int i = 0; i < 8; i++)
		{
			// k = (start + i) % 8 maps 0 to 7 onto 0, 1, 4, 5, 8, 9, 12 and 13, so first to first
			// + 2 stay inside one block of four ids; for example, k = 5 gives 9, 10 and 11.
			int first = ((start + i) % 8 / 2) * 4 + (start + i) % 2;
			bool isFree = true;
			for (int j = first; j < first + 3; j++)
			{
				isFree = isFree && targetObj[j] == null && !gameView.CheckEnemyConnectedTargetId(j);
			}
			if (isFree)
			{
				return first;
			}
		}
		// With no free row, the row at start is used even if it is taken.
		return (start / 2) * 4 + start % 2;
	}

	private bool IsWaveCleared()
	{
		// Balloon waves end when the balloon is gone, and big bear waves never end here; any other
		// wave ends when every remaining mark is fake.
		switch (appearType)
		{
			case APPEAR_TYPE_BALLOON:
				return timeRecoveryObj == null;
			case APPEAR_TYPE_BIG_BEAR:
				return false;
		}
		for (int i = 0; i < GameView.NUM_OF_MAX_TARGET; i++)
		{
			if (targetObj[i] != null && targetObj[i].GetComponent<TargetMark>().GetTargetType() != TargetMark.TARGET_TYPE_FAKE)
			{
				return false;
			}
		}
		return true;
	}

	/* タップされたターゲットの判定 */
	public int CheckHitTarget(GameObject obj)
	{
		// The return value is the slot index when a mark breaks, -1 when obj is not a mark or the
		// round is over, -2 for a fake, -3 when fever starts and -4 for a hit that did not break.
		if (isFinish)
		{
			return -1;
		}
		for (int i = 0; i < GameView.NUM_OF_MAX_TARGET; i++)
		{
			if (targetObj[i] == null || targetObj[i] != obj)
			{
				continue;
			}
			TargetMark tm = obj.GetComponent<TargetMark>();
			switch (tm.GetTargetType())
			{
				case TargetMark.TARGET_TYPE_FAKE:
					return -2;
				case TargetMark.TARGET_TYPE_FEVER:
					// The wave closes, feverStartTime marks the tap frame for Update's refill, and
					// the countdown gets FEVER_TIME seconds.
					BreakTarget(i);
					isWaveOpen = false;
					isFever = true;
					isFeverStart = true;
					feverStartTime = Time.time;
					feverTime = FEVER_TIME;
					return -3;
				case TargetMark.TARGET_TYPE_BARRAGE_3:
				case TargetMark.TARGET_TYPE_BARRAGE_2:
					// Each tap moves the type up by one without breaking, so the mark breaks on
					// the first tap that finds it neither BARRAGE_3 nor BARRAGE_2.
					tm.SetTargetType(tm.GetTargetType() + 1);
					return -4;
				case TargetMark.TARGET_TYPE_SHIELD_B:
				case TargetMark.TARGET_TYPE_SHIELD_R:
				case TargetMark.TARGET_TYPE_SHIELD_Y:
					// 左から順番に壊す
					for (int j = 0; j < i; j++)
					{
						if (targetObj[j] != null && targetObj[j].GetComponent<TargetMark>().GetTargetType() == tm.GetTargetType())
						{
							return -4;
						}
					}
					break;
			}
			BreakTarget(i);
			// Each broken mark scores one point. During the big bear wave, the bear also takes
			// damage and a new mark keeps three on it.
			AddScore(1);
			if (appearType == APPEAR_TYPE_BIG_BEAR)
			{
				gameView.BigBearDamageAction();
				gameView.BigBearDamageSmallAction();
				PutBigBearTarget();
			}
			return i;
		}
		return -1;
	}

	private void BreakTarget(int slot)
	{
		TargetMark tm = targetObj[slot].GetComponent<TargetMark>();
		tm.TargetBreakParticle();
		// The bullet hole is made at the mark's position before the mark is destroyed.
		gameView.makeBulletHole(targetObj[slot].transform.position, true);
		tm.ObjDestroy();
		targetObj[slot] = null;
	}

	public void AddScore(int num)
	{
		// num goes straight to GameView.SetScore; CheckHitTarget calls this with 1.
		gameView.SetScore(num);
	}

	/* ターゲットの上に評価テキストを1秒出す */
	public void DispValuationTextTouchObj(GameObject obj)
	{
		GameObject ve = (GameObject)Instantiate(valuationTextPrefab);
		ve.transform.position = obj.transform.position;
		// The text sprite is loaded from Resources on each call and goes on child 0; the whole
		// object is destroyed after one second.
		ve.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/TextImage/text_great");
		Destroy(ve, 1.0f);
	}

	/* ダイナマイト: 全部のターゲットを壊して、波を終える */
	public void BreakAllTarget()
	{
		// This breaks marks with their effects but adds no score.
		for (int i = 0; i < GameView.NUM_OF_MAX_TARGET; i++)
		{
			if (targetObj[i] != null)
			{
				BreakTarget(i);
			}
		}
		feintTime = -1;
		if (fakeMarkObj != null)
		{
			Destroy(fakeMarkObj);
		}
		// Opening the wave lets the next Update find it cleared, except in balloon and big bear
		// waves, which follow their own clear rules.
		isWaveOpen = true;
	}

	/* 全部のターゲットを消す(演出なし) */
	public void ClearAllTarget()
	{
		// Unlike BreakAllTarget, this closes the wave, so Update will not set isNextWave.
		ClearTargets(true);
		feintTime = -1;
		isWaveOpen = false;
	}

	private void ClearTargets(bool isAll)
	{
		for (int i = 0; i < GameView.NUM_OF_MAX_TARGET; i++)
		{
			if (targetObj[i] != null)
			{
				targetObj[i].GetComponent<TargetMark>().ObjDestroy();
				targetObj[i] = null;
			}
		}
		// FinishFever passes false, which keeps any fake mark and the big bear's mark.
		if (isAll)
		{
			if (fakeMarkObj != null)
			{
				Destroy(fakeMarkObj);
			}
			if (bbTargetMarkObj != null)
			{
				bbTargetMarkObj.GetComponent<BBTargetMarkObj>().ObjDestroy();
			}
		}
	}

	private void FinishFever()
	{
		isFever = false;
		ClearTargets(false);
		// The countdown restarts, and GameView is told to start the next wave.
		gameView.EnemyAllClearAction();
		gameView.ResetFeverChainCount();
		gameView.countDownTimer.GetComponent<CountDownTimer>().TimerRestart();
		gameView.isNextWave = true;
	}

	public void PauseTargetMark()
	{
		SetTargetPause(true);
	}

	public void RestartTargetMark()
	{
		SetTargetPause(false);
	}

	private void SetTargetPause(bool isPause)
	{
		for (int i = 0; i < GameView.NUM_OF_MAX_TARGET; i++)
		{
			if (targetObj[i] != null)
			{
				targetObj[i].GetComponent<TargetMark>().isPause = isPause;
				// Disabling the collider keeps taps from reaching paused marks.
				targetObj[i].collider2D.enabled = !isPause;
			}
		}
		if (bbTargetMarkObj != null)
		{
			if (isPause)
			{
				bbTargetMarkObj.GetComponent<BBTargetMarkObj>().PauseObj();
			}
			else
			{
				bbTargetMarkObj.GetComponent<BBTargetMarkObj>().RestartObj();
			}
		}
	}

	/* ラウンド終了: もう何も出さず、タップも受けない */
	public void FinishGame()
	{
		isFinish = true;
		isWorkTimer = false;
		isFever = false;
		// Marks, dynamite and balloon are paused rather than destroyed, so they stay on screen
		// after the round.
		SetTargetPause(true);
		if (dynamiteObj != null)
		{
			dynamiteObj.GetComponent<DynamiteObj>().PauseObj();
		}
		if (timeRecoveryObj != null)
		{
			timeRecoveryObj.GetComponent<TimeRecoveryObj>().PauseObj();
		}
	}

	/* リトライ: 作ったものを全部消して、最初の状態に戻す */
	public void InitGame()
	{
		// StartGame is needed again afterwards, because isWorkTimer ends up false.
		ClearTargets(true);
		if (dynamiteObj != null)
		{
			Destroy(dynamiteObj);
		}
		if (timeRecoveryObj != null)
		{
			Destroy(timeRecoveryObj);
		}
		appearType = -1;
		isWaveOpen = false;
		isFinish = false;
		isBigBearDone = false;
		isFeverStart = false;
		isFever = false;
		isWorkTimer = false;
		feintTime = -1;
	}
}
