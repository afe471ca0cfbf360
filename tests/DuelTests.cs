/*
 * Plays the duel scene through Play and checks what a win, a loss and the menus do to the scene,
 * the saved prefs and the logged output. Real finds a tappable normal target, and WinUntil taps
 * such targets as they show until the score text reaches a value. Lost clears the duel hiscore,
 * taps nothing and waits for the retry button of the lost round. Each test builds its own Play,
 * which resets the engine with a seed, and disposing it fails the test if the engine counted
 * script errors.
 */
using UnityEngine;
using Xunit;

public class DuelTests
{
	static DuelTargetMark Real(Play p)
	{
		// Only a normal-type mark that is enabled and has its collider on counts, so feints and
		// marks not yet open to taps are skipped. The result is null when there is none.
		return p.All<DuelTargetMark>().Find(t => t.GetTargetType() == DuelTargetMark.TARGET_TYPE_NOR && t.isEnable && t.collider2D.enabled);
	}

	// Wins the duels, a tap on each real target as soon as it shows, until the score is reached.
	static void WinUntil(Play p, int score)
	{
		// The limit is 20 seconds per point, e.g. 1200 frames for a score of 1. The score is read
		// after each possible tap, so the loop stops as soon as the text matches.
		Assert.True(p.Until(() =>
		{
			DuelTargetMark t = Real(p);
			if (t != null) p.Tap(t);
			return p.Text("Score") == score.ToString();
		}, 20 * score));
	}

	static Play Lost()
	{
		// The hiscore is set to 0 before the scene is built. The first wait sees a mark appear and
		// the second sees the retry button, each within 15 s.
		Play p = new Play("DuelView", 1, () => PlayerPrefs.SetInt("dual_hiscore", 0));
		Assert.True(p.Until(() => p.Find("DuelTargetMark(Clone)") != null, 15));
		Assert.True(p.Until(() => p.Find("DuelRetryBtn(Clone)") != null, 15));
		return p;
	}

	[Fact]
	public void DuelWonScoresAndTheNextBossWalksIn()
	{
		using Play p = new Play("DuelView");
		Assert.True(p.Until(() => p.Find("DuelTargetMark(Clone)") != null, 15));
		Assert.EndsWith("text_fire_v2", p.Sprite("ShoutText(Clone)"));
		// Kept before the tap, so the knockback can be read on this boss once the next one is in
		// the scene.
		BossObj beaten = p.All<BossObj>()[0];
		p.Tap("DuelTargetMark(Clone)");
		Assert.True(p.Until(() => beaten.rigidbody2D.force.x != 0, 6));
		// The beaten boss is pushed left with a force of exactly (-30, 0).
		Assert.Equal(new Vector2(-30, 0), beaten.rigidbody2D.force);
		Assert.True(p.Until(() => p.Text("Score") == "1", 6));
		Assert.Equal(1, PlayerPrefs.GetInt("lb_boss_flag0"));
		BossObj next = null;
		// The incoming boss is told apart by standing right of x 1.3, and half a second later it
		// must be further left.
		Assert.True(p.Until(() => (next = p.All<BossObj>().Find(b => b.transform.position.x > 1.3f)) != null, 6));
		float x = next.transform.position.x;
		p.Wait(0.5f);
		Assert.True(next.transform.position.x < x);
	}

	[Fact]
	public void BattleTypesGrowWithTheScore()
	{
		using Play p = new Play("DuelView", 5);
		// Each flag latches once its pattern is seen: one mark with no normal one, sixteen marks
		// with a single normal one, and three normal marks at once. With seed 5 all three must
		// show within 400 s.
		bool feintFirst = false, allFeints = false, three = false;
		Assert.True(p.Until(() =>
		{
			System.Collections.Generic.List<DuelTargetMark> targets = p.All<DuelTargetMark>();
			int real = targets.FindAll(t => t.GetTargetType() == DuelTargetMark.TARGET_TYPE_NOR).Count;
			feintFirst |= targets.Count == 1 && real == 0;
			allFeints |= targets.Count == 16 && real == 1;
			three |= real == 3;
			DuelTargetMark hit = Real(p);
			if (hit != null) p.Tap(hit);
			return feintFirst && allFeints && three;
		}, 400));
		// Only normal targets were tapped, so no result board may have appeared.
		Assert.Null(p.Find("DuelResultBoard(Clone)"));
	}

	[Fact]
	public void TooSlowLosesAndShowsTheResult()
	{
		using Play p = Lost();
		Assert.EndsWith("text_wasted", p.Sprite("ShoutText(Clone)"));
		Assert.True(p.Find("Nyango(Clone)").GetComponent<NyangoObj>().charStatus >= NyangoObj.CHARA_STATUS_LOSE_FLYING_AWAY);
		Assert.NotNull(p.Find("GrayMask(Clone)"));
		Assert.NotNull(p.Find("DuelResultBoard(Clone)"));
		Assert.NotNull(p.Find("DuelBackTitleBtn(Clone)"));
		// The loss submits score 0 to the ranking, and the banner ad is the last thing logged.
		Assert.Contains("[lobi] ranking duel score 0", p.Output);
		Assert.EndsWith("[ad] banner shown", p.Output.Trim());
		p.Tap("DuelResultRankingBtn(Clone)");
		Assert.Contains("[lobi] rankings: duel ", p.Output);
	}

	[Fact]
	public void FeintTappedLosesWithACrossMark()
	{
		using Play p = new Play("DuelView", 1, () => PlayerPrefs.SetInt("dual_hiscore", 3));
		// The saved hiscore of 3 must survive a loss at score 1, as checked at the end.
		WinUntil(p, 1);
		DuelTargetMark feint = null;
		Assert.True(p.Until(() =>
		{
			// Real targets are tapped only while no feint is on screen, and the first feint found
			// ends the loop untapped.
			feint = p.All<DuelTargetMark>().Find(t => t.GetTargetType() == DuelTargetMark.TARGET_TYPE_FAKE);
			DuelTargetMark t = Real(p);
			if (feint == null && t != null) p.Tap(t);
			return feint != null;
		}, 200));
		p.Tap(feint);
		// The cross mark is there right after the tap on the feint.
		Assert.NotNull(p.Find("CrossMark(Clone)"));
		Assert.True(p.Until(() => p.Find("DuelRetryBtn(Clone)") != null, 15));
		// FindLast takes the last ShoutText in scene order, since more than one can be in the
		// scene.
		Assert.EndsWith("text_wasted", p.All<SpriteRenderer>().FindLast(s => s.name == "ShoutText(Clone)").sprite.name);
		Assert.Equal(3, PlayerPrefs.GetInt("dual_hiscore"));
	}

	[Fact]
	public void RetryStartsAgainFromBossZero()
	{
		using Play p = Lost();
		p.Tap("DuelRetryBtn(Clone)");
		// After the retry and 1.1 s, the board is gone, the score reads 0 and the living boss is
		// type 0 again.
		Assert.Contains("[ga] event uiAction buttonPress retry_duel 1", p.Output);
		p.Wait(1.1f);
		Assert.Null(p.Find("DuelResultBoard(Clone)"));
		Assert.Equal("0", p.Text("Score"));
		Assert.Equal(0, p.All<BossObj>().Find(b => !b.GetIsDead()).GetBossType());
		Assert.True(p.Until(() => p.Find("DuelTargetMark(Clone)") != null, 15));
	}

	[Fact]
	public void BackToTitle()
	{
		using Play p = Lost();
		p.Tap("DuelBackTitleBtn(Clone)");
		p.Wait(2.5f);
		Assert.Contains("[scene] TitleView", p.Output);
		// The duel background is gone once the title scene has loaded.
		Assert.Null(p.Find("BackGround"));
	}

	[Fact]
	public void PauseDuringTheWalkIn()
	{
		using Play p = new Play("DuelView");
		WinUntil(p, 1);
		// A boss right of x 2 is still walking in. Its position is read after a second of pause
		// and must not change while the menus are used.
		Assert.True(p.Until(() => p.All<BossObj>().Exists(b => b.transform.position.x > 2f), 6));
		BossObj boss = p.All<BossObj>().Find(b => b.transform.position.x > 2f);
		p.Tap("PauseBtn(Clone)");
		p.Wait(1);
		float x = boss.transform.position.x;
		p.Tap("HelpButton(Clone)");
		// While the help popup is open, the pause menu's back button takes no taps.
		Assert.False(p.Find("OptionBackButton(Clone)").collider2D.enabled);
		p.Tap("HelpPopup(Clone)");
		p.Tap("HelpPopup2(Clone)");
		p.Wait(0.6f);
		p.Tap("CreditButton(Clone)");
		p.Tap("CreditPopup(Clone)");
		p.Wait(0.6f);
		p.Tap("ProfileButton(Clone)");
		p.Tap("RankingButton(Clone)");
		Assert.Contains("[lobi] profile", p.Output);
		Assert.Equal(x, boss.transform.position.x);
		p.Tap("OptionBackButton(Clone)");
		p.Wait(0.5f);
		// Back from the pause the walk-in goes on, so half a second moves the boss left.
		Assert.True(boss.transform.position.x < x);
		Assert.True(p.Until(() => Real(p) != null, 15));

		p.Tap("PauseBtn(Clone)");
		// Once a normal target is up, tapping pause opens no pause board.
		Assert.Null(p.Find("PauseBoard(Clone)"));
	}

	[Fact]
	public void BackToTitleFromThePause()
	{
		using Play p = new Play("DuelView");
		WinUntil(p, 1);
		// The pause button is off for a while after the win, so the test waits up to 6 s for it.
		Assert.True(p.Until(() => p.Find("PauseBtn(Clone)").collider2D.enabled, 6));
		p.Tap("PauseBtn(Clone)");
		p.Wait(1);
		p.Tap("DuelPauseBackTitleBtn(Clone)");
		p.Wait(2.5f);
		Assert.Contains("[scene] TitleView", p.Output);
	}

	[Fact]
	public void TweetBear()
	{
		using Play p = Lost();
		p.Tap("TwitterBear(Clone)");
		// The tweet tap blocks the retry button until 2 s have passed. The tweet URL holds the
		// escaped mode name and score 0.
		Assert.False(p.Find("DuelRetryBtn(Clone)").collider2D.enabled);
		p.Wait(2);
		Assert.True(p.Find("DuelRetryBtn(Clone)").collider2D.enabled);
		Assert.Contains("[ga] event uiAction buttonPress twitter_duel 1", p.Output);
		Assert.Contains("[url] https://twitter.com/intent/tweet?text=%5BDUEL+MODE%5D+SCORE+%3A+0+", p.Output);
	}
}
