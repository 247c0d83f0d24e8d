/*
 * Plays the game scene on the host's simulated clock and checks stage set-up, sector unlocking,
 * monster behaviour, the boss intro, and the wave and time-attack modes. Play stores the act, slot
 * and game type before loading SceneGame, so tests that need other gear or another difficulty
 * change the storage before calling it. Helpers move the hero with touches on the pad, where x 250
 * walks right and x 50 walks left, kill monsters by calling SetAttackDamage directly, and advance
 * time with Host.Wait. The asserts depend on that time passing: death clips ending, monsters
 * standing up, spawns and countdowns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The game scene: stage set-up from data, sectors, monsters, boss, wave and time attack.</summary>
	public class GameSceneTests : Fresh
	{
		/// <summary>Starts the game scene as the menu's play button leaves it: the game type and selection set.</summary>
		static void Play(Constants.GAME_TYPE type, int act = 0, int slot = 0)
		{
			// The selection is stored before the load so the new scene finds it, and one second
			// lets the scene's set-up run before any test looks.
			GameInformationStorage gis = GameInformationStorage.GetSharedInstance();
			gis.SetSelectedDungeonStage(act);
			gis.SetSelectedDungeonIndex(slot);
			gis.SetGameType(type);
			Application.LoadLevel("SceneGame");
			Host.Wait(1f);
		}

		static List<EnemyObject> Monsters(int group)
		{
			// Monsters are filtered by group number. In these stages group 0 is the first sector,
			// group 1 the next, and group 2 the one after the boss intro.
			return CharacterManager.GetSharedInstance().GetListOfMonsters().Select(m => m.GetComponent<EnemyObject>()).Where(e => e.GetGroupNumber() == group).ToList();
		}

		/// <summary>Walks the hero right on the pad for a moment.</summary>
		static void WalkRight(float seconds)
		{
			// Invariant culture keeps the decimal point a dot, so the wait command reads "0.3"
			// even when the current culture writes commas. The last half second lets the hero come
			// to a stop.
			Run("touch 250 150", "wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture), "release", "wait 0.5");
		}

		/// <summary>Kills a monster with hero hits (a boss may evade one).</summary>
		static void Kill(EnemyObject monster)
		{
			// The hit is repeated until IsDead, so a hit the monster evades is simply tried again.
			Transform hero = CharacterManager.GetSharedInstance().GetPlayerGameObject().transform;
			while (!monster.IsDead()) monster.SetAttackDamage(100000, hero, 0, false, false, 0f, 0f, 0, 0f);
		}

		/// <summary>Kills each monster of the group and lets the death clips play out.</summary>
		static void Kill(int group)
		{
			Monsters(group).ForEach(Kill);
			// The 1.5 s wait lets death clips end; only then do dead monsters leave the list, as 6
			// becoming 5 in the HP test shows.
			Host.Wait(1.5f);
		}

		/// <summary>Plays by input as a player does: walks on while no monster is up, else turns to the nearest, closes in and
		/// attacks with skills 1 and 2 when they are ready; gives whether the stage was cleared before the hero fell.</summary>
		static bool PlayToTheEnd()
		{
			PlayerObject hero = CharacterManager.GetSharedInstance().GetPlayerObject();
			// The loop is capped at 1000 steps and stops early when the hero dies or the game
			// ends.
			for (int i = 0; i < 1000 && !hero.IsDead() && !GameUIManager.GetSharedInstance().GetIsGameOver(); i++)
			{
				// The target is the nearest active, living monster by x distance. None means the
				// sector is clear, so the hero walks on.
				EnemyObject target = CharacterManager.GetSharedInstance().GetListOfMonsters().Select(m => m.GetComponent<EnemyObject>())
					.Where(e => e.IsActive() && !e.IsDead()).OrderBy(e => Mathf.Abs(e.transform.position.x - hero.transform.position.x)).FirstOrDefault();
				if (target == null) { WalkRight(0.15f); continue; }
				float dx = target.transform.position.x - hero.transform.position.x;
				// A touch toward the target: beyond 1.5 units it is held 0.2 s to close in, within
				// reach only 0.02 s to turn.
				Run(dx > 0 ? "touch 250 150" : "touch 50 150", Mathf.Abs(dx) > 1.5f ? "wait 0.2" : "wait 0.02", "release");
				// In reach, both skills and a plain attack are pressed, and 0.62 s lets the attack
				// play out.
				if (Mathf.Abs(dx) <= 1.5f) Run("click Button (Skill1)", "click Button (Skill2)", "click Button (Attack)", "wait 0.62");
			}
			// A death also ends the game, so a clear is game over with the hero still alive.
			return GameUIManager.GetSharedInstance().GetIsGameOver() && !hero.IsDead();
		}

		[Fact]
		public void TheStageLoadsItsDataAndTheFirstSectorSpawnsWithItsEffects()
		{
			Play(Constants.GAME_TYPE.STAGEGAME);

			Assert.NotNull(Host.Find("Dungeon_v1-1(Clone)"));
			// The expected fog colour is the first entry of a new GameStageManager's fog array.
			Assert.Equal(new GameStageManager()._colorFogArray[0], RenderSettings.fogColor);
			Assert.Single(LightmapSettings.lightmaps);
			Assert.Equal(Vector3.zero, CharacterManager.GetSharedInstance().GetPlayerGameObject().transform.position);
			Assert.Equal(6, CharacterManager.GetSharedInstance().GetListOfMonsters().Count);
			// Before the hero moves, all six monsters are built but inactive.
			Assert.All(CharacterManager.GetSharedInstance().GetListOfMonsters(), m => Assert.False(m.activeSelf));

			// A short walk triggers the first sector: group 0 activates and its spawn effect
			// shows, group 1 stays hidden, and the first spawn sits at x 5.
			Run("touch 250 150", "wait 0.3");
			string shown = Run("show");

			Assert.All(Monsters(0), m => Assert.True(m.IsActive()));
			Assert.All(Monsters(1), m => Assert.False(m.gameObject.activeSelf));
			Assert.Contains("Effect3(Clone)", shown);
			Assert.Equal(new Vector3(5, 0, 0), Monsters(0)[0].GetSpawnPosition());
		}

		[Fact]
		public void AMonsterLosesHPFallsDownStandsUpAndDies()
		{
			Play(Constants.GAME_TYPE.STAGEGAME);
			WalkRight(0.3f);
			EnemyObject monster = Monsters(0)[0];
			Transform hero = CharacterManager.GetSharedInstance().GetPlayerGameObject().transform;

			// This hit knocks the monster down and shows a damage label of 7. It stands up after
			// about 1.1 s and is back on its feet after another 1.1 s.
			monster.SetAttackDamage(7, hero, 2, false, true, 0f, 0f, 0, 0.5f);
			Assert.True(monster.IsDown());
			Assert.Contains("LabelDamage(Clone) \"7\"", Run("show CenterAnchor"));
			Host.Wait(1.1f);
			Assert.True(monster.IsStandingUp());
			Host.Wait(1.1f);
			Assert.False(monster.IsDown() || monster.IsStandingUp());

			Kill(monster);
			// A dead monster stays in the list until its clip ends, so the count falls only after
			// 1.5 s. The kill is counted and black souls are added.
			Assert.Equal(6, CharacterManager.GetSharedInstance().GetListOfMonsters().Count);
			Host.Wait(1.5f);
			Assert.Equal(5, CharacterManager.GetSharedInstance().GetListOfMonsters().Count);
			Assert.Equal(1, GameInformationStorage.GetSharedInstance().GetMonsterKillCntForTimeAttack());
			Assert.True(GameStageManager.GetSharedInstance().GetAddingBlackSoulInGame() > 0);
		}

		[Fact]
		public void MonstersCloseInAndHitTheHero()
		{
			Play(Constants.GAME_TYPE.STAGEGAME);
			PlayerObject hero = CharacterManager.GetSharedInstance().GetPlayerObject();
			WalkRight(0.3f);

			// Ten idle seconds let group 0 walk to within 2 units of the hero and land hits.
			Host.Wait(10f);

			Assert.True(hero.GetHP() < hero.GetHPMax());
			Assert.All(Monsters(0), m => Assert.True(Mathf.Abs(m.transform.position.x - hero.transform.position.x) < 2f));
		}

		[Fact]
		public void ClearingSectorsOpensTheNextThenTheBossIntroThenTheResult()
		{
			Play(Constants.GAME_TYPE.STAGEGAME);
			GameObject hero = CharacterManager.GetSharedInstance().GetPlayerGameObject();
			WalkRight(0.3f);
			WalkRight(5f);
			// While group 0 lives the hero cannot pass x 14 and group 1 stays hidden; killing
			// group 0 raises the limit to 32.
			Assert.True(hero.transform.position.x <= 14f);
			Assert.All(Monsters(1), m => Assert.False(m.gameObject.activeSelf));

			Kill(0);
			Assert.Equal(32f, GameStageManager.GetSharedInstance().GetPositionLimitMax());
			WalkRight(1f);
			Assert.All(Monsters(1), m => Assert.True(m.IsActive()));

			Kill(1);
			// Killing group 1 starts the boss intro: a boss camera, the hero hidden and Lilith
			// shown. After 1.5 s the hero and the first angel are back.
			Assert.NotNull(GameUIManager.GetSharedInstance().GetBossCameraObject());
			Assert.False(hero.activeSelf);
			Assert.Contains("Lilith(Clone)", Run("show"));
			Host.Wait(1.5f);
			Assert.True(hero.activeSelf);
			Assert.True(CharacterManager.GetSharedInstance().GetAngelFirstGameObject().activeSelf);
			WalkRight(1f);
			Assert.True(Monsters(2)[0].IsActive());

			Kill(2);
			// Killing the boss group ends the game and shows the result panel.
			Assert.True(GameUIManager.GetSharedInstance().GetIsGameOver());
			Assert.True(Host.Find("PanelResult").activeSelf);
		}

		[Fact]
		public void WaveModeRunsItsWavesOneAfterAnother()
		{
			Play(Constants.GAME_TYPE.WAVEGAME);
			Assert.Equal("Wave Dungeon 1", Host.Find("WaveInfo/Label").GetComponent<UILabel>().text);
			WalkRight(0.2f);
			Assert.All(Monsters(0), m => Assert.True(m.IsActive()));
			Assert.All(Monsters(1), m => Assert.False(m.gameObject.activeSelf));

			Kill(0);
			// Clearing a wave shows WaveInfo with the next wave's number and activates the next
			// group at once, with no walking needed.
			Assert.True(Host.Find("WaveInfo").activeSelf);
			Assert.Equal("Wave Dungeon 2", Host.Find("WaveInfo/Label").GetComponent<UILabel>().text);
			Assert.All(Monsters(1), m => Assert.True(m.IsActive()));

			Kill(1);
			// After the second wave there is no boss camera intro, and group 2 is active half a
			// second later.
			Assert.Null(GameUIManager.GetSharedInstance().GetBossCameraObject());
			Host.Wait(0.5f);
			Assert.True(Monsters(2)[0].IsActive());
			Kill(2);
			Assert.True(GameUIManager.GetSharedInstance().GetIsGameOver());
		}

		[Fact]
		public void TimeAttackRespawnsKilledMonstersAndCountsTheKills()
		{
			Play(Constants.GAME_TYPE.TIMEATTACK);
			Assert.Equal("[f0ebdc]2:00:00", GameStageManager.GetSharedInstance().GetRemainGameTimeStr());
			WalkRight(0.2f);
			List<GameObject> monsters = CharacterManager.GetSharedInstance().GetListOfMonsters();
			// Three monsters are active at first. Killing one and waiting 2 s leaves eight, all
			// active, with one kill counted and the clock below 1:59:59.
			Assert.Equal(3, monsters.Count(m => m.activeSelf));

			Kill(monsters.First(m => m.activeSelf).GetComponent<EnemyObject>());
			Host.Wait(2f);

			Assert.Equal(8, monsters.Count);
			Assert.Equal(8, monsters.Count(m => m.activeSelf));
			Assert.Equal(1, GameInformationStorage.GetSharedInstance().GetMonsterKillCntForTimeAttack());
			Assert.StartsWith("[f0ebdc]1:5", GameStageManager.GetSharedInstance().GetRemainGameTimeStr());
		}

		[Fact]
		public void TwoTimeAttackKillsAtOnceStillBringInTheDelayedBoss()
		{
			Play(Constants.GAME_TYPE.TIMEATTACK);
			WalkRight(0.2f);
			List<GameObject> monsters = CharacterManager.GetSharedInstance().GetListOfMonsters();

			// Two kills in the same step still leave seven monsters after 2 s, every one of them
			// active.
			monsters.Where(m => m.activeSelf).Take(2).Select(m => m.GetComponent<EnemyObject>()).ToList().ForEach(Kill);
			Host.Wait(2f);

			Assert.Equal(7, monsters.Count);
			Assert.All(monsters, m => Assert.True(m.activeSelf));
		}

		[Fact]
		public void OnlyMonstersOffTheScreenCountAsUnseen()
		{
			Play(Constants.GAME_TYPE.STAGEGAME);
			WalkRight(0.3f);
			List<EnemyObject> group = Monsters(0);
			// Moved to x -3, behind the hero, this monster is the only one reported as unseen; the
			// rest stay on screen.
			group[0].transform.position = new Vector3(-3, 0, 0);

			Assert.Equal(new[] { group[0].gameObject }, CharacterManager.GetSharedInstance().GetUnvisibleMonsterList());
		}

		[Fact]
		public void InAMultiplayerGameTheOpponentsAngelFollowsIt()
		{
			// The opponent's status is stored before Play so the opponent and its angel 5 are
			// built with the scene. The JSON places the opponent at x 6 with no rotation, and 3 s
			// lets both move there.
			GameInformationStorage.GetSharedInstance().SetEnemyPlayerStatus(new EnemyPlayerStatus { characterType = 1, nHp = 100, angelatk = 1, skill = new int[6], angel = 5 });
			Play(Constants.GAME_TYPE.STAGEGAME);
			CharacterManager.GetSharedInstance().SetEnemyPlayerTransform("{\"0\":{\"x\":6,\"y\":0,\"z\":0,\"rx\":0,\"ry\":0,\"rz\":0,\"rw\":1}}");
			Host.Wait(3f);

			Assert.True(Host.Find("EnemyAndra(Clone)").transform.position.x > 5f);
			Assert.True(Mathf.Abs(Host.Find("Angel5(Clone)").transform.position.x - Host.Find("EnemyAndra(Clone)").transform.position.x) < 1f);
		}

		[Fact]
		public void StageEffectAndAnimationSoundNumbersReadDotDecimalsUnderACommaCulture()
		{
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			// German culture writes decimals with a comma, yet the data's dot decimals 0.3 and 0.6
			// must still parse. The finally block restores the culture so later tests are
			// unaffected.
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				Play(Constants.GAME_TYPE.STAGEGAME);
				Assert.Equal(0.3f, Monsters(0)[1].GetSpawnPosition().z);
				Assert.Equal(0.6f, SoundEffectManager.GetSharedInstance().GetSoundEffectInformationDictionary()["Amos"].listAnimation[0].listSoundEffectTime[1].fBeginTime);

				EffectManager.GetSharedInstance().ShowEffectWithTypeAndPosition(5, Vector3.zero);
				Host.Wait(0.2f);
				// After 0.2 s the effect's audio source has a clip loaded.
				Assert.NotNull(Host.Find("Effect5(Clone)").GetComponent<AudioSource>().clip);
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void AfterTheFirstGroupATapBackStillLetsTheHeroWalkOnToTheNext()
		{
			Play(Constants.GAME_TYPE.STAGEGAME);
			WalkRight(0.3f);
			Kill(0);

			// A tap back toward the left after the first group must not stop the long walk from
			// reaching group 1.
			Run("touch 50 150", "release");
			WalkRight(5f);

			Assert.All(Monsters(1), m => Assert.True(m.IsActive()));
		}

		[Fact]
		public void AHardStageIsClearedByAHeroWithBoughtGear()
		{
			// What the easier stages pay for: the fifth weapon and the fourth angel (55,000 gold), enchanted, and skill 2.
			DefineManager.Instance().SetDefine(DefineType.WeaponAmos, "0001, 0001, 0001, 0001, 0021, 0000, 0000, 0000, 0000, 0000, 4");
			DefineManager.Instance().SetDefine(DefineType.Angel, "1, 1, 1, 11, 0, 0, 0, 0, 0, 0, 3");
			DefineManager.Instance().SetDefine(DefineType.SkillAmos, "1, 1, 0");
			// The define strings are written, then ReloadData reads them into storage so Play sees
			// the gear; the difficulty is set after that.
			GameInformationStorage.GetSharedInstance().ReloadData();
			GameInformationStorage.GetSharedInstance().SetSelectedDungeonType(DungeonType.Hard);
			Play(Constants.GAME_TYPE.STAGEGAME);

			Assert.True(PlayToTheEnd());
			Assert.True(Host.Find("PanelResult").activeSelf);
		}

		[Fact]
		public void TheTimeAttackCountdownIsShownAndEndsTheGameWithItsResult()
		{
			Play(Constants.GAME_TYPE.TIMEATTACK);
			PlayerObject hero = CharacterManager.GetSharedInstance().GetPlayerObject();
			// With huge HP only the clock can end the game, and 120 s waits out the two minutes.
			hero.nHPMax = hero.nHP = 1000000;
			WalkRight(0.2f);
			Assert.StartsWith("[f0ebdc]1:59:", Host.Find("Label (Time)").GetComponent<UILabel>().text);

			Host.Wait(120f);

			Assert.True(GameUIManager.GetSharedInstance().GetIsGameOver());
			Assert.True(Host.Find("TimeAttackScoreTitle").activeSelf);
		}

		[Fact]
		public void AWaveGiveUpScoresTheTimeOfItsOwnGame()
		{
			Play(Constants.GAME_TYPE.WAVEGAME);
			WalkRight(0.2f);
			// In wave mode 120 s brings up the continue popup, and Main gives up. The loop waits
			// up to 5 s for the result panel, and the playing time read then must hold through 10
			// more seconds: played 125 gives (300 - 125) * 10 = 1750, formatted with the current
			// culture's group separator.
			Host.Wait(120f);
			Assert.True(GameUIManager.GetSharedInstance().IsShowingContinuePopup());

			Run("click PanelContinue/TweenObject/Button (Main)");
			for (int i = 0; i < 50 && !Host.Find("PanelGameModeResult").activeSelf; i++) Host.Wait(0.1f);
			int played = GameStageManager.GetSharedInstance().GetIntegerPlayingTime();
			Host.Wait(10f);

			Assert.Equal(((300 - played) * 10).ToString("n0"), Host.Find("PanelGameModeResult/Label (TimeScore)").GetComponent<UILabel>().text);
		}

		[Fact]
		public void AStageWithNoDataFileOfItsOwnPlaysTheFallbackStage()
		{
			// Act 3, slot 4 still builds dungeon 4-5, and its six monsters and 14-unit limit come
			// from the fallback stage's data.
			Play(Constants.GAME_TYPE.STAGEGAME, 3, 4);

			Assert.NotNull(Host.Find("Dungeon_v4-5(Clone)"));
			Assert.Equal(6, CharacterManager.GetSharedInstance().GetListOfMonsters().Count);
			Assert.Equal(14f, GameStageManager.GetSharedInstance().GetPositionLimitMax());
		}
	}
}
