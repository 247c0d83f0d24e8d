/*
 * Drives the stage-clear bonus scene end to end through the command runner. Each test stores a
 * stage selection, loads the game through the load scene, ends the stage, steps through the result
 * panel into the clear scene, then checks the player's wealth and what the scene shows. Currencies
 * are read back from GameInformationStorage, and Wealth sums all three, so a payout in any of them
 * shows up as one difference between a snapshot taken before and one taken after. Online tests
 * call UseServer before loading the logo, so the clear is sent to the local server, where a
 * handler can watch or rewrite the replies.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ClearBonusTests : Fresh
	{
		/// <summary>
		/// Object paths are built by joining strings, so each prefix ends with a slash; the
		/// gashapon popup sits under the clear scene's main panel.
		/// </summary>
		const string Scene = "StageClearSceneManager/PanelMain/";
		const string Gasha = Scene + "GashaponPopup/";

		static GameInformationStorage GIS { get { return GameInformationStorage.GetSharedInstance(); } }
		/// <summary>
		/// Stored counts are XORed with Constants.davinci, and XORing again gives the plain number
		/// back.
		/// </summary>
		static int RedSoul { get { return GIS.GetRedSoul() ^ Constants.davinci; } }
		/// <summary>
		/// Gold, black souls and red souls are summed, so a reward paid in any of them, or red
		/// souls spent on a spin, moves this one figure.
		/// </summary>
		static int Wealth { get { return (GIS.GetGold() ^ Constants.davinci) + (GIS.GetBlackSoul() ^ Constants.davinci) + RedSoul; } }

		/// <summary>A stage (act, slot, difficulty) played and cleared, its result passed, then the clear scene until the gashapon offer.</summary>
		static void ClearBonus(int stage, int index, DungeonType type)
		{
			// Called only to create the shared AdManager; the returned value is not used.
			AdManager.GetSharedInstance();
			GIS.SetGameType(Constants.GAME_TYPE.STAGEGAME);
			GIS.SetSelectedDungeonType(type);
			GIS.SetSelectedDungeonStage(stage);
			GIS.SetSelectedDungeonIndex(index);
			DefineManager.Instance().SetDefine(DefineType.ContinualPlay, 1);
			// SCENE_GAME is queued as the next scene before the load scene starts, and four
			// seconds then carry it into SceneGame, which the assert checks.
			SceneManager.Instance._nextScene = SceneManager.SceneType.SCENE_GAME;
			SceneManager.Instance.LoadScene(SceneManager.SceneType.SCENE_LOAD);
			Run("wait 4");
			Assert.Equal("SceneGame", Host.LoadedLevel);
			// Ends the stage at once as if every monster had died; twelve seconds bring up the
			// result panel before its Next button is clicked, and nine more reach the clear bonus
			// scene.
			GameStageManager.GetSharedInstance().MonstersAreAllDead();
			Run("wait 12", "click GameUI(Clone)/Camera/Anchor/PanelResult/ButtonNext", "wait 9");
			Assert.Equal("SceneClearBonus", Host.LoadedLevel);
		}

		static int BoxAmount()
		{
			// The label starts with a colour tag, so only the text after the first ']' is parsed:
			// "[f0ebdc]120" gives 120.
			string text = Host.Find(Scene + "AnchorCenter/RewardObject/Label (Amount)").GetComponent<UILabel>().text;
			return int.Parse(text.Substring(text.IndexOf(']') + 1));
		}

		[Fact]
		public void TheRewardIsGrantedOnceAndShownInTheBox()
		{
			int before = Wealth;
			ClearBonus(1, 2, DungeonType.Normal);
			// Cancelling the gashapon keeps the plain reward and shows the reward box, whose label
			// text is returned.
			string amount = Run("click " + Gasha + "Button (cancel)", "show " + Scene + "AnchorCenter/RewardObject");

			int reward = Wealth - before;
			// The bounds are 1 and 70 scaled by 1.2 and 12 and truncated to int, which gives 14
			// and 1008.
			Assert.InRange(reward, (int)(1 * 1.2f * 12), (int)(70 * 1.2f * 12));
			Assert.Contains("Label (Amount) \"[f0ebdc]" + reward + "\"", amount);
			// Three seconds later the difference is unchanged, so the reward was granted exactly
			// once.
			Run("wait 3");
			Assert.Equal(reward, Wealth - before);
		}

		[Fact]
		public void OnlineTheRewardComesFromTheServer()
		{
			UseServer();
			Application.LoadLevel("0.SceneLogo");
			Run("wait 14", "click PrologueSceneManager/Button (skip)", "wait 8");
			// After the prologue, GuestMode reads false, so this player is signed in, not playing
			// as a guest.
			Assert.Equal("false", DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString());
			int before = Wealth;

			ClearBonus(0, 3, DungeonType.Easy);

			int reward = Wealth - before;
			// Here the scale is 0.7 and 4, so the low bound is 2 (2.8 truncated).
			Assert.InRange(reward, (int)(1 * 0.7f * 4), (int)(70 * 0.7f * 4));
			Assert.Contains("[f0ebdc]" + reward, Run("click " + Gasha + "Button (cancel)", "show " + Scene + "AnchorCenter/RewardObject"));
		}

		[Fact]
		public void OnlineARefusedClearIsSentAgainOnlyWhenThePlayerConfirms()
		{
			GameServer server = UseServer();
			int sent = 0;
			bool refuse = true;
			// Each clear_stage request is counted, and while refuse is set its reply is rewritten
			// to an error code 9 answer. Interlocked keeps the count right if the handler runs off
			// the test thread.
			server.Answered += (request, response) =>
			{
				if (request.Path != "play/clear_stage.php") return;
				System.Threading.Interlocked.Increment(ref sent);
				if (refuse) response.Body = "{\"code\":9,\"message\":\"maintenance\"}";
			};
			Application.LoadLevel("0.SceneLogo");
			Run("wait 14", "click PrologueSceneManager/Button (skip)", "wait 8");

			ClearBonus(0, 3, DungeonType.Easy);
			// The refused clear was sent once and brought up the popup that reports a failed
			// connection.
			Assert.Equal(1, sent);
			Assert.Contains("Could not connect", Run("show StageClearSceneManager/PanelPopup(Clone)"));

			// With refuse cleared, Yes sends the clear a second time, and the gashapon offer with
			// its OK button appears.
			refuse = false;
			Run("click StageClearSceneManager/PanelPopup(Clone)/Button (yes)", "wait 9");
			Assert.Equal(2, sent);
			Assert.Contains("Button (ok)", Run("show " + Gasha));
		}

		[Fact]
		public void ASpinCostsTwoRedSoulsAndPaysTheMultiplier()
		{
			// Three red souls pay for one spin of two and leave one, too few for a second spin.
			GIS.AddRedSoul(3);
			ClearBonus(0, 0, DungeonType.Easy);
			int before = Wealth;
			int reward = BoxAmount();

			Assert.Contains("clicked", Run("click " + Gasha + "Button (ok)"));
			// A second click while the spin runs finds the button disabled, so only one spin is
			// charged and RedSoul falls from 3 to 1.
			Assert.Contains("disabled", Run("click " + Gasha + "Button (ok)"));
			Assert.Equal(1, RedSoul);
			string result = Run("wait 6", "show " + Gasha + "Label");
			// The gain is reward times (multiplier - 1) minus the two souls, so adding both back
			// and dividing recovers the multiplier: reward 50 at x3 gains 98, and (98 + 2 + 50) /
			// 50 = 3.
			int multiplier = (Wealth - before + 2 + reward) / reward;
			Assert.InRange(multiplier, 1, 4);
			Assert.Equal(reward * (multiplier - 1) - 2, Wealth - before);
			Assert.Contains((reward * multiplier).ToString(), result);

			// With one red soul left, the next spin only offers the shop.
			Run("click " + Gasha + "Button (confirm)");
			// On the second clear only one soul is left: OK brings up the shortage popup, Yes
			// opens the in-app shop with its first buy button, and no soul is spent.
			ClearBonus(0, 0, DungeonType.Easy);
			Assert.Contains("Not enough red souls", Run("click " + Gasha + "Button (ok)", "show StageClearSceneManager/PanelPopup(Clone)"));
			Assert.Contains("ButtonBuy0", Run("click StageClearSceneManager/PanelPopup(Clone)/Button (yes)", "show StageClearSceneManager/PanelInapp(Clone)"));
			Assert.Equal(1, RedSoul);
		}

		[Fact]
		public void TheVideoSpinCostsNothing()
		{
			AdManager.GetSharedInstance();
			ClearBonus(0, 0, DungeonType.Easy);
			int before = Wealth, reward = BoxAmount();

			Run("click " + Gasha + "Button (ads)", "wait 6");

			// The video spin costs nothing, so reward 40 at x2 gains 40, and (40 + 40) / 40 = 2.
			int multiplier = (Wealth - before + reward) / reward;
			Assert.InRange(multiplier, 1, 4);
			Assert.Equal(reward * (multiplier - 1), Wealth - before);
			// The confirm button appears once the spin has finished.
			Assert.Contains("Button (confirm)", Run("show " + Gasha));
		}

		[Fact]
		public void NextStageAdvancesRetryReplaysMenuReturns()
		{
			// Next after slot 8 of act 2 goes to slot 0 of act 3, and retry then keeps that same
			// selection.
			ClearBonus(2, 8, DungeonType.Easy);
			Run("click " + Gasha + "Button (cancel)", "click " + Scene + "AnchorCenter/Button (next_stage)", "wait 4");
			Assert.Equal("SceneGame", Host.LoadedLevel);
			Assert.Equal(3, GIS.GetSelectedDungeonStage());
			Assert.Equal(0, GIS.GetSelectedDungeonIndex());

			ClearBonus(3, 0, DungeonType.Easy);
			Run("click " + Gasha + "Button (cancel)", "click " + Scene + "AnchorCenter/Button (retry)", "wait 4");
			Assert.Equal("SceneGame", Host.LoadedLevel);
			Assert.Equal(3, GIS.GetSelectedDungeonStage());
			Assert.Equal(0, GIS.GetSelectedDungeonIndex());

			ClearBonus(3, 0, DungeonType.Easy);
			Run("click " + Gasha + "Button (cancel)", "click " + Scene + "AnchorCenter/Button (menu_scene)", "wait 4");
			Assert.Equal("3.SceneMenu", Host.LoadedLevel);
		}

		[Fact]
		public void AfterTheLastStageOfADifficultyNextGoesToTheFirstOfTheNextAndRetryReplays()
		{
			ClearBonus(4, 8, DungeonType.Easy);
			Run("click " + Gasha + "Button (cancel)", "click " + Scene + "AnchorCenter/Button (retry)", "wait 4");
			Assert.Equal(DungeonType.Easy, GIS.GetSelectedDungeonType());
			// Stage times 9 plus index flattens the selection: 4 * 9 + 8 = 44, kept by retry.
			Assert.Equal(44, GIS.GetSelectedDungeonStage() * 9 + GIS.GetSelectedDungeonIndex());

			ClearBonus(4, 8, DungeonType.Easy);
			Run("click " + Gasha + "Button (cancel)", "click " + Scene + "AnchorCenter/Button (next_stage)", "wait 4");
			// Next from Easy 44 moves to Normal at 0.
			Assert.Equal(DungeonType.Normal, GIS.GetSelectedDungeonType());
			Assert.Equal(0, GIS.GetSelectedDungeonStage() * 9 + GIS.GetSelectedDungeonIndex());

			ClearBonus(4, 8, DungeonType.Hard);
			// After Hard 4-8 the clear scene offers no next stage button.
			Assert.DoesNotContain("next_stage", Run("click " + Gasha + "Button (cancel)", "show " + Scene + "AnchorCenter"));
		}

		[Fact]
		public void EscapeOpensTheQuitPopupAndCancelResumes()
		{
			ClearBonus(0, 0, DungeonType.Easy);

			// Escape opens the quit popup with time paused at 0; No restores the time scale to 1
			// and closes the popup.
			Assert.Contains("Quit the game?", Run("key Escape", "show StageClearSceneManager/PanelPopup(Clone)"));
			Assert.Equal(0f, Time.timeScale);
			Run("click StageClearSceneManager/PanelPopup(Clone)/Button (no)");
			Assert.Equal(1f, Time.timeScale);
			Assert.DoesNotContain("Quit", Run("show StageClearSceneManager/PanelPopup(Clone)"));
		}
	}
}
