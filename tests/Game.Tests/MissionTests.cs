using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The day's missions: the mission panel of the menu, the progress hooks and the claims.</summary>
	public class MissionTests : Fresh
	{
		const string Panel = "MenuSceneManager/PanelMission/TodayMission/";
		const string Badge = "MenuSceneManager/Camera/AnchorRight/Button (Mission)/Sprite (Noti)";

		/// <summary>The day's missions by table index: Easy, Normal and Hard.</summary>
		static void DayOf(int easy, int normal, int hard)
		{
			MissionData day = MissionManager.Instance().GetMissionData();
			day.EasyIndex = easy;
			day.NormalIndex = normal;
			day.HardIndex = hard;
			MissionManager.Instance().GetReward();
		}

		static string Text(string path) { return Host.Find(path).GetComponent<UILabel>().text; }
		static bool Shown(string path) { GameObject go = Host.Find(path); return go != null && go.activeInHierarchy; }
		static int BlackSoul() { return GameInformationStorage.GetSharedInstance().GetBlackSoul() ^ Constants.davinci; }

		[Fact]
		public void ThePanelListsTheMissionsAndBuyingAPotionMovesThem()
		{
			DayOf(2, 9, 20);
			GameInformationStorage.GetSharedInstance().AddGold(5000);
			ToMenu(false);

			Run("click MenuSceneManager/Camera/AnchorRight/Button (Mission)");
			Assert.Equal("Stock Up", Text(Panel + "TodayEasyMission/Label (Title)"));
			Assert.Equal("0 / 1", Text(Panel + "TodayEasyMission/EasyMissionReward/Label (Progress)"));
			Assert.Equal("0 / 3", Text(Panel + "TodayNormalMission/NormalMissionReward/Label (Progress)"));
			Assert.Equal("Combo Master", Text(Panel + "TodayHardMission/Label (Title)"));
			// The badge stays hidden while no mission is finished.
			Assert.False(Shown(Badge));

			Run("click MenuSceneManager/PanelMission/ButtonMissionClose",
				"click MenuSceneManager/Camera/AnchorBottom/Button (Shop)",
				"click MenuSceneManager/Camera/AnchorCenter/PanelItemShop/TapButton/ButtonPotionTab",
				"click MenuSceneManager/Camera/AnchorCenter/PanelItemShop/Button (buy)",
				"click MenuSceneManager/PanelPopup/Button (yes)");
			// One bought potion finishes the easy mission, which has a goal of 1, so the badge
			// shows.
			Assert.True(Shown(Badge));

			Run("click MenuSceneManager/Camera/AnchorRight/Button (Mission)");
			Assert.True(Shown(Panel + "TodayEasyMission/ButtonEasyTodayMissionReward"));
			// A finished mission shows its claim button in place of its progress.
			Assert.False(Shown(Panel + "TodayEasyMission/EasyMissionReward/Label (Progress)"));
			Assert.Equal("1 / 3", Text(Panel + "TodayNormalMission/NormalMissionReward/Label (Progress)"));
			// The combo mission is not moved by the purchase.
			Assert.Equal("0 / 150", Text(Panel + "TodayHardMission/HardMissionReward/Label (Progress)"));
		}

		[Fact]
		public void EachHookMovesOnlyItsOwnTypeAndProgressStopsAtTheGoal()
		{
			// Rows 0, 13 and 18 give a weapon enchant, a combo and a gold mission, as the asserts
			// below show.
			DayOf(0, 13, 18);
			MissionManager missions = MissionManager.Instance();

			// Hooks of other types are mixed in to show that they move nothing.
			missions.EnchantWeapon(2);
			missions.EnchantAngel(5);
			missions.BuyPotion();
			missions.ClearStage();
			missions.GetBlackSoul(900);
			missions.EnchantWeapon(4);
			missions.Combo(60);
			missions.Combo(20);
			missions.GetGold(1200);
			missions.GetGold(1300);

			MissionData day = missions.GetMissionData();
			Assert.Equal(3, day.EasyProgress);		// enchant weapon, goal 3
			Assert.Equal(60, day.NormalProgress);	// combo: the best one, not the sum
			Assert.Equal(2500, day.HardProgress);	// gold: the sum
		}

		[Fact]
		public void AFinishedRewardPaysOnceAndAnUnfinishedOneNothing()
		{
			DayOf(2, 9, 16);
			MissionManager.Instance().BuyPotion();
			ToMenu(false);
			Assert.True(Shown(Badge));
			int blackSoul = BlackSoul();
			int gold = GameInformationStorage.GetSharedInstance().GetGold() ^ Constants.davinci;

			Run("click MenuSceneManager/Camera/AnchorRight/Button (Mission)",
				"click " + Panel + "TodayEasyMission/ButtonEasyTodayMissionReward");
			// The easy mission pays 300 black souls.
			Assert.Equal(blackSoul + 300, BlackSoul());
			Assert.True(Shown(Panel + "TodayEasyMission/Sprite (Ui_Completed)"));
			Assert.False(Shown(Badge));
			Assert.True(MissionManager.Instance().GetMissionData().EasyAlreadyReward);

			// Both a claimed reward and an unfinished one report inactive and pay nothing.
			Assert.StartsWith("inactive", Run("click " + Panel + "TodayEasyMission/ButtonEasyTodayMissionReward"));
			Assert.StartsWith("inactive", Run("click " + Panel + "TodayNormalMission/ButtonNormalTodayMissionReward"));
			Assert.Equal(blackSoul + 300, BlackSoul());
			Assert.Equal(gold, GameInformationStorage.GetSharedInstance().GetGold() ^ Constants.davinci);
		}

		[Fact]
		public void OnlineTheClaimGoesToTheServerAndPaysOnlyOnCodeZero()
		{
			GameServer server = UseServer();
			DayOf(2, 9, 16);
			MissionManager.Instance().BuyPotion();
			MissionManager.Instance().BuyPotion();
			// Three potions also finish the normal mission, whose goal is 3, so its claim can be
			// tried below.
			MissionManager.Instance().BuyPotion();
			ToMenu(true);
			Assert.Equal("false", DefineManager.Instance().GetDefine(DefineType.GuestMode));
			int blackSoul = BlackSoul();

			Run("click MenuSceneManager/Camera/AnchorRight/Button (Mission)",
				"click " + Panel + "TodayEasyMission/ButtonEasyTodayMissionReward", "wait 1");
			Assert.Equal(blackSoul + 300, BlackSoul());
			Assert.True(MissionManager.Instance().GetMissionData().EasyAlreadyReward);

			int gold = GameInformationStorage.GetSharedInstance().GetGold() ^ Constants.davinci;
			// With the server stopped, the claim fails: no gold is paid, and the reward stays
			// unclaimed and claimable.
			server.Stop();
			Run("click " + Panel + "TodayNormalMission/ButtonNormalTodayMissionReward", "wait 1");
			Assert.Equal("Could not connect to the server.", Text("MenuSceneManager/PanelPopup/Label (Message)"));
			Assert.Equal(gold, GameInformationStorage.GetSharedInstance().GetGold() ^ Constants.davinci);
			Assert.False(MissionManager.Instance().GetMissionData().NormalAlreadyReward);
			Assert.True(Shown(Panel + "TodayNormalMission/ButtonNormalTodayMissionReward"));
		}

		[Fact]
		public void ARewardTheServerHasPaidTodayIsTakenAfterTheNextLogin()
		{
			UseServer();
			DayOf(2, 9, 16);
			MissionManager.Instance().BuyPotion();
			ToMenu(true);
			Run("click MenuSceneManager/Camera/AnchorRight/Button (Mission)",
				"click " + Panel + "TodayEasyMission/ButtonEasyTodayMissionReward", "wait 1");

			// The same account on a device that has no saves of the day.
			Host.Reset();
			// With no device saves left, the claimed flag can only come back from the server
			// login.
			PlayerPrefs.DeleteAll();
			ToMenu(true);

			MissionData day = MissionManager.Instance().GetMissionData();
			Assert.True(day.EasyAlreadyReward);
			Assert.False(day.NormalAlreadyReward);
			Assert.False(day.HardAlreadyReward);
		}
	}
}
