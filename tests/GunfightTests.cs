/*
 * Plays rounds of the gun-fight scene and checks a round's start, a hit, a fake target and the end
 * by time. Live picks an enabled target that is not a fake. PlayUntil taps such targets until a
 * condition holds, checking it before and after each tap, so no tap is made once it is met.
 */
using UnityEngine;
using Xunit;

public class GunfightTests
{
	static TargetMark Live(Play p)
	{
		return p.All<TargetMark>().Find(t => t.collider2D.enabled && t.GetTargetType() != TargetMark.TARGET_TYPE_FAKE);
	}

	// Taps the live targets until the condition holds.
	static bool PlayUntil(Play p, System.Func<bool> condition, float seconds)
	{
		return p.Until(() =>
		{
			if (condition()) return true;
			TargetMark t = Live(p);
			if (t != null) p.Tap(t);
			return condition();
		}, seconds);
	}

	[Fact]
	public void RoundStartsWithWalkInReadyFireAndCountdown()
	{
		using Play p = new Play("GameView", 1, () => PlayerPrefs.SetInt("playerlv", 1));
		p.Wait(0.1f);
		// At player level 1 the countdown starts at 0:40, and the pause button is off during the
		// walk-in.
		Assert.Equal("0:40", p.Text("CountDownTimer(Clone)"));
		Assert.False(p.Find("PauseBtn(Clone)").collider2D.enabled);
		p.Wait(10);
		Assert.Equal("(-1.5, 1)", p.Find("Nyango(Clone)").transform.position.ToString());
		Assert.EndsWith("text_fire_v2", p.Sprite("ShoutText(Clone)"));
		// After 10 s of waiting the countdown shows 0:36, so only about 4 of those seconds were
		// counted down.
		Assert.Equal("0:36", p.Text("CountDownTimer(Clone)"));
		Assert.True(p.Find("PauseBtn(Clone)").collider2D.enabled);
		Assert.NotEmpty(p.All<TargetMark>());
		Assert.Contains("[se] se0", p.Output);
	}

	[Fact]
	public void HitTargetDownsItsEnemyScoresAndCombos()
	{
		using Play p = new Play("GameView");
		Assert.True(p.Until(() => Live(p) != null, 10));
		p.Wait(0.5f);
		TargetMark target = Live(p);
		// The enemy behind a target shares its target id.
		EnemyObj enemy = p.All<EnemyObj>().Find(e => e.GetTargetId() == target.GetTargetId());
		p.Tap(target);
		p.Wait(0.1f);
		Assert.Equal("1", p.Text("Score"));
		Assert.True(enemy.GetIsDead());
		Assert.NotNull(p.Find("BulletHole(Clone)"));
		// The first combo text to show must read 2COMBO.
		Assert.True(PlayUntil(p, () => p.Find("ComboText(Clone)") != null, 20));
		Assert.Equal("2COMBO", p.Text("ComboText(Clone)"));
	}

	[Fact]
	public void FakeTargetIsSuddenDeath()
	{
		using Play p = new Play("GameView");
		TargetMark fake = null;
		Assert.True(PlayUntil(p, () => (fake = p.All<TargetMark>().Find(t => t.GetTargetType() == TargetMark.TARGET_TYPE_FAKE)) != null, 25));
		p.Tap(fake);
		Assert.EndsWith("text_wasted", p.Sprite("ShoutText(Clone)"));
		// A fake tap ends play at once: the step is settle and every target's collider is off.
		Assert.Equal(GameView.GV_STEP_SETTLE, p.Find("BackGround").GetComponent<GameView>().gv_step);
		Assert.All(p.All<TargetMark>(), t => Assert.False(t.collider2D.enabled));
		Assert.True(p.Until(() => p.Find("ResultBoard(Clone)") != null, 6));
	}

	[Fact]
	public void TimeUpShowsResultSavesScoresAndLevelsUp()
	{
		using Play p = new Play("GameView", 1, () => PlayerPrefs.SetInt("totalscore", 99));
		// The saved total of 99 plus this round's single point makes 100, which raises the level.
		// The new best of 1 is saved and one result star shows.
		Assert.True(p.Until(() => Live(p) != null, 10));
		p.Tap(Live(p));
		Assert.True(p.Until(() => p.Find("RetryBtn(Clone)") != null, 40));
		Assert.NotNull(p.Find("ResultBoard(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("hiscore"));
		Assert.Equal(100, PlayerPrefs.GetInt("totalscore"));
		Assert.Contains("[lobi] ranking gunfight score 1", p.Output);
		Assert.Contains("[ad] banner shown", p.Output);
		Assert.Single(p.All<SpriteRenderer>().FindAll(s => s.name == "ResultStar(Clone)"));

		// The level-up popup holds the result buttons until a tap closes it.
		Assert.Contains("Raise the level of 1", p.Text("DispText"));
		Assert.False(p.Find("RetryBtn(Clone)").collider2D.enabled);
		p.Tap("LevelUpPopup(Clone)");
		p.Wait(0.6f);
		Assert.Null(p.Find("LevelUpPopup(Clone)"));
		Assert.True(p.Find("RetryBtn(Clone)").collider2D.enabled);
		// After the level-up, the countdown text shows 0:40, the limit seen at level 1.
		Assert.Equal("0:40", p.Text("CountDownTimer(Clone)"));
	}
}
