using UnityEngine;
using Xunit;

public class GunfightMenuTests
{
	static Play ToResult(System.Action before = null)
	{
		Play p = new Play("GameView", 1, before);
		Assert.True(p.Until(() => p.All<TargetMark>().Count > 0, 10));
		p.Tap(p.All<TargetMark>()[0]);
		Assert.True(p.Until(() => p.Find("RetryBtn(Clone)") != null, 40));
		return p;
	}

	static Play Paused()
	{
		Play p = new Play("GameView");
		Assert.True(p.Until(() => p.Find("PauseBtn(Clone)") != null && p.Find("PauseBtn(Clone)").collider2D.enabled, 10));
		p.Tap("PauseBtn(Clone)");
		p.Wait(0.6f);
		return p;
	}

	[Fact]
	public void RetryStartsANewRound()
	{
		using Play p = ToResult();
		p.Tap("RetryBtn(Clone)");
		Assert.Contains("[ga] event uiAction buttonPress retry_gunFight 1", p.Output);
		p.Wait(1.1f);
		Assert.Equal("0", p.Text("Score"));
		// With no saved player level the countdown restarts at 0:30, while GunfightTests sees 0:40
		// at level 1.
		Assert.Equal("0:30", p.Text("CountDownTimer(Clone)"));
		Assert.Empty(p.All<EnemyObj>());
		Assert.Empty(p.All<TargetMark>());
		foreach (string gone in new[] { "BulletHole(Clone)", "ResultBoard(Clone)", "RetryBtn(Clone)", "BackTitleBtn(Clone)", "TwitterBear(Clone)", "GrayMask(Clone)" })
		{
			Assert.Null(p.Find(gone));
		}
		float x = p.Find("Nyango(Clone)").transform.position.x;
		// The cat is back at its start, left of x -1.5.
		Assert.True(x < -1.5f);
		Assert.True(p.Until(() => p.All<TargetMark>().Count > 0, 10));
	}

	[Fact]
	public void BackToTitleFromTheResult()
	{
		using Play p = ToResult(() => PlayerPrefs.SetInt("isLanguageJP", 1));
		p.Tap("BackTitleBtn(Clone)");
		p.Wait(2.5f);
		Assert.Contains("[scene] TitleView", p.Output);
		Assert.Contains("[bgm] stop", p.Output);
		// Only the output before the scene line is searched, so the banner must be hidden before
		// the title scene loads.
		Assert.EndsWith("[ad] banner hidden", p.Output.Substring(0, p.Output.IndexOf("[scene]")).Trim());
		// Leaving from the result sets isShowFullAd to 1, while leaving from the pause, below,
		// leaves it 0.
		Assert.Equal(1, PlayerPrefs.GetInt("isShowFullAd"));
		Assert.Null(p.Find("BackGround"));
		Assert.NotNull(p.Find("FadeManager"));
	}

	[Fact]
	public void BackToTitleFromThePause()
	{
		using Play p = Paused();
		p.Tap("PauseBackTitleBtn(Clone)");
		p.Wait(2.5f);
		Assert.Contains("[scene] TitleView", p.Output);
		Assert.Equal(0, PlayerPrefs.GetInt("isShowFullAd"));
	}

	[Fact]
	public void PauseMenuHoldsThePlayAndGoesBack()
	{
		using Play p = Paused();
		string time = p.Text("CountDownTimer(Clone)");
		// A pause turns every target's collider off, shows the banner and freezes the countdown
		// text for at least 2 s.
		Assert.All(p.All<TargetMark>(), t => Assert.False(t.collider2D.enabled));
		Assert.EndsWith("[ad] banner shown", p.Output.Trim());
		p.Wait(2);
		Assert.Equal(time, p.Text("CountDownTimer(Clone)"));

		p.Tap("HelpButton(Clone)");
		Assert.Equal("Tap to destroy.", p.Text("DispText_nor"));
		// While the help popup is open the back button takes no taps. Each popup is gone 0.6 s
		// after its tap.
		Assert.False(p.Find("OptionBackButton(Clone)").collider2D.enabled);
		p.Tap("HelpPopup(Clone)");
		Assert.Contains("time will be extended", p.Text("DispText_balloon"));
		p.Wait(0.6f);
		Assert.Null(p.Find("HelpPopup(Clone)"));
		p.Tap("HelpPopup2(Clone)");
		p.Wait(0.6f);
		Assert.Null(p.Find("HelpPopup2(Clone)"));

		p.Tap("CreditButton(Clone)");
		Assert.Contains("[SOUND]", p.Text("DispText"));
		p.Tap("CreditPopup(Clone)");
		p.Wait(0.6f);
		Assert.Null(p.Find("CreditPopup(Clone)"));

		p.Tap("ProfileButton(Clone)");
		Assert.Contains("[lobi] profile", p.Output);
		p.Tap("RankingButton(Clone)");
		Assert.Contains("[lobi] rankings", p.Output);

		p.Tap("OptionBackButton(Clone)");
		Assert.Null(p.Find("PauseBoard(Clone)"));
		Assert.EndsWith("[ad] banner hidden", p.Output.Trim());
		p.Wait(2);
		// After resuming, the countdown moves again and at least one target takes taps.
		Assert.NotEqual(time, p.Text("CountDownTimer(Clone)"));
		Assert.Contains(p.All<TargetMark>(), t => t.collider2D.enabled);
	}

	[Fact]
	public void SoundButtonsTurnTheSoundsOffAndOn()
	{
		using Play p = Paused();
		p.Tap("SEButton(Clone)");
		p.Tap("BGMButton(Clone)");
		p.Tap("OptionBackButton(Clone)");
		Assert.True(p.Until(() => p.Find("PauseBtn(Clone)").collider2D.enabled, 2));
		// This records the output length before the tap, so only lines logged after it are
		// searched.
		int from = p.Output.Length;
		p.Tap("PauseBtn(Clone)");
		// With sound effects off, tapping pause logs no [se] line.
		Assert.DoesNotContain("[se]", p.Output.Substring(from));

		p.Wait(0.6f);
		p.Tap("SEButton(Clone)");
		p.Tap("OptionBackButton(Clone)");
		Assert.True(p.Until(() => p.Find("RetryBtn(Clone)") != null, 40));
		from = p.Output.Length;
		p.Tap("RetryBtn(Clone)");
		p.Wait(1.1f);
		// With sound effects back on, the retry logs se12, while music, still off, logs no bgm
		// line.
		Assert.Contains("[se] se12", p.Output.Substring(from));
		Assert.DoesNotContain("[bgm] bgm", p.Output.Substring(from));
	}

	[Fact]
	public void TweetBearOpensTheTweetWithTheScore()
	{
		using Play p = ToResult();
		p.Tap("TwitterBear(Clone)");
		Assert.False(p.Find("RetryBtn(Clone)").collider2D.enabled);
		p.Wait(2);
		Assert.True(p.Find("RetryBtn(Clone)").collider2D.enabled);
		Assert.Contains("[ga] event uiAction buttonPress twitter_gunFight 1", p.Output);
		// The tweet text carries the score of 1 from the single tap in ToResult.
		Assert.Contains("[url] https://twitter.com/intent/tweet?text=%5BGUN+FIGHT+MODE%5D+SCORE+%3A+1+", p.Output);
	}

	[Fact]
	public void SavedStagePicksBackgroundAndFeintLottery()
	{
		// Both rounds use seed 2, so only the saved stage differs. Stage 2 loads the saloon
		// background and turns the feint lottery on, while stage 0 leaves the background sprite
		// null and the lottery off.
		using (Play p = new Play("GameView", 2, () => PlayerPrefs.SetInt("selEnemy", 2)))
		{
			p.Wait(0.1f);
			Assert.Equal("Image/Background/saloon_bg", p.Sprite("BackGround"));
			Assert.True(p.Find("BackGround").GetComponent<GameView>().isAppearFeint);
		}
		using (Play p = new Play("GameView", 2, () => PlayerPrefs.SetInt("selEnemy", 0)))
		{
			p.Wait(0.1f);
			Assert.Null(p.Find("BackGround").GetComponent<SpriteRenderer>().sprite);
			Assert.False(p.Find("BackGround").GetComponent<GameView>().isAppearFeint);
		}
	}
}
