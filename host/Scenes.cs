// The host's part of the editor: builds the scene objects and the prefabs of the two scenes, with
// the names, children, components and animation clips that the scripts look up, and fills each
// field as the editor would. Art and sound are missing: blank sprites and clips stand in.
using UnityEngine;

/// <summary>
/// Builds the objects of GameView or DuelView from the small helpers below, each of which returns
/// the object it made so calls can nest. Program.Main calls Build for its argument and also sets it
/// as Engine.SceneBuilder.
/// </summary>
public static class Scenes
{
	// Builds the named scene; false when there is no such scene here (TitleView is not part of this code).
	public static bool Build(string scene)
	{
		// Any other name returns false, and Program.Main then prints the scene names and exits
		// with code 2.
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

	/// <summary>
	/// With a null parent the object is made through Engine.Prefab, otherwise as a child through
	/// Engine.Child. Either way, x and y are local to the parent and z is 0, and the added
	/// SpriteRenderer lets Host's show list the sprite.
	/// </summary>
	static GameObject Sprite(GameObject parent, string name, float x, float y)
	{
		GameObject go = parent == null ? Engine.Prefab(name) : Engine.Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.AddComponent<SpriteRenderer>();
		return go;
	}

	/// <summary>
	/// Shorthand for a parentless prefab at the origin, used for most effect and split-part
	/// prefabs.
	/// </summary>
	static GameObject Sprite(string name) { return Sprite(null, name, 0f, 0f); }

	/// <summary>
	/// Like Sprite, but with a MeshRenderer and a TextMesh instead of a SpriteRenderer, so scripts
	/// can set text and Host's show prints it as text="...".
	/// </summary>
	static GameObject Text(GameObject parent, string name, float x, float y)
	{
		GameObject go = parent == null ? Engine.Prefab(name) : Engine.Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<TextMesh>();
		return go;
	}

	/// <summary>
	/// Only the size is set and center is left as it is; Host's tap by name aims at the transform
	/// position plus that center. go is returned so Box can wrap a Sprite call.
	/// </summary>
	static GameObject Box(GameObject go, float width, float height)
	{
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}

	/// <summary>
	/// Adds one Animation with every listed clip as a name, length and loop flag, and auto sets
	/// playAutomatically. For example, Anim(go, false, ("Nyango@Recoil", 0.2f, false)) gives one
	/// non-looping clip of length 0.2 that waits to be played.
	/// </summary>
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
		// The hierarchy is root, then name_particle, then smoke and spark, and every level has its
		// own ParticleSystem and SpriteRenderer.
		GameObject p = Sprite(go, name + "_particle", 0f, 0f);
		p.AddComponent<ParticleSystem>();
		Sprite(p, "smoke", 0f, 0f).AddComponent<ParticleSystem>();
		Sprite(p, "spark", 0f, 0f).AddComponent<ParticleSystem>();
		return go;
	}

	/// <summary>
	/// A sprite prefab with a Rigidbody2D, used for the pieces that split off enemies, bosses,
	/// Nyango and the bear.
	/// </summary>
	static GameObject Body(string name)
	{
		GameObject go = Sprite(name);
		go.AddComponent<Rigidbody2D>();
		return go;
	}

	static GameObject Walker(string name, float x, float y, string body)
	{
		// The body sprite is added before the feet, so it is child 0; BuildDuelView relies on that
		// to put the boss recoil clips on it. The feet sit 0.15 either side and 0.6 below, with
		// looping move clips that start on their own.
		GameObject go = Sprite(null, name, x, y);
		go.AddComponent<Rigidbody2D>();
		Sprite(go, body, 0f, 0f);
		Anim(Sprite(go, "LeftFoot", -0.15f, -0.6f), true, ("EnemyLeftFoot@Move", 0.5f, true));
		Anim(Sprite(go, "RightFoot", 0.15f, -0.6f), true, ("EnemyRightFoot@Move", 0.5f, true));
		return go;
	}

	// The objects and prefabs that both scenes have.
	// The objects and prefabs that both scenes have. The fields named as a script's fields are
	// filled into it by name (Fill), as the editor's serialization does.
	class Common
	{
		public CGoogleAnalytics ga;
		public GameObject nyangoPrefab, bulletHolePrefab, markBreakParticlePrefab, fadePrefab, shoutTextPrefab, resultPrefab;
		public GameObject countDownTimerPrefab, stopwatchPrefab, timePrefab, scorePrefab, grayMaskPrefab, tumbleweedPrefab;
		public GameObject pauseBoardPrefab, pauseBackBtnPrefab, soundBGMBtnPrefab, soundSEBtnPrefab, helpBtnPrefab, creditBtnPrefab;
		public GameObject helpPopupPrefab, helpPopup2Prefab, creditPopupPrefab, rankingBtnPrefab, profileBtnPrefab;
		public GameObject semiBarrelPrefab, gerenukBarrelPrefab, tamaBarrelPrefab, valuationTextPrefab;
		public GameObject effectSparkPrefab, effectParticlePrefab, effectParticleSpoutPrefab, effectParticleMachinegunPrefab;
		public GameObject effectParticleExplosion1Prefab, effectParticleExplosion2Prefab, effectParticleExplosion3Prefab, effectParticleExplosion4Prefab;
		public GameObject damageExplosionPrefab, enemySplitPartsPrefab, enemySplitHeadPrefab, muzzleFlashPrefab;
		public GameObject recochetsFlashPrefab, recochetsFlash2Prefab, damageHolePrefab;
	}

	// The tweet bear's parts, the same for both scenes' scripts.
	class TweetParts
	{
		public CGoogleAnalytics ga;
		public GameObject effectParticlePrefab, effectParticle2Prefab, tbSplitHeadPrefab, tbSplitBodyPrefab;
	}

	/// <summary>
	/// Copies each public field of source into the public field of script that has the same name,
	/// using the value at the time of the call. Names the script lacks are skipped, and a name
	/// match with an incompatible type makes SetValue throw. script is returned so the call chains
	/// with AddComponent.
	/// </summary>
	static T Fill<T>(T script, object source)
	{
		foreach (System.Reflection.FieldInfo f in source.GetType().GetFields())
		{
			System.Reflection.FieldInfo field = script.GetType().GetField(f.Name);
			if (field != null) field.SetValue(script, f.GetValue(source));
		}
		return script;
	}

	/// <summary>
	/// First makes the scene-wide objects (camera, score text, sound, fade and the other managers),
	/// then the prefabs both scenes share, recording them in a Common for Fill.
	/// </summary>
	static Common BuildCommon()
	{
		Common c = new Common();

		GameObject camera = new GameObject("Main Camera");
		// A z of -10 puts the camera in front of the sprites, which are all built at z 0.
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
		// Six BGM and 22 SE clips match the six BGMID and 22 SEID values, so every enum value is a
		// valid index for PlayBGM and PlaySE.
		sm.BGM = new AudioClip[6];
		for (int i = 0; i < sm.BGM.Length; i++) sm.BGM[i] = new AudioClip { name = "bgm" + i };
		sm.SE = new AudioClip[22];
		for (int i = 0; i < sm.SE.Length; i++) sm.SE[i] = new AudioClip { name = "se" + i };
		sm.BGMsource = sound.AddComponent<AudioSource>();
		sm.SEsource = sound.AddComponent<AudioSource>();

		new GameObject("FadeManager").AddComponent<FadeManager>();
		// Only this manager goes into Common, so Fill hands it to every script with a public field
		// named ga.
		c.ga = new GameObject("GoogleAnalytics").AddComponent<CGoogleAnalytics>();
		new GameObject("AdMobManager").AddComponent<AdMobManager>();

		c.effectParticlePrefab = Particle("DamageEffect");
		c.damageExplosionPrefab = Particle("DamageEffect_explosion");
		c.effectParticleSpoutPrefab = Particle("EffectSpout");
		c.effectParticleMachinegunPrefab = Particle("EffectMachinegun");
		c.effectParticleExplosion1Prefab = Particle("Explosion1");
		c.effectParticleExplosion2Prefab = Particle("Explosion2");
		c.effectParticleExplosion3Prefab = Particle("Explosion3");
		c.effectParticleExplosion4Prefab = Particle("Explosion4");
		c.enemySplitPartsPrefab = Body("SplitParts");
		c.enemySplitHeadPrefab = Body("SplitHead");
		c.muzzleFlashPrefab = Sprite("MuzzleFlash");
		c.recochetsFlashPrefab = Sprite("RicochetFlash");
		c.recochetsFlash2Prefab = Sprite("RicochetFlash2");
		c.damageHolePrefab = Sprite("DamageHole");

		c.nyangoPrefab = Box(Sprite(null, "Nyango", -4.5f, 1f), 0.5f, 2f);
		c.nyangoPrefab.AddComponent<Rigidbody2D>();
		Anim(c.nyangoPrefab, false, ("Nyango@Recoil", 0.2f, false));
		Anim(Sprite(c.nyangoPrefab, "Head", 0f, 0.6f), false, ("NyangoHead@Move", 1f, true));
		Anim(Sprite(c.nyangoPrefab, "LeftFoot", -0.1f, -0.8f), false, ("NyangoLeftFoot@Move", 0.5f, true));
		Anim(Sprite(c.nyangoPrefab, "RightFoot", 0.1f, -0.8f), false, ("NyangoRightFoot@Move", 0.5f, true));
		Sprite(c.nyangoPrefab, "Holster", 0f, -0.3f);
		Sprite(c.nyangoPrefab, "Hand", 0.2f, 0f);
		// Fill copies the values Common holds at this point. Prefabs assigned below this line,
		// from effectSparkPrefab onward, reach NyangoObj as null if it has such fields, so moving
		// this call changes what it receives.
		NyangoObj no = Fill(c.nyangoPrefab.AddComponent<NyangoObj>(), c);
		// The spout effect fills NyangoObj's second particle field, which Common has no field for.
		no.effectParticle2Prefab = c.effectParticleSpoutPrefab;
		no.nyangoSplitHeadPrefab = Body("NyangoSplitHead");
		no.nyangoSplitLFootPrefab = Body("NyangoSplitLFoot");
		no.nyangoSplitRFootPrefab = Body("NyangoSplitRFoot");
		no.nyangoWinPrefab = Sprite("NyangoWin");

		c.effectSparkPrefab = Sprite("EffectSpark");
		c.bulletHolePrefab = Sprite("BulletHole");
		c.markBreakParticlePrefab = Sprite("MarkBreakParticle");
		c.fadePrefab = Sprite("BattleFade");
		c.fadePrefab.AddComponent<Fade>();
		c.shoutTextPrefab = Sprite(null, "ShoutText", 0f, 1.5f);
		c.resultPrefab = Sprite("Result");
		c.countDownTimerPrefab = Text(null, "CountDownTimer", 0f, 2.6f);
		CountDownTimer cdt = c.countDownTimerPrefab.AddComponent<CountDownTimer>();
		// The timer writes into the TextMesh on its own object, added by Text.
		cdt.timeText = c.countDownTimerPrefab.GetComponent<TextMesh>();
		cdt.CountDownTextPrefab = Sprite(null, "CountDownText", 0f, 0.5f);
		Anim(cdt.CountDownTextPrefab, false, ("CountDownText@FadeOut", 1f, false));
		// A bare prefab with no renderer: Stopwatch keeps its own time.
		c.stopwatchPrefab = Engine.Prefab("Stopwatch");
		c.stopwatchPrefab.AddComponent<Stopwatch>();
		c.timePrefab = Text(null, "Time", 0f, 0f);
		c.scorePrefab = Text(null, "ResultScore", 0f, 0f);
		Anim(c.scorePrefab, false, ("ResultScore@Scaling", 0.5f, false));
		c.grayMaskPrefab = Sprite("GrayMask");
		c.tumbleweedPrefab = Sprite("Tumbleweed");
		c.valuationTextPrefab = Sprite("ValuationText");
		Sprite(c.valuationTextPrefab, "Text", 0f, 0.5f);

		c.pauseBoardPrefab = Sprite("PauseBoard");
		Anim(c.pauseBoardPrefab, true, ("PauseBoard@MoveIn", 0.5f, false));
		// The pause board's buttons form two columns at x -1.5 and 1.5 and rows at y 1, 0, -1 and
		// -2, each with a 2 by 0.8 collider that Host's tap NAME can hit.
		c.soundBGMBtnPrefab = Box(Sprite(null, "BGMButton", -1.5f, 1f), 2f, 0.8f);
		c.soundSEBtnPrefab = Box(Sprite(null, "SEButton", 1.5f, 1f), 2f, 0.8f);
		// Only the BGM button sets isBGM; the SE button keeps false.
		c.soundBGMBtnPrefab.AddComponent<SoundSwitchBtn>().isBGM = true;
		c.soundSEBtnPrefab.AddComponent<SoundSwitchBtn>();
		c.helpBtnPrefab = Box(Sprite(null, "HelpButton", -1.5f, 0f), 2f, 0.8f);
		c.creditBtnPrefab = Box(Sprite(null, "CreditButton", 1.5f, 0f), 2f, 0.8f);
		c.rankingBtnPrefab = Box(Sprite(null, "RankingButton", -1.5f, -1f), 2f, 0.8f);
		c.profileBtnPrefab = Box(Sprite(null, "ProfileButton", 1.5f, -1f), 2f, 0.8f);
		c.pauseBackBtnPrefab = Box(Sprite(null, "OptionBackButton", -1.5f, -2f), 2f, 0.8f);
		c.helpPopupPrefab = Popup("HelpPopup", "DispText_nor", "DispText_hard", "DispText_order", "DispText_fever", "DispText_fake");
		c.helpPopup2Prefab = Popup("HelpPopup2", "DispText_dynamite", "DispText_balloon", "DispText_bb");
		c.creditPopupPrefab = Popup("CreditPopup", "DispText");
		c.semiBarrelPrefab = Sprite("SemiBarrel");
		c.gerenukBarrelPrefab = Sprite("GerenukBarrel");
		c.tamaBarrelPrefab = Sprite("TamaBarrel");
		return c;
	}

	static GameObject Popup(string name, params string[] texts)
	{
		// A 5 by 4 collider that catches taps on the popup, plus move-in and move-out clips that
		// play on their own.
		GameObject go = Box(Sprite(name), 5f, 4f);
		Anim(go, true, ("Popup@MoveIn", 0.5f, false), ("Popup@MoveOut", 0.5f, false));
		// Texts stack downward from y 1.2 in steps of 0.6, so HelpPopup's five texts sit at 1.2,
		// 0.6, 0, -0.6 and -1.2.
		for (int i = 0; i < texts.Length; i++) Text(go, texts[i], 0f, 1.2f - i * 0.6f);
		return go;
	}

	// A result or pause button: its graphic on child 0 with the press clip.
	static GameObject Button(string name, float x, float y)
	{
		GameObject go = Box(Sprite(null, name, x, y), 1.6f, 0.8f);
		// The collider that is tapped is on the outer object, while the vibrate clip sits on its
		// child 0, named Button.
		Anim(Sprite(go, "Button", 0f, 0f), false, ("Button@Vibrate", 0.3f, false));
		return go;
	}

	/// <summary>
	/// T picks the bear's script, so both scenes share one layout: a walker at (3.4, -2) with a 1
	/// by 1.2 collider and its own freshly made effect and split prefabs.
	/// </summary>
	static GameObject TwitterBear<T>(Common c) where T : MonoBehaviour
	{
		GameObject go = Box(Walker("TwitterBear", 3.4f, -2f, "Body"), 1f, 1.2f);
		// TweetParts carries only the fields the bear scripts take, so Fill sets those and leaves
		// the script's other fields alone.
		Fill(go.AddComponent<T>(), new TweetParts
		{
			ga = c.ga,
			effectParticlePrefab = Sprite("TweetEffect"),
			effectParticle2Prefab = c.effectParticleSpoutPrefab,
			tbSplitHeadPrefab = Body("TwitterBearSplitHead"),
			tbSplitBodyPrefab = Body("TwitterBearSplitBody"),
		});
		return go;
	}

	static void Enemy(EnemyObj e, Common c)
	{
		// Each call makes new shield and break prefabs, so no two enemy prefabs share them.
		Fill(e, c);
		e.enemyShieldPrefab = Sprite("Shield");
		e.breakShieldPrefab = Sprite("BreakShield");
		e.breakShieldBPrefab = Sprite("BreakShieldB");
		e.breakShieldRPrefab = Sprite("BreakShieldR");
		e.breakShieldYPrefab = Sprite("BreakShieldY");
	}

	static void BuildGameView()
	{
		// Common comes first because every Fill below copies from it.
		Common c = BuildCommon();

		GameObject dispArea = new GameObject("ComboDispArea");
		dispArea.transform.position = new Vector3(0f, -2f, 0f);
		// The sprite's color has alpha 0 and the flash Animation is built disabled, so the area
		// starts invisible.
		dispArea.AddComponent<SpriteRenderer>().color = new Color(1f, 0.765f, 0f, 0f);
		Anim(dispArea, true, ("ComboDispArea@Flash", 0.5f, true)).enabled = false;

		// TargetMarkControl.Start finds GameView through an object named BackGround, so this name
		// must stay; DuelView's root uses the same name.
		GameObject bg = new GameObject("BackGround");
		bg.AddComponent<SpriteRenderer>();
		GameView gv = bg.AddComponent<GameView>();
		Fill(gv, c);

		// BigBear's prefab is placed at y 6, with a 2.4 by 3 collider.
		gv.bigBearPrefab = Box(Sprite(null, "BigBear", -0.5f, 6f), 2.4f, 3f);
		gv.bigBearPrefab.AddComponent<Rigidbody2D>();
		BigBearObj bb = Fill(gv.bigBearPrefab.AddComponent<BigBearObj>(), c);
		bb.effectParticleLExplosionPrefab = Sprite("EffectLExplosion");
		bb.effectParticleBlowoutPrefab = Sprite("EffectBlowout");
		bb.enemySplitHeadPrefab = Body("BigBearSplitHead");
		bb.enemySplitLFootPrefab = Body("BigBearSplitLFoot");
		bb.enemySplitRFootPrefab = Body("BigBearSplitRFoot");
		bb.enemySplitLHandPrefab = Body("BigBearSplitLHand");
		bb.enemySplitRHandPrefab = Body("BigBearSplitRHand");

		// gv.enemyPrefab is written by index but not allocated here, so GameView must already hold
		// an array of at least five; index i takes enemies[i].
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

		// Fill sets valuationTextPrefab here because TargetMarkControl has a public field of that
		// name.
		gv.targetControlPrefab = Engine.Prefab("TargetMarkControl");
		TargetMarkControl tmc = gv.targetControlPrefab.AddComponent<TargetMarkControl>();
		Fill(tmc, c);
		// The target built above becomes the prefab that every wave clones.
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

		gv.bossBattlePrefab = Sprite("BossBattle");
		gv.feverTextPrefab = Sprite(null, "FeverImageText", 0f, 1.5f);
		gv.comboTextPrefab = Text(null, "ComboText", 2.5f, 2f);
		gv.feverChainTextPrefab = Text(null, "FeverChainText", 2.5f, 2f);
		gv.resultBoardPrefab = Sprite(null, "ResultBoard", 0f, 0.5f);

		// The retry and back buttons sit at x -1.5 and 1.5, y -2.2.
		gv.retryBtnPrefab = Button("RetryBtn", -1.5f, -2.2f);
		Fill(gv.retryBtnPrefab.AddComponent<RetryBtn>(), c);
		gv.backMenuBtnPrefab = Button("BackTitleBtn", 1.5f, -2.2f);
		Fill(gv.backMenuBtnPrefab.AddComponent<BackTitleBtn>(), c);
		gv.twitterBearPrefab = TwitterBear<TwitterBearObj>(c);
		gv.resultStarPrefab = Sprite(null, "ResultStar", -1.1f, -0.2f);
		gv.levelNumberPrefab = Sprite(null, "LevelNumber", 1.5f, -0.2f);
		gv.resultRankingBtnPrefab = Box(Sprite(null, "ResultRankingBtn", 0f, -2.2f), 1f, 0.8f);
		gv.levelUpPopupPrefab = Popup("LevelUpPopup", "DispText");

		// The pause button is built at (4, 2.6) with a 0.8 by 0.8 collider, as in DuelView.
		gv.pauseBtnPrefab = Box(Sprite(null, "PauseBtn", 4f, 2.6f), 0.8f, 0.8f);
		gv.pauseBtnPrefab.AddComponent<PauseBtn>();
		gv.pauseBackTitleBtnPrefab = Button("PauseBackTitleBtn", 1.5f, -2f);
		Fill(gv.pauseBackTitleBtnPrefab.AddComponent<PauseBackTitleBtn>(), c);
	}

	static void BuildDuelView()
	{
		Common c = BuildCommon();

		// grounds[i] is animated by groundClips[i], so the two arrays must keep the same length
		// and order; each layer loops a clip of length 4 that starts on its own.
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
		Fill(dv, c);

		// A bare prefab whose BossBattle gets its own targets, marks and bosses below.
		dv.bossBattlePrefab = Engine.Prefab("BossBattle");
		BossBattle bb = dv.bossBattlePrefab.AddComponent<BossBattle>();
		Fill(bb, c);
		bb.targetPrefab = Box(Sprite("DuelTargetMark"), 1f, 0.9f);
		Sprite(bb.targetPrefab, "Mark", 0f, 0f);
		DuelTargetMark dtm = bb.targetPrefab.AddComponent<DuelTargetMark>();
		dtm.breakTargetParticle = Sprite("BreakTargetParticle");
		dtm.breakSparkParticle = Sprite("BreakSparkParticle");
		bb.crossMarkPrefab = Sprite("CrossMark");
		bb.nyangoShotTimePrefab = Text(null, "NyangoShotTime", -1.5f, 2.2f);
		bb.bossShotTimePrefab = Text(null, "BossShotTime", 1.5f, 2.2f);
		bb.duelAnimetionPrefab = Sprite("DuelAnimation");
		bb.duelAnimetionPrefab.AddComponent<Animator>();
		// DuelAnimation gets a child named enemy at x 1 and one named nyango at x -1, each holding
		// an image child.
		Sprite(Sprite(bb.duelAnimetionPrefab, "enemy", 1f, 0f), "image", 0f, 0f);
		Sprite(Sprite(bb.duelAnimetionPrefab, "nyango", -1f, 0f), "image", 0f, 0f);
		// bb.enemyPrefab must already have at least six slots, since boss i is stored in slot i.
		string[] bosses = { "BossBob", "BossGeoff", "BossGordon", "BossMexico", "BossSpider", "BossCactus" };
		for (int i = 0; i < bosses.Length; i++)
		{
			GameObject boss = Walker(bosses[i], 1.2f, 1f, "Body");
			// Child 0 is the body that Walker added first, so both recoil clips go on the body
			// rather than on a foot.
			Anim(boss.transform.GetChild(0).gameObject, false, ("Boss@Recoil", 0.2f, false), ("Boss@RecoilLoop", 0.2f, true));
			Fill(boss.AddComponent<BossObj>(), c);
			bb.enemyPrefab[i] = boss;
		}

		dv.resultBoardPrefab = Sprite(null, "DuelResultBoard", 0f, 0.5f);
		dv.retryBtnPrefab = Button("DuelRetryBtn", -1.5f, -2.2f);
		Fill(dv.retryBtnPrefab.AddComponent<DuelRetryBtn>(), c);
		dv.backMenuBtnPrefab = Button("DuelBackTitleBtn", 1.5f, -2.2f);
		Fill(dv.backMenuBtnPrefab.AddComponent<DuelBackTitleBtn>(), c);
		dv.twitterBearPrefab = TwitterBear<DuelTwitterBearObj>(c);
		dv.resultRankingBtnPrefab = Box(Sprite(null, "DuelResultRankingBtn", 0f, -2.2f), 1f, 0.8f);

		dv.pauseBtnPrefab = Box(Sprite(null, "PauseBtn", 4f, 2.6f), 0.8f, 0.8f);
		dv.pauseBtnPrefab.AddComponent<DuelPauseBtn>();
		dv.pauseBackTitleBtnPrefab = Button("DuelPauseBackTitleBtn", 1.5f, -2f);
		Fill(dv.pauseBackTitleBtnPrefab.AddComponent<DuelPauseBackTitleBtn>(), c);
	}
}
