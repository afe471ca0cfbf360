// The host's part of the editor: builds the scene objects and the prefabs of the two scenes, with
// the names, children, components and animation clips that the scripts look up, and fills each
// field as the editor would. Art and sound are missing: blank sprites and clips stand in.
using UnityEngine;

public static class Scenes
{
	// Builds the named scene; false when there is no such scene here (TitleView is not part of this code).
	public static bool Build(string scene)
	{
		switch (scene)
		{
			case "GameView":
				Engine.Build(BuildGameView);
				return true;
			case "DuelView":
				Engine.Build(BuildDuelView);
				return true;
		}
		return false;
	}

	static GameObject Sprite(GameObject parent, string name, float x, float y)
	{
		GameObject go = parent == null ? Engine.Prefab(name) : Engine.Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.AddComponent<SpriteRenderer>();
		return go;
	}

	static GameObject Sprite(string name) { return Sprite(null, name, 0f, 0f); }

	static GameObject Text(GameObject parent, string name, float x, float y)
	{
		GameObject go = parent == null ? Engine.Prefab(name) : Engine.Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<TextMesh>();
		return go;
	}

	static GameObject Box(GameObject go, float width, float height)
	{
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}

	static Animation Anim(GameObject go, bool auto, params (string name, float length, bool loop)[] clips)
	{
		Animation a = go.AddComponent<Animation>();
		a.playAutomatically = auto;
		foreach ((string name, float length, bool loop) c in clips) a.AddClip(c.name, c.length, c.loop);
		return a;
	}

	// A particle effect: a particle system with child particle systems, as the damage effects are.
	static GameObject Particle(string name)
	{
		GameObject go = Sprite(name);
		go.AddComponent<ParticleSystem>();
		GameObject p = Sprite(go, name + "_particle", 0f, 0f);
		p.AddComponent<ParticleSystem>();
		Sprite(p, "smoke", 0f, 0f).AddComponent<ParticleSystem>();
		Sprite(p, "spark", 0f, 0f).AddComponent<ParticleSystem>();
		return go;
	}

	static GameObject Body(string name)
	{
		GameObject go = Sprite(name);
		go.AddComponent<Rigidbody2D>();
		return go;
	}

	static GameObject Walker(string name, float x, float y, string body)
	{
		GameObject go = Sprite(null, name, x, y);
		go.AddComponent<Rigidbody2D>();
		Sprite(go, body, 0f, 0f);
		Anim(Sprite(go, "LeftFoot", -0.15f, -0.6f), true, ("EnemyLeftFoot@Move", 0.5f, true));
		Anim(Sprite(go, "RightFoot", 0.15f, -0.6f), true, ("EnemyRightFoot@Move", 0.5f, true));
		return go;
	}

	// The objects and prefabs that both scenes have.
	class Common
	{
		public CGoogleAnalytics ga;
		public GameObject nyango, spark, bulletHole, markBreak, fade, shoutText, result, countDownTimer, stopwatch, time, score;
		public GameObject grayMask, tumbleweed, pauseBoard, pauseBack, bgmBtn, seBtn, helpBtn, creditBtn, helpPopup, helpPopup2, creditPopup;
		public GameObject rankingBtn, profileBtn, semiBarrel, gerenukBarrel, tamaBarrel, valuationText;
		public GameObject damageEffect, damageExplosion, spout, machinegun, explosion1, explosion2, explosion3, explosion4, splitParts, splitHead;
		public GameObject muzzleFlash, ricochet, ricochet2, damageHole;
	}

	static Common BuildCommon()
	{
		Common c = new Common();

		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0f, 0f, -10f);
		camera.AddComponent<Camera>();
		camera.AddComponent<MainCamera>();
		camera.AddComponent<MotionBlur>();
		Anim(camera, false, ("MainCamera@Move", 0.5f, false), ("MainCamera@Explosion", 0.5f, false));

		GameObject score = new GameObject("Score");
		score.transform.position = new Vector3(-3.8f, 2.6f, 0f);
		score.AddComponent<MeshRenderer>();
		score.AddComponent<TextMesh>().text = "0";

		GameObject sound = new GameObject("SoundManager");
		SoundManager sm = sound.AddComponent<SoundManager>();
		sm.BGM = new AudioClip[6];
		for (int i = 0; i < sm.BGM.Length; i++) sm.BGM[i] = new AudioClip { name = "bgm" + i };
		sm.SE = new AudioClip[22];
		for (int i = 0; i < sm.SE.Length; i++) sm.SE[i] = new AudioClip { name = "se" + i };
		sm.BGMsource = sound.AddComponent<AudioSource>();
		sm.SEsource = sound.AddComponent<AudioSource>();

		new GameObject("FadeManager").AddComponent<FadeManager>();
		c.ga = new GameObject("GoogleAnalytics").AddComponent<CGoogleAnalytics>();
		new GameObject("AdMobManager").AddComponent<AdMobManager>();

		c.damageEffect = Particle("DamageEffect");
		c.damageExplosion = Particle("DamageEffect_explosion");
		c.spout = Particle("EffectSpout");
		c.machinegun = Particle("EffectMachinegun");
		c.explosion1 = Particle("Explosion1");
		c.explosion2 = Particle("Explosion2");
		c.explosion3 = Particle("Explosion3");
		c.explosion4 = Particle("Explosion4");
		c.splitParts = Body("SplitParts");
		c.splitHead = Body("SplitHead");
		c.muzzleFlash = Sprite("MuzzleFlash");
		c.ricochet = Sprite("RicochetFlash");
		c.ricochet2 = Sprite("RicochetFlash2");
		c.damageHole = Sprite("DamageHole");

		c.nyango = Box(Sprite(null, "Nyango", -4.5f, 1f), 0.5f, 2f);
		c.nyango.AddComponent<Rigidbody2D>();
		Anim(c.nyango, false, ("Nyango@Recoil", 0.2f, false));
		Anim(Sprite(c.nyango, "Head", 0f, 0.6f), false, ("NyangoHead@Move", 1f, true));
		Anim(Sprite(c.nyango, "LeftFoot", -0.1f, -0.8f), false, ("NyangoLeftFoot@Move", 0.5f, true));
		Anim(Sprite(c.nyango, "RightFoot", 0.1f, -0.8f), false, ("NyangoRightFoot@Move", 0.5f, true));
		Sprite(c.nyango, "Holster", 0f, -0.3f);
		Sprite(c.nyango, "Hand", 0.2f, 0f);
		NyangoObj no = c.nyango.AddComponent<NyangoObj>();
		no.effectParticlePrefab = c.damageEffect;
		no.effectParticle2Prefab = c.spout;
		no.nyangoSplitHeadPrefab = Body("NyangoSplitHead");
		no.nyangoSplitLFootPrefab = Body("NyangoSplitLFoot");
		no.nyangoSplitRFootPrefab = Body("NyangoSplitRFoot");
		no.nyangoWinPrefab = Sprite("NyangoWin");
		no.muzzleFlashPrefab = c.muzzleFlash;
		no.damageExplosionPrefab = c.damageExplosion;
		no.damageHolePrefab = c.damageHole;

		c.spark = Sprite("EffectSpark");
		c.bulletHole = Sprite("BulletHole");
		c.markBreak = Sprite("MarkBreakParticle");
		c.fade = Sprite("BattleFade");
		c.fade.AddComponent<Fade>();
		c.shoutText = Sprite(null, "ShoutText", 0f, 1.5f);
		c.result = Sprite("Result");
		c.countDownTimer = Text(null, "CountDownTimer", 0f, 2.6f);
		CountDownTimer cdt = c.countDownTimer.AddComponent<CountDownTimer>();
		cdt.timeText = c.countDownTimer.GetComponent<TextMesh>();
		cdt.CountDownTextPrefab = Sprite(null, "CountDownText", 0f, 0.5f);
		Anim(cdt.CountDownTextPrefab, false, ("CountDownText@FadeOut", 1f, false));
		c.stopwatch = Engine.Prefab("Stopwatch");
		c.stopwatch.AddComponent<Stopwatch>();
		c.time = Text(null, "Time", 0f, 0f);
		c.score = Text(null, "ResultScore", 0f, 0f);
		Anim(c.score, false, ("ResultScore@Scaling", 0.5f, false));
		c.grayMask = Sprite("GrayMask");
		c.tumbleweed = Sprite("Tumbleweed");
		c.valuationText = Sprite("ValuationText");
		Sprite(c.valuationText, "Text", 0f, 0.5f);

		c.pauseBoard = Sprite("PauseBoard");
		Anim(c.pauseBoard, true, ("PauseBoard@MoveIn", 0.5f, false));
		c.bgmBtn = Box(Sprite(null, "BGMButton", -1.5f, 1f), 2f, 0.8f);
		c.seBtn = Box(Sprite(null, "SEButton", 1.5f, 1f), 2f, 0.8f);
		c.helpBtn = Box(Sprite(null, "HelpButton", -1.5f, 0f), 2f, 0.8f);
		c.creditBtn = Box(Sprite(null, "CreditButton", 1.5f, 0f), 2f, 0.8f);
		c.rankingBtn = Box(Sprite(null, "RankingButton", -1.5f, -1f), 2f, 0.8f);
		c.profileBtn = Box(Sprite(null, "ProfileButton", 1.5f, -1f), 2f, 0.8f);
		c.pauseBack = Box(Sprite(null, "OptionBackButton", -1.5f, -2f), 2f, 0.8f);
		c.helpPopup = Popup("HelpPopup", "DispText_nor", "DispText_hard", "DispText_order", "DispText_fever", "DispText_fake");
		c.helpPopup2 = Popup("HelpPopup2", "DispText_dynamite", "DispText_balloon", "DispText_bb");
		c.creditPopup = Popup("CreditPopup", "DispText");
		c.semiBarrel = Sprite("SemiBarrel");
		c.gerenukBarrel = Sprite("GerenukBarrel");
		c.tamaBarrel = Sprite("TamaBarrel");
		return c;
	}

	static GameObject Popup(string name, params string[] texts)
	{
		GameObject go = Box(Sprite(name), 5f, 4f);
		Anim(go, true, ("Popup@MoveIn", 0.5f, false), ("Popup@MoveOut", 0.5f, false));
		for (int i = 0; i < texts.Length; i++) Text(go, texts[i], 0f, 1.2f - i * 0.6f);
		return go;
	}

	// A result or pause button: its graphic on child 0 with the press clip.
	static GameObject Button(string name, float x, float y)
	{
		GameObject go = Box(Sprite(null, name, x, y), 1.6f, 0.8f);
		Anim(Sprite(go, "Button", 0f, 0f), false, ("Button@Vibrate", 0.3f, false));
		return go;
	}

	static GameObject TwitterBear()
	{
		return Box(Walker("TwitterBear", 3.4f, -2f, "Body"), 1f, 1.2f);
	}

	static void Enemy(EnemyObj e, Common c)
	{
		e.effectParticlePrefab = c.damageEffect;
		e.effectParticleSpoutPrefab = c.spout;
		e.effectParticleMachinegunPrefab = c.machinegun;
		e.effectParticleExplosion1Prefab = c.explosion1;
		e.effectParticleExplosion2Prefab = c.explosion2;
		e.effectParticleExplosion3Prefab = c.explosion3;
		e.effectParticleExplosion4Prefab = c.explosion4;
		e.damageExplosionPrefab = c.damageExplosion;
		e.enemySplitPartsPrefab = c.splitParts;
		e.enemySplitHeadPrefab = c.splitHead;
		e.enemyShieldPrefab = Sprite("Shield");
		e.breakShieldPrefab = Sprite("BreakShield");
		e.breakShieldBPrefab = Sprite("BreakShieldB");
		e.breakShieldRPrefab = Sprite("BreakShieldR");
		e.breakShieldYPrefab = Sprite("BreakShieldY");
		e.muzzleFlashPrefab = c.muzzleFlash;
		e.recochetsFlashPrefab = c.ricochet;
		e.recochetsFlash2Prefab = c.ricochet2;
	}

	static void BuildGameView()
	{
		Common c = BuildCommon();

		GameObject dispArea = new GameObject("ComboDispArea");
		dispArea.transform.position = new Vector3(0f, -2f, 0f);
		dispArea.AddComponent<SpriteRenderer>().color = new Color(1f, 0.765f, 0f, 0f);
		Anim(dispArea, true, ("ComboDispArea@Flash", 0.5f, true)).enabled = false;

		GameObject bg = new GameObject("BackGround");
		bg.AddComponent<SpriteRenderer>();
		GameView gv = bg.AddComponent<GameView>();
		gv.ga = c.ga;
		gv.nyangoPrefab = c.nyango;

		gv.bigBearPrefab = Box(Sprite(null, "BigBear", -0.5f, 6f), 2.4f, 3f);
		gv.bigBearPrefab.AddComponent<Rigidbody2D>();
		BigBearObj bb = gv.bigBearPrefab.AddComponent<BigBearObj>();
		bb.effectParticlePrefab = c.damageEffect;
		bb.effectParticleLExplosionPrefab = Sprite("EffectLExplosion");
		bb.effectParticleBlowoutPrefab = Sprite("EffectBlowout");
		bb.damageHolePrefab = c.damageHole;
		bb.damageExplosionPrefab = c.damageExplosion;
		bb.enemySplitHeadPrefab = Body("BigBearSplitHead");
		bb.enemySplitLFootPrefab = Body("BigBearSplitLFoot");
		bb.enemySplitRFootPrefab = Body("BigBearSplitRFoot");
		bb.enemySplitLHandPrefab = Body("BigBearSplitLHand");
		bb.enemySplitRHandPrefab = Body("BigBearSplitRHand");

		string[] enemies = { "EnemyA", "EnemyB", "EnemyC", "EnemyD", "EnemyMoving" };
		for (int i = 0; i < enemies.Length; i++)
		{
			gv.enemyPrefab[i] = Walker(enemies[i], 3f, 1f, "Body");
			Enemy(gv.enemyPrefab[i].AddComponent<EnemyObj>(), c);
		}

		GameObject target = Box(Sprite("TargetMark"), 1f, 0.9f);
		Sprite(target, "Mark", 0f, 0f);
		TargetMark tm = target.AddComponent<TargetMark>();
		tm.breakTargetParticle = Sprite("BreakTargetParticle");
		tm.breakTargetFParticle = Sprite("BreakTargetFParticle");
		tm.breakTargetBParticle = Sprite("BreakTargetBParticle");
		tm.breakTargetSBParticle = Sprite("BreakTargetSBParticle");
		tm.breakTargetSRParticle = Sprite("BreakTargetSRParticle");
		tm.breakTargetSYParticle = Sprite("BreakTargetSYParticle");
		tm.breakSparkParticle = Sprite("BreakSparkParticle");
		tm.feverGlitterParticle = Sprite("FeverGlitterParticle");

		gv.targetControlPrefab = Engine.Prefab("TargetMarkControl");
		TargetMarkControl tmc = gv.targetControlPrefab.AddComponent<TargetMarkControl>();
		tmc.targetMarkPrefab = target;
		tmc.fakeMarkPrefab = Sprite("FakeMark");
		tmc.fakeMarkPrefab.AddComponent<FakeMark>();
		tmc.bbTargetMarkPrefab = Box(Sprite("BBTargetMark"), 1f, 1f);
		tmc.bbTargetMarkPrefab.AddComponent<BBTargetMarkObj>();
		tmc.dynamitePrefab = Box(Sprite("Dynamite"), 0.8f, 0.8f);
		Anim(tmc.dynamitePrefab, true, ("Dynamite@Throw", 3f, false));
		tmc.dynamitePrefab.AddComponent<DynamiteObj>().breakDynamiteParticle = Particle("DynamiteExplosion");
		tmc.timeRecoveryPrefab = Box(Sprite(null, "TimeRecovery", -3f, -1.5f), 0.8f, 1f);
		Anim(tmc.timeRecoveryPrefab, true, ("TimeRecovery@Float", 5f, false));
		tmc.timeRecoveryPrefab.AddComponent<TimeRecoveryObj>();
		tmc.valuationTextPrefab = c.valuationText;

		gv.bossBattlePrefab = Sprite("BossBattle");
		gv.bulletHolePrefab = c.bulletHole;
		gv.markBreakParticlePrefab = c.markBreak;
		gv.fadePrefab = c.fade;
		gv.shoutTextPrefab = c.shoutText;
		gv.feverTextPrefab = Sprite(null, "FeverImageText", 0f, 1.5f);
		gv.comboTextPrefab = Text(null, "ComboText", 2.5f, 2f);
		gv.feverChainTextPrefab = Text(null, "FeverChainText", 2.5f, 2f);
		gv.resultPrefab = c.result;
		gv.countDownTimerPrefab = c.countDownTimer;
		gv.stopwatchPrefab = c.stopwatch;
		gv.timePrefab = c.time;
		gv.scorePrefab = c.score;
		gv.grayMaskPrefab = c.grayMask;
		gv.resultBoardPrefab = Sprite(null, "ResultBoard", 0f, 0.5f);

		gv.retryBtnPrefab = Button("RetryBtn", -1.5f, -2.2f);
		RetryBtn retry = gv.retryBtnPrefab.AddComponent<RetryBtn>();
		retry.effectSparkPrefab = c.spark;
		retry.ga = c.ga;
		gv.backMenuBtnPrefab = Button("BackTitleBtn", 1.5f, -2.2f);
		gv.backMenuBtnPrefab.AddComponent<BackTitleBtn>().effectSparkPrefab = c.spark;
		gv.twitterBearPrefab = TwitterBear();
		TwitterBearObj tb = gv.twitterBearPrefab.AddComponent<TwitterBearObj>();
		tb.effectParticlePrefab = Sprite("TweetEffect");
		tb.effectParticle2Prefab = c.spout;
		tb.tbSplitHeadPrefab = Body("TwitterBearSplitHead");
		tb.tbSplitBodyPrefab = Body("TwitterBearSplitBody");
		tb.ga = c.ga;
		gv.resultStarPrefab = Sprite(null, "ResultStar", -1.1f, -0.2f);
		gv.levelNumberPrefab = Sprite(null, "LevelNumber", 1.5f, -0.2f);
		gv.resultRankingBtnPrefab = Box(Sprite(null, "ResultRankingBtn", 0f, -2.2f), 1f, 0.8f);
		gv.levelUpPopupPrefab = Popup("LevelUpPopup", "DispText");

		gv.tumbleweedPrefab = c.tumbleweed;
		gv.pauseBtnPrefab = Box(Sprite(null, "PauseBtn", 4f, 2.6f), 0.8f, 0.8f);
		gv.pauseBtnPrefab.AddComponent<PauseBtn>();
		gv.pauseBoardPrefab = c.pauseBoard;
		gv.pauseBackBtnPrefab = c.pauseBack;
		gv.soundBGMBtnPrefab = c.bgmBtn;
		gv.soundSEBtnPrefab = c.seBtn;
		gv.helpBtnPrefab = c.helpBtn;
		gv.creditBtnPrefab = c.creditBtn;
		gv.pauseBackTitleBtnPrefab = Button("PauseBackTitleBtn", 1.5f, -2f);
		gv.pauseBackTitleBtnPrefab.AddComponent<PauseBackTitleBtn>().effectSparkPrefab = c.spark;
		gv.helpPopupPrefab = c.helpPopup;
		gv.helpPopup2Prefab = c.helpPopup2;
		gv.creditPopupPrefab = c.creditPopup;
		gv.rankingBtnPrefab = c.rankingBtn;
		gv.profileBtnPrefab = c.profileBtn;
		gv.semiBarrelPrefab = c.semiBarrel;
		gv.gerenukBarrelPrefab = c.gerenukBarrel;
		gv.tamaBarrelPrefab = c.tamaBarrel;
	}

	static void BuildDuelView()
	{
		Common c = BuildCommon();

		string[] grounds = { "BGAnime_ground_front", "BGAnime_ground_front2", "BGAnime_ground_mid", "BGAnime_ground_mid2" };
		string[] groundClips = { "BGGroundFro1@move", "BGGroundFro2@move", "BGGroundMid1@move", "BGGroundMid2@move" };
		for (int i = 0; i < grounds.Length; i++)
		{
			GameObject ground = new GameObject(grounds[i]);
			ground.AddComponent<SpriteRenderer>();
			Anim(ground, true, (groundClips[i], 4f, true));
		}

		GameObject bg = new GameObject("BackGround");
		bg.AddComponent<SpriteRenderer>();
		DuelView dv = bg.AddComponent<DuelView>();
		dv.ga = c.ga;
		dv.nyangoPrefab = c.nyango;

		dv.bossBattlePrefab = Engine.Prefab("BossBattle");
		BossBattle bb = dv.bossBattlePrefab.AddComponent<BossBattle>();
		bb.targetPrefab = Box(Sprite("DuelTargetMark"), 1f, 0.9f);
		Sprite(bb.targetPrefab, "Mark", 0f, 0f);
		DuelTargetMark dtm = bb.targetPrefab.AddComponent<DuelTargetMark>();
		dtm.breakTargetParticle = Sprite("BreakTargetParticle");
		dtm.breakSparkParticle = Sprite("BreakSparkParticle");
		bb.crossMarkPrefab = Sprite("CrossMark");
		bb.shoutTextPrefab = c.shoutText;
		bb.nyangoShotTimePrefab = Text(null, "NyangoShotTime", -1.5f, 2.2f);
		bb.bossShotTimePrefab = Text(null, "BossShotTime", 1.5f, 2.2f);
		bb.valuationTextPrefab = c.valuationText;
		bb.stopwatchPrefab = c.stopwatch;
		bb.timePrefab = c.time;
		bb.duelAnimetionPrefab = Sprite("DuelAnimation");
		bb.duelAnimetionPrefab.AddComponent<Animator>();
		Sprite(Sprite(bb.duelAnimetionPrefab, "enemy", 1f, 0f), "image", 0f, 0f);
		Sprite(Sprite(bb.duelAnimetionPrefab, "nyango", -1f, 0f), "image", 0f, 0f);
		string[] bosses = { "BossBob", "BossGeoff", "BossGordon", "BossMexico", "BossSpider", "BossCactus" };
		for (int i = 0; i < bosses.Length; i++)
		{
			GameObject boss = Walker(bosses[i], 1.2f, 1f, "Body");
			Anim(boss.transform.GetChild(0).gameObject, false, ("Boss@Recoil", 0.2f, false), ("Boss@RecoilLoop", 0.2f, true));
			BossObj bo = boss.AddComponent<BossObj>();
			bo.effectParticlePrefab = c.damageEffect;
			bo.effectParticleSpoutPrefab = c.spout;
			bo.effectParticleMachinegunPrefab = c.machinegun;
			bo.effectParticleExplosion1Prefab = c.explosion1;
			bo.effectParticleExplosion2Prefab = c.explosion2;
			bo.effectParticleExplosion3Prefab = c.explosion3;
			bo.effectParticleExplosion4Prefab = c.explosion4;
			bo.damageExplosionPrefab = c.damageExplosion;
			bo.enemySplitPartsPrefab = c.splitParts;
			bo.enemySplitHeadPrefab = c.splitHead;
			bo.muzzleFlashPrefab = c.muzzleFlash;
			bo.recochetsFlashPrefab = c.ricochet;
			bo.recochetsFlash2Prefab = c.ricochet2;
			bo.damageHolePrefab = c.damageHole;
			bb.enemyPrefab[i] = boss;
		}

		dv.bulletHolePrefab = c.bulletHole;
		dv.markBreakParticlePrefab = c.markBreak;
		dv.fadePrefab = c.fade;
		dv.shoutTextPrefab = c.shoutText;
		dv.resultPrefab = c.result;
		dv.countDownTimerPrefab = c.countDownTimer;
		dv.stopwatchPrefab = c.stopwatch;
		dv.timePrefab = c.time;
		dv.scorePrefab = c.score;
		dv.grayMaskPrefab = c.grayMask;
		dv.resultBoardPrefab = Sprite(null, "DuelResultBoard", 0f, 0.5f);
		dv.retryBtnPrefab = Button("DuelRetryBtn", -1.5f, -2.2f);
		DuelRetryBtn retry = dv.retryBtnPrefab.AddComponent<DuelRetryBtn>();
		retry.effectSparkPrefab = c.spark;
		retry.ga = c.ga;
		dv.backMenuBtnPrefab = Button("DuelBackTitleBtn", 1.5f, -2.2f);
		dv.backMenuBtnPrefab.AddComponent<DuelBackTitleBtn>().effectSparkPrefab = c.spark;
		dv.twitterBearPrefab = TwitterBear();
		DuelTwitterBearObj tb = dv.twitterBearPrefab.AddComponent<DuelTwitterBearObj>();
		tb.effectParticlePrefab = Sprite("TweetEffect");
		tb.effectParticle2Prefab = c.spout;
		tb.tbSplitHeadPrefab = Body("TwitterBearSplitHead");
		tb.tbSplitBodyPrefab = Body("TwitterBearSplitBody");
		tb.ga = c.ga;
		dv.resultRankingBtnPrefab = Box(Sprite(null, "DuelResultRankingBtn", 0f, -2.2f), 1f, 0.8f);
		dv.tumbleweedPrefab = c.tumbleweed;

		dv.pauseBtnPrefab = Box(Sprite(null, "PauseBtn", 4f, 2.6f), 0.8f, 0.8f);
		dv.pauseBtnPrefab.AddComponent<DuelPauseBtn>();
		dv.pauseBoardPrefab = c.pauseBoard;
		dv.pauseBackBtnPrefab = c.pauseBack;
		dv.soundBGMBtnPrefab = c.bgmBtn;
		dv.soundSEBtnPrefab = c.seBtn;
		dv.helpBtnPrefab = c.helpBtn;
		dv.creditBtnPrefab = c.creditBtn;
		dv.pauseBackTitleBtnPrefab = Button("DuelPauseBackTitleBtn", 1.5f, -2f);
		dv.pauseBackTitleBtnPrefab.AddComponent<DuelPauseBackTitleBtn>().effectSparkPrefab = c.spark;
		dv.helpPopupPrefab = c.helpPopup;
		dv.helpPopup2Prefab = c.helpPopup2;
		dv.creditPopupPrefab = c.creditPopup;
		dv.rankingBtnPrefab = c.rankingBtn;
		dv.profileBtnPrefab = c.profileBtn;
		dv.semiBarrelPrefab = c.semiBarrel;
		dv.gerenukBarrelPrefab = c.gerenukBarrel;
		dv.tamaBarrelPrefab = c.tamaBarrel;
	}
}
