/*
 * Exercises the hero inside the game scene. Play stores the chosen hero in PlayerPrefs, reloads
 * the shared storage so it reads that choice, selects stage 0 of dungeon 0 and loads the game
 * scene directly. Each test then drives the on-screen pad and buttons through the Run helper or
 * calls PlayerObject methods. Hero is fetched from the character manager on every read, so after a
 * swap it returns the hero now in play. MeetTheFirstMonsters comes before any check that needs a
 * monster in reach, and the fixed waits in seconds are tied to the lengths of the animations being
 * checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The hero in the game scene: the pad, the attack and skill buttons, hits, death, potion and swap.</summary>
	public class HeroTests : Fresh
	{
		static PlayerObject Hero { get { return CharacterManager.GetSharedInstance().GetPlayerObject(); } }

		/// <summary>Starts stage 1-1 with the hero chosen, as the menu's play button leaves it.</summary>
		static void Play(CharacterType hero = CharacterType.AMOS)
		{
			// The preference must be written before ReloadData, which is the step that makes the
			// storage pick up the hero.
			PlayerPrefs.SetInt("CurrentCharacterType", (int)hero);
			GameInformationStorage gis = GameInformationStorage.GetSharedInstance();
			gis.ReloadData();
			gis.SetSelectedDungeonStage(0);
			gis.SetSelectedDungeonIndex(0);
			gis.SetGameType(Constants.GAME_TYPE.STAGEGAME);
			// Unlike GameUITests.Play, this skips the loading scene; one second lets the scene's
			// objects start.
			Application.LoadLevel("SceneGame");
			Host.Wait(1f);
		}

		/// <summary>The first group spawns as the hero sets off; its monsters then walk up to the hero.</summary>
		static void MeetTheFirstMonsters()
		{
			// A touch at (250, 150) walks the hero right, as the pad test shows. The three seconds
			// after release give the monsters time to reach the hero.
			Run("touch 250 150", "wait 0.3", "release", "wait 3");
		}

		[Fact]
		public void ThePadMovesTheHeroAndADoubleTapDashes()
		{
			Play();
			// Holding (250, 150) runs the hero toward +x facing 90 degrees, and it idles on
			// release. A touch at (50, 150) turns it to 270 degrees and moves it back.
			Run("touch 250 150", "wait 0.5");
			Assert.Equal("run", Hero.GetCurrentPlayerAnimationName());
			Run("release");
			float x = Hero.transform.position.x;
			Assert.True(x > 0.5f);
			Assert.Equal(90f, Hero.transform.eulerAngles.y, 1);
			Assert.Equal("idle", Hero.GetCurrentPlayerAnimationName());

			Run("touch 50 150", "wait 0.3", "release");
			Assert.True(Hero.transform.position.x < x);
			Assert.Equal(270f, Hero.transform.eulerAngles.y, 1);

			x = Hero.transform.position.x;
			// Two touches with no wait between them make a double tap: the hero dashes, covering
			// more than 2.5 units in a second.
			Run("wait 1", "touch 250 150", "release", "touch 250 150");
			Assert.True(Hero.IsDash());
			Run("release", "wait 1");
			Assert.True(Hero.transform.position.x - x > 2.5f);
			Assert.Equal(90f, Hero.transform.eulerAngles.y, 1);
		}

		[Fact]
		public void TheAttackButtonPlaysTheChainDamagesMonstersAndBuildsTheCombo()
		{
			Play();
			MeetTheFirstMonsters();

			string shown = "";
			// Four clicks 0.7 s apart step through normal_01_1 to normal_01_4, and each click's
			// output must be exactly the clicked line. The center anchor dumps are joined, so the
			// damage and combo labels may appear after any of the hits.
			for (int i = 0; i < 4; i++)
			{
				Assert.Equal("clicked Button (Attack)", Run("click Button (Attack)").Trim());
				Assert.Equal("normal_01_" + (i + 1), Hero.GetCurrentPlayerAnimationName());
				shown += Run("wait 0.4", "show CenterAnchor");
				Run("wait 0.3");
			}

			Assert.Contains("LabelDamage(Clone) \"", shown);
			Assert.Contains("Label (Combo) \"[f0ebdc]", shown);
		}

		[Fact]
		public void ASkillDealsItsDamageThenWaitsItsCooldown()
		{
			Play(CharacterType.ANDRA);
			MeetTheFirstMonsters();
			// The cooldown after a skill is base minus per-level cut times level, checked to one
			// decimal. For example, a base of 10, a cut of 0.5 and level 2 give 9.
			int level = GameInformationStorage.GetSharedInstance().GetAndraSkillList()[0];

			Run("click Button (Skill1)");
			Assert.Equal("skill_01_1", Hero.GetCurrentPlayerAnimationName());
			Assert.Equal(Constants.andraCoolTime[0] - Constants.andraIncreaseCoolTime[0] * level, CharacterManager.GetSharedInstance().GetPlayerSkillCoolTimer(0, "Player1"), 1);
			Assert.Contains("LabelDamage(Clone) \"", Run("wait 0.5", "show CenterAnchor"));

			// One second later the skill is still cooling down and does not replay; after waiting
			// the full base time it plays again.
			Run("wait 1", "click Button (Skill1)");
			Assert.NotEqual("skill_01_1", Hero.GetCurrentPlayerAnimationName());

			Run("wait " + Constants.andraCoolTime[0], "click Button (Skill1)");
			Assert.Equal("skill_01_1", Hero.GetCurrentPlayerAnimationName());
		}

		[Fact]
		public void HitsLowerHPSomeAreEvadedAKnockDownGetsUpAndDeathOpensTheContinueStep()
		{
			Play();
			// Seeding UnityEngine.Random fixes the sequence that any roll drawn from it uses, so
			// the landed and evaded counts repeat.
			Random.InitState(7);
			int landed = 0, evaded = 0;
			for (int i = 0; i < 200; i++)
			{
				int hp = Hero.GetHP();
				Hero.SetAttackDamage(1, Hero.transform.position + Vector3.right, 0);
				// A landed hit removes exactly 1 HP and anything else counts as evaded, so HP must
				// end at max minus the landed count.
				if (Hero.GetHP() == hp - 1) landed++; else evaded++;
			}
			Assert.True(landed > 150 && evaded > 0);
			Assert.Equal(Hero.GetHPMax() - landed, Hero.GetHP());
			Assert.Contains("Sprite (Miss)", Run("show CenterAnchor"));

			// Hits with a last argument of 2 are repeated until the hero is down. 1.1 s later it
			// is getting up, and after another 1.1 s it is neither down nor getting up.
			Run("wait 1");
			while (!Hero.IsDown()) Hero.SetAttackDamage(1, Hero.transform.position + Vector3.right, 2);
			Run("wait 1.1");
			Assert.True(Hero.IsStandingUp());
			Run("wait 1.1");
			Assert.False(Hero.IsDown() || Hero.IsStandingUp());

			while (!Hero.IsDead()) Hero.SetAttackDamage(1000, Hero.transform.position + Vector3.right, 0);
			// The continue popup waits for the death clip: it is absent at once and shown 1.2 s
			// later.
			Assert.Equal("death_01", Hero.GetCurrentPlayerAnimationName());
			Assert.False(GameUIManager.GetSharedInstance().IsShowingContinuePopup());
			Run("wait 1.2");
			Assert.True(GameUIManager.GetSharedInstance().IsShowingContinuePopup());
		}

		[Fact]
		public void ThePotionHealsAndTheSwapButtonBringsInTheOtherHero()
		{
			Play();
			GameInformationStorage gis = GameInformationStorage.GetSharedInstance();
			// At full HP the potion button spends nothing. After a 50-damage hit the potion heals
			// 10 and uses one of the two potions.
			gis.SetNumberOfPotions(0, 2);
			Run("click Button (Potion)");
			Assert.Equal(2, gis.GetNumberOfPotions(0));

			while (Hero.GetHP() == Hero.GetHPMax()) Hero.SetAttackDamage(50, Hero.transform.position + Vector3.right, 0);
			int hp = Hero.GetHP();
			Run("wait 1", "click Button (Potion)");
			Assert.Equal(hp + 10, Hero.GetHP());
			Assert.Equal(1, gis.GetNumberOfPotions(0));

			// The swap puts the second hero in the same spot, hides the first player object and
			// switches from the first angel to the second.
			Run("touch 250 150", "wait 0.3", "release");
			Vector3 position = Hero.transform.position;
			Run("click Button (Swap)");
			Assert.Equal(CharacterType.ANDRA, Hero.GetCharacterType());
			Assert.Equal(position, Hero.transform.position);
			Assert.False(CharacterManager.GetSharedInstance().GetDictionaryOfPlayers()[0].activeSelf);
			Assert.True(CharacterManager.GetSharedInstance().GetAngelSecondGameObject().activeSelf);
			Assert.False(CharacterManager.GetSharedInstance().GetAngelFirstGameObject().activeSelf);
		}

		[Fact]
		public void OnlyTheActiveHerosLearntSkillsHaveUsableButtonsAndItsFaceShows()
		{
			// Andra's skill list of 0, 1, 0 leaves only her second skill learnt. While Amos leads,
			// his first button clicks and the second is disabled; after the swap it is the other
			// way round, and Andra's face shows on the HP bar.
			DefineManager.Instance().SetDefine(DefineType.SkillAndra, "0, 1, 0");
			Play();
			Assert.StartsWith("clicked", Run("click Button (Skill1)"));
			Assert.StartsWith("disabled", Run("click Button (Skill2)"));

			Run("click Button (Swap)");
			Assert.StartsWith("disabled", Run("click Button (Skill1)"));
			Assert.StartsWith("clicked", Run("click Button (Skill2)"));
			Assert.Equal("Ui_PlayerHp02", Host.Find("Sprite (Face)").GetComponent<UISprite>().spriteName);
		}

		[Fact]
		public void TheSelectedHeroLeadsWithItsOwnAngel()
		{
			// With Andra chosen she leads, and the first angel is hers, following within one unit
			// in x after a second of running.
			Play(CharacterType.ANDRA);
			Run("touch 250 150", "wait 1", "release", "wait 1");

			GameObject angel = CharacterManager.GetSharedInstance().GetAngelFirstGameObject();
			Assert.True(angel.activeSelf);
			Assert.Equal(CharacterType.ANDRA, Hero.GetCharacterType());
			Assert.True(Mathf.Abs(angel.transform.position.x - Hero.transform.position.x) < 1f);
		}

		[Fact]
		public void TheOtherHeroKeepsItsOwnSkillLevels()
		{
			// The second hero's skill level at index 1 comes from Andra's list (1, 2, 0), so it
			// reads 2 rather than Amos's 0.
			DefineManager.Instance().SetDefine(DefineType.SkillAmos, "3, 0, 0");
			DefineManager.Instance().SetDefine(DefineType.SkillAndra, "1, 2, 0");
			Play();

			Assert.Equal(2, GameInformationStorage.GetSharedInstance().GetSecondPlayerSkillLevel(1));
		}

		[Fact]
		public void InitCharacterShowsTheFirstHeroTypesLeftWeapon()
		{
			Play();
			// A bare Amos prefab gets an inactive blade under its left weapon bone; InitCharacter
			// and SetCharacterStats must turn it on.
			GameObject amos = (GameObject)Object.Instantiate(Resources.Load("Characters/Amos"));
			GameObject blade = new GameObject("W01_Blade");
			blade.transform.parent = amos.transform.Find("L_W_bone_001");
			blade.SetActive(false);
			PlayerObject player = amos.GetComponent<PlayerObject>();

			player.InitCharacter(CharacterType.AMOS);
			player.SetCharacterStats(10, 100, 0, 0, 0, 0, 1, 0, 0);

			Assert.True(blade.activeSelf);
		}

		[Fact]
		public void AnAttackSlideKeepsTheHeroOnItsLine()
		{
			Play();
			// A stage whose ground reaches far in depth.
			Host.Find("Ground").GetComponent<BoxCollider>().size = new Vector3(1000f, 1f, 400f);

			// With the ground 400 deep, only the hero's own movement holds its depth: the attack
			// slide must move it forward in x while z stays 0 to one decimal.
			Run("click Button (Attack)", "wait 0.5");

			Assert.True(Hero.transform.position.x > 0.1f);
			Assert.Equal(0f, Hero.transform.position.z, 1);
		}
	}
}
