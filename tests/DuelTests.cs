using UnityEngine;
using Xunit;

public class DuelTests
{
	[Fact]
	public void D1_DuelWonScoresAndTheNextBossWalksIn()
	{
		using Play p = new Play("DuelView");
		Assert.True(p.Until(() => p.Find("DuelTargetMark(Clone)") != null, 15));
		Assert.EndsWith("text_fire_v2", p.Sprite("ShoutText(Clone)"));
		p.Tap("DuelTargetMark(Clone)");
		Assert.True(p.Until(() => p.Text("Score") == "1", 6));
		Assert.Equal(1, PlayerPrefs.GetInt("lb_boss_flag0"));
		BossObj next = null;
		Assert.True(p.Until(() => (next = p.All<BossObj>().Find(b => b.transform.position.x > 1.3f)) != null, 6));
		float x = next.transform.position.x;
		p.Wait(0.5f);
		Assert.True(next.transform.position.x < x);
	}
}
