/*
 * Drives gun-fight rounds under a fixed seed until the wave controller draws a wanted appear type,
 * then checks how that kind of wave plays out. Reach taps its way through the waves and stops once
 * a condition on the scene holds, and its second form waits for an appear type. Control reads the
 * scene's first TargetMarkControl. The last test instead watches every draw of a seeded round and
 * checks the score gates on each type.
 */
using System;
using UnityEngine;
using Xunit;

public class WaveTests
{
	static TargetMarkControl Control(Play p) { return p.All<TargetMarkControl>()[0]; }

	static TargetMark Live(Play p)
	{
		return p.All<TargetMark>().Find(t => t.collider2D.enabled && t.GetTargetType() != TargetMark.TARGET_TYPE_FAKE);
	}

	// Plays the round, clearing each wave at a tap every 8 frames, until the condition holds.
	static Play Reach(Func<Play, bool> condition, int seed, Action before = null)
	{
		Play p = new Play("GameView", seed, before);
		int frame = 0;
		Assert.True(p.Until(() =>
		{
			// The condition is tried only once a TargetMarkControl exists, since Control reads the
			// first one.
			if (p.All<TargetMarkControl>().Count > 0 && condition(p)) return true;
			GameObject extra = p.Find("Dynamite(Clone)") ?? p.Find("TimeRecovery(Clone)");
			// On 7 of every 8 calls this runs a frame of its own, and Until runs another after
			// each false result. So at least 15 frames pass between taps, and the 30 s cap of 1800
			// calls spans more than 30 s of frames. On the other calls a dynamite or balloon is
			// tapped ahead of any live target, and since frame starts at 0, the first call taps.
			if (frame++ % 8 != 0) Engine.Frame(null);
			else if (extra != null) p.Tap(extra.transform);
			else if (Live(p) != null) p.Tap(Live(p));
			return false;
		}, 30), "not reached");
		p.Wait(0.1f);
		return p;
	}

	static Play Reach(int type, int seed, Action before = null)
	{
		return Reach(p => Control(p).GetAppearType() == type, seed, before);
	}

	[Fact]
	public void HardTargetTakesThreeTaps()
	{
		using Play p = Reach(TargetMarkControl.APPEAR_TYPE_HARD, 1);
		// The hard wave shows a shield enemy. Each tap lowers the target type, to BARRAGE_2 and
		// then BARRAGE_1, and only the third tap breaks the shield and scores one point.
		TargetMark hard = Live(p);
		EnemyObj enemy = p.All<EnemyObj>().Find(e => e.GetTargetId() == hard.GetTargetId());
		Assert.Equal(EnemyObj.ENEMY_TYPE_SHIELD, enemy.GetEnemyType());
		string score = p.Text("Score");
		p.Tap(hard);
		Assert.Equal(TargetMark.TARGET_TYPE_BARRAGE_2, hard.GetTargetType());
		Assert.Equal("Image/TouchArea/targetmark_metal_f2_2", hard.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
		Assert.NotNull(p.Find("RicochetFlash(Clone)"));
		p.Tap(hard);
		Assert.Equal(TargetMark.TARGET_TYPE_BARRAGE_1, hard.GetTargetType());
		Assert.Equal(score, p.Text("Score"));
		p.Tap(hard);
		p.Wait(0.1f);
		Assert.Null(p.Find("Shield(Clone)"));
		Assert.NotNull(p.Find("BreakShield(Clone)"));
		Assert.True(enemy.GetIsDead());
		Assert.Equal((int.Parse(score) + 1).ToString(), p.Text("Score"));
	}

	[Fact]
	public void OrderTargetsBreakLeftToRight()
	{
		using Play p = Reach(TargetMarkControl.APPEAR_TYPE_ORDER, 6);
		System.Collections.Generic.List<TargetMark> row = p.All<TargetMark>();
		// The order wave is three marks of one type, listed left to right.
		Assert.Equal(3, row.Count);
		Assert.All(row, t => Assert.Equal(row[0].GetTargetType(), t.GetTargetType()));
		Assert.True(row[0].transform.position.x < row[2].transform.position.x);
		// The enemy type follows the target type: a mark of type SHIELD_B + k belongs to an enemy
		// of type ORDER_B + k.
		Assert.Equal(EnemyObj.ENEMY_TYPE_ORDER_B + row[0].GetTargetType() - TargetMark.TARGET_TYPE_SHIELD_B, p.All<EnemyObj>().Find(e => e.GetTargetId() == row[0].GetTargetId()).GetEnemyType());
		string score = p.Text("Score");
		// Tapping the rightmost mark first scores nothing and removes no mark, and tapping all
		// three from the left then scores three.
		p.Tap(row[2]);
		Assert.Equal(score, p.Text("Score"));
		Assert.Equal(3, p.All<TargetMark>().Count);
		foreach (TargetMark t in row) p.Tap(t);
		Assert.Equal((int.Parse(score) + 3).ToString(), p.Text("Score"));
	}

	[Fact]
	public void MovingTargetIsShotOrEscapes()
	{
		using Play p = Reach(TargetMarkControl.APPEAR_TYPE_MOVING, 6);
		TargetMark moving = Live(p);
		Assert.Equal(TargetMark.TARGET_TYPE_MOVING, moving.GetTargetType());
		EnemyObj enemy = p.All<EnemyObj>().Find(e => e.GetTargetId() == moving.GetTargetId());
		Assert.True(enemy.GetEnemyType() >= EnemyObj.ENEMY_TYPE_MOVING);
		float x = moving.transform.position.x;
		// Within 0.2 s the moving mark has changed its x.
		p.Wait(0.2f);
		Assert.NotEqual(x, moving.transform.position.x);

		// Left alone, it crosses the screen: its enemy goes, the combo drops, the next wave comes.
		p.Wait(3f);
		Assert.DoesNotContain(p.All<TargetMark>(), t => t == moving);
		Assert.DoesNotContain(p.All<EnemyObj>(), e => e.GetEnemyType() >= EnemyObj.ENEMY_TYPE_MOVING);
		Assert.True(p.Find("BackGround").GetComponent<GameView>().GetComboCount() <= 1);
		Assert.NotEqual(TargetMarkControl.APPEAR_TYPE_MOVING, Control(p).GetAppearType());
	}

	[Fact]
	public void MovingTargetShot()
	{
		using Play p = Reach(TargetMarkControl.APPEAR_TYPE_MOVING, 6);
		TargetMark moving = Live(p);
		EnemyObj enemy = p.All<EnemyObj>().Find(e => e.GetTargetId() == moving.GetTargetId());
		string score = p.Text("Score");
		p.Tap(moving);
		p.Wait(0.1f);
		Assert.True(enemy.GetIsDead());
		Assert.Equal((int.Parse(score) + 1).ToString(), p.Text("Score"));
	}

	[Fact]
	public void FeintDecoyComesBeforeTheTarget()
	{
		using Play p = Reach(TargetMarkControl.APPEAR_TYPE_FEINT, 2, () => PlayerPrefs.SetInt("selEnemy", 2));
		// With the stage 2 feints on, the feint wave opens with a decoy and no live target.
		// Tapping the decoy, unlike a fake target, leaves play going, and a live target follows
		// within 4 s.
		GameObject decoy = p.Find("FakeMark(Clone)");
		Assert.NotNull(decoy);
		Assert.Null(Live(p));
		string score = p.Text("Score");
		p.Tap(decoy.transform);
		Assert.Equal(GameView.GV_STEP_PLAY, p.Find("BackGround").GetComponent<GameView>().gv_step);
		Assert.True(p.Until(() => Live(p) != null, 4));
		p.Wait(0.1f);
		Assert.Null(p.Find("FakeMark(Clone)"));
		Assert.Equal(score, p.Text("Score"));
	}

	[Fact]
	public void FeverTime()
	{
		using Play p = Reach(TargetMarkControl.APPEAR_TYPE_FEVER, 6);
		GameView gv = p.Find("BackGround").GetComponent<GameView>();
		// The fever wave starts the combo display's animation and shows a fever target with
		// glitter.
		Assert.True(p.Find("ComboDispArea").GetComponent<Animation>().enabled);
		TargetMark fever = Live(p);
		Assert.Equal(TargetMark.TARGET_TYPE_FEVER, fever.GetTargetType());
		Assert.NotNull(p.Find("FeverGlitterParticle(Clone)"));
		p.Tap(fever);
		// Tapping the fever target starts fever and resets the combo to 0, and within 0.2 s more
		// than eight targets and living enemies are up.
		Assert.True(Control(p).isFever);
		Assert.NotNull(p.Find("FeverImageText(Clone)"));
		Assert.Equal(0, gv.GetComboCount());
		p.Wait(0.2f);
		string time = p.Text("CountDownTimer(Clone)");
		Assert.True(p.All<TargetMark>().Count > 8);
		Assert.True(p.All<EnemyObj>().FindAll(e => !e.GetIsDead()).Count > 8);
		int score = int.Parse(p.Text("Score"));
		p.Tap(Live(p));
		// Each fever hit adds one point and a chain text, 1HIT then 2HITS. FindLast reads the last
		// one in scene order, as the first can still be there.
		Assert.Equal("1HIT", p.Text("FeverChainText(Clone)"));
		p.Tap(Live(p));
		Assert.Equal("2HITS", p.All<TextMesh>().FindLast(t => t.name == "FeverChainText(Clone)").text);
		Assert.Equal((score + 2).ToString(), p.Text("Score"));

		// A pause holds the fever time, and the countdown stays stopped on resume.
		p.Tap("PauseBtn(Clone)");
		// A pause one second longer than the fever still finds fever on after resuming, so paused
		// time does not count.
		p.Wait(TargetMarkControl.FEVER_TIME + 1);
		p.Tap("OptionBackButton(Clone)");
		Assert.True(Control(p).isFever);
		p.Wait(1);
		Assert.Equal(time, p.Text("CountDownTimer(Clone)"));

		// A full FEVER_TIME later, fever is over: its text is gone, no enemy keeps an id at or
		// above NUM_OF_MAX_TARGET, a new type is drawn and the combo is 0.
		p.Wait(TargetMarkControl.FEVER_TIME);
		Assert.False(Control(p).isFever);
		Assert.Null(p.Find("FeverImageText(Clone)"));
		Assert.DoesNotContain(p.All<EnemyObj>(), e => e.GetTargetId() >= GameView.NUM_OF_MAX_TARGET);
		Assert.NotEqual(TargetMarkControl.APPEAR_TYPE_FEVER, Control(p).GetAppearType());
		Assert.Equal(0, gv.GetComboCount());
		p.Wait(1.1f);
		Assert.NotEqual(time, p.Text("CountDownTimer(Clone)"));
	}

	[Fact]
	public void DynamiteTappedBreaksTheWave()
	{
		using Play p = Reach(q => q.Find("Dynamite(Clone)") != null, 5);
		// The wave and its enemies are captured before the tap so they can be checked after it.
		System.Collections.Generic.List<TargetMark> wave = p.All<TargetMark>();
		Assert.NotEmpty(wave);
		System.Collections.Generic.List<EnemyObj> enemies = p.All<EnemyObj>();
		int type = Control(p).GetAppearType();
		p.Tap("Dynamite(Clone)");
		Assert.NotNull(p.Find("DynamiteExplosion(Clone)"));
		// The tap plays the camera's explosion clip forward.
		Assert.True(p.Find("Main Camera").GetComponent<Animation>()["MainCamera@Explosion"].speed > 0 && p.Find("Main Camera").GetComponent<Animation>().isPlaying);
		p.Wait(0.1f);
		Assert.Null(p.Find("Dynamite(Clone)"));
		// Every target of the wave compares equal to null and each enemy is null or dead. A new
		// type is drawn and play goes on.
		Assert.All(wave, t => Assert.True(t == null));
		Assert.All(enemies, e => Assert.True(e == null || e.GetIsDead()));
		Assert.NotEqual(type, Control(p).GetAppearType());
		Assert.Equal(GameView.GV_STEP_PLAY, p.Find("BackGround").GetComponent<GameView>().gv_step);
	}

	[Fact]
	public void DynamiteLeftAloneIsSuddenDeathAndAPauseHoldsIt()
	{
		using Play p = Reach(q => q.Find("Dynamite(Clone)") != null, 5);
		p.Tap("PauseBtn(Clone)");
		// Five paused seconds do not set it off. 3.1 s after resuming it is gone and the round
		// ends in a loss.
		p.Wait(5);
		p.Tap("OptionBackButton(Clone)");
		Assert.NotNull(p.Find("Dynamite(Clone)"));
		p.Wait(3.1f);
		Assert.Null(p.Find("Dynamite(Clone)"));
		Assert.EndsWith("text_wasted", p.Sprite("ShoutText(Clone)"));
		Assert.True(p.Until(() => p.Find("ResultBoard(Clone)") != null, 6));
	}

	[Fact]
	public void BalloonAddsTime()
	{
		using Play p = Reach(TargetMarkControl.APPEAR_TYPE_BALLOON, 1);
		CountDownTimer timer = p.Find("CountDownTimer(Clone)").GetComponent<CountDownTimer>();
		// Math.Min caps the gain: a timer one second short of its limit gains just one second
		// whatever ADD_TIME is. The check rounds to one decimal place.
		float before = timer.GetTime();
		p.Tap("TimeRecovery(Clone)");
		Assert.Contains("[se] se4", p.Output);
		Assert.Equal(System.Math.Min(before + TimeRecoveryObj.ADD_TIME, timer.GetTimeLimit()), timer.GetTime(), 1);
		p.Wait(0.1f);
		Assert.Null(p.Find("TimeRecovery(Clone)"));
		Assert.NotEqual(TargetMarkControl.APPEAR_TYPE_BALLOON, Control(p).GetAppearType());
	}

	[Fact]
	public void BalloonLeftAloneFloatsAwayAfterThePause()
	{
		using Play p = Reach(TargetMarkControl.APPEAR_TYPE_BALLOON, 1);
		p.Tap("PauseBtn(Clone)");
		// The balloon stays through 6 paused seconds and floats off within 5.1 s of play after
		// them, when the next type is drawn.
		p.Wait(6);
		p.Tap("OptionBackButton(Clone)");
		Assert.NotNull(p.Find("TimeRecovery(Clone)"));
		p.Wait(5.1f);
		Assert.Null(p.Find("TimeRecovery(Clone)"));
		Assert.NotEqual(TargetMarkControl.APPEAR_TYPE_BALLOON, Control(p).GetAppearType());
	}

	[Fact]
	public void BigBearEndsTheRoundAsAWin()
	{
		using Play p = Reach(TargetMarkControl.APPEAR_TYPE_BIG_BEAR, 3);
		// The big bear wave leaves every enemy dead and puts all targets between 0 and 1.5 units
		// right of the bear.
		BigBearObj bear = p.All<BigBearObj>()[0];
		Assert.All(p.All<EnemyObj>(), e => Assert.True(e.GetIsDead()));
		int targets = p.All<TargetMark>().Count;
		Assert.All(p.All<TargetMark>(), t => Assert.InRange(t.transform.position.x - bear.transform.position.x, 0f, 1.5f));
		int score = int.Parse(p.Text("Score"));
		// A tap on one of its targets removes none of them but fills bbdhObj[0]. The BBTargetMark
		// then appears within 8 s, is worth 30 points and clears all targets.
		p.Tap(Live(p));
		p.Wait(0.1f);
		Assert.Equal(targets, p.All<TargetMark>().Count);
		Assert.NotNull(bear.bbdhObj[0]);
		Assert.True(p.Until(() => p.Find("BBTargetMark(Clone)") != null, 8));
		score = int.Parse(p.Text("Score"));
		p.Tap("BBTargetMark(Clone)");
		Assert.Equal((score + 30).ToString(), p.Text("Score"));
		Assert.Empty(p.All<TargetMark>());
		// From here the countdown text stays fixed while the cat's win shows and the bear turns to
		// lose, before the result board.
		string time = p.Text("CountDownTimer(Clone)");
		Assert.True(p.Until(() => p.Find("NyangoWin(Clone)") != null, 3));
		Assert.Equal(BigBearObj.CHARA_STATUS_LOSE, bear.GetStatus());
		Assert.Equal(time, p.Text("CountDownTimer(Clone)"));
		Assert.True(p.Until(() => p.Find("ResultBoard(Clone)") != null, 6));
	}

	[Fact]
	public void Draw_FollowsTheScoreAndNeverRepeatsAType()
	{
		using Play p = new Play("GameView", 9);
		GameView gv = p.Find("BackGround").GetComponent<GameView>();
		System.Collections.Generic.List<string> draws = new System.Collections.Generic.List<string>();
		int before = -1, score = 0;
		bool pending = false;
		// Up to 40 s of loop steps, each a tap in place of a frame on every 12th step when a
		// target is live, until the big bear is drawn.
		for (int frame = 0; frame < 40 * 60 && before != TargetMarkControl.APPEAR_TYPE_BIG_BEAR; frame++)
		{
			if (frame % 12 == 0 && Live(p) != null) p.Tap(Live(p));
			else Engine.Frame(null);
			if (pending)
			{
				int type = Control(p).GetAppearType();
				draws.Add(type + "@" + score);
				string seen = string.Join(" ", draws);
				// Each new type must differ from the one before. Types above MULTI need
				// SCORE_APPEAR_LV_1 and types beyond HARD and FAKE need SCORE_APPEAR_LV_2, with
				// fever exempt from both. Feint never comes when no stage is saved.
				Assert.True(type != before, seen);
				Assert.True(type <= TargetMarkControl.APPEAR_TYPE_MULTI || score >= TargetMarkControl.SCORE_APPEAR_LV_1 || type == TargetMarkControl.APPEAR_TYPE_FEVER, seen);
				Assert.True(type == TargetMarkControl.APPEAR_TYPE_HARD || type == TargetMarkControl.APPEAR_TYPE_FAKE || type <= TargetMarkControl.APPEAR_TYPE_MULTI
					|| score >= TargetMarkControl.SCORE_APPEAR_LV_2 || type == TargetMarkControl.APPEAR_TYPE_FEVER, seen);
				Assert.True(type != TargetMarkControl.APPEAR_TYPE_FEINT, seen);
				pending = false;
				before = type;
			}
			// While isNextWave is up, the current type and score are saved, and on the next step
			// the new type is read and checked against them.
			if (gv.isNextWave)
			{
				pending = true;
				before = Control(p).GetAppearType();
				score = gv.GetScore();
			}
		}
		// More than ten draws must have been seen before the loop ends.
		Assert.True(draws.Count > 10, string.Join(" ", draws));
	}
}
