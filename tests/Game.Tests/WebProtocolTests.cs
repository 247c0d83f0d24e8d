/*
 * Sends web protocol requests through WebServerManagerInstance as the screens do, against the
 * server from UseServer, and checks each typed response. Send wraps the asynchronous call and
 * steps frames until the callback fills in the answer. Login authorizes a guest id, and the cookie
 * it sets is what ties later requests to an account. Two local request types point at a missing
 * page and at a page that does not answer in JSON. The last test decrypts the game screens' own
 * posts and the server's answers through the server's Answered event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using WebProtocol;
using Xunit;

namespace Game.Tests
{
	public class WebProtocolTests : Fresh
	{
		/// <summary>Sends the request as the screens do and runs frames until its answer is in.</summary>
		static T Send<T>(Request request) where T : Response
		{
			// The callback fills this in; null means no answer yet.
			Response answer = null;
			WebServerManagerInstance.Instance().AsyncProcess(() => { return request; }, (Response res) => { answer = res; });
			// After 600 frames with no answer, Assert.NotNull fails instead of the loop hanging.
			for (int i = 0; i < 600 && answer == null; i++) Host.Step();
			Assert.NotNull(answer);
			// IsType requires the exact type, so a plain Response to a typed request fails the
			// test.
			return Assert.IsType<T>(answer);
		}

		static WebProtocol.ToClient.Authorized Login(string user)
		{
			return Send<WebProtocol.ToClient.Authorized>(new WebProtocol.ToServer.Authorized { _gameVersion = "1.0", _platformType = PlatformType.Guest, _externID = user });
		}

		/// <summary>A request the server has no page for.</summary>
		class Unknown : Request
		{
			/// <summary>
			/// No page exists at this path, so this request produces an HTTP error.
			/// </summary>
			public override string GetURL() { return "no/such_page.php"; }
			public override object GetResponseInstance() { return new Response(); }
		}

		/// <summary>A request to a page that answers with text that is not JSON (the table server's encrypted date).</summary>
		class NotJson : Request
		{
			public override string GetURL() { return "game/CommonTable.php"; }
			public override object GetResponseInstance() { return new WebProtocol.ToClient.Roulette(); }
		}

		[Fact]
		public void LoginSetsTheCookieAndGetUserInfoGivesBackWhatWasSaved()
		{
			UseServer();
			// The cookie is cleared so that only the login can be what sets "auth=".
			Cookie.Instance().ClearCookie();
			WebProtocol.ToClient.Authorized authorized = Login("player-a");
			Assert.Equal(0, authorized.code);
			// The first login of the day counts as a new attendance, with a daily count of 1.
			Assert.True(authorized.isNewAttend);
			Assert.Equal(1, authorized.dailyCount);
			Assert.Equal(0, authorized.easy_mission);
			Assert.StartsWith("auth=", Cookie.Instance().GetCookie());

			AllData data = new AllData { gold = 1234, blackSoul = 56, redSoul = 7, easyClear = 12, normalClear = 3 };
			data.angel[4] = 2;
			data.sundries[2] = 5;
			data.paidPackage.Add(AllData.Package.Starter);
			data.characters[1].weapon[3] = 1002;
			data.characters[1].skill[2] = 3;
			data.characters[0].skin[1] = 2000;
			// The guest update stores this data on the account that the cookie names.
			Assert.Equal(0, Send<WebProtocol.ToClient.UpdateGuestData>(new WebProtocol.ToServer.UpdateGuestData { _data = data, _gameVersion = "1.0", _platformType = PlatformType.Guest }).code);

			WebProtocol.ToClient.GetUserInfo info = Send<WebProtocol.ToClient.GetUserInfo>(new WebProtocol.ToServer.GetUserInfo());
			Assert.Equal(0, info.code);
			// hardClear was never set, so it reads back as 0.
			Assert.Equal(new[] { 1234, 56, 7, 12, 3, 0 }, new[] { info._data.gold, info._data.blackSoul, info._data.redSoul, info._data.easyClear, info._data.normalClear, info._data.hardClear });
			Assert.Equal(2, info._data.angel[4]);
			Assert.Equal(5, info._data.sundries[2]);
			Assert.Equal(new[] { AllData.Package.Starter }, info._data.paidPackage);
			Assert.Equal(1002, info._characters[1].weapon[3]);
			Assert.Equal(3, info._characters[1].skill[2]);
			Assert.Equal(2000, info._characters[0].skin[1]);

			// Another player's login sees none of it; the first one's cookie gets the first one's data back.
			string first = Cookie.Instance().GetCookie();
			// A second login replaces the cookie, and that account's gold is 0.
			Login("player-b");
			Assert.Equal(0, Send<WebProtocol.ToClient.GetUserInfo>(new WebProtocol.ToServer.GetUserInfo())._data.gold);
			// Putting the first cookie back is enough to get the first account's data.
			Cookie.Instance().SetCookie(first);
			Assert.Equal(1234, Send<WebProtocol.ToClient.GetUserInfo>(new WebProtocol.ToServer.GetUserInfo())._data.gold);
		}

		[Fact]
		public void EveryRequestIsAnsweredWithItsOwnResponse()
		{
			UseServer();
			Login("player-a");

			// RegistOldUser also sets an auth cookie.
			Assert.Equal(0, Send<WebProtocol.ToClient.RegistOldUser>(new WebProtocol.ToServer.RegistOldUser { _data = new AllData(), _gameVersion = "1.0", _platformType = PlatformType.Guest, _externID = "player-a" }).code);
			Assert.StartsWith("auth=", Cookie.Instance().GetCookie());
			Assert.Equal(0, Send<WebProtocol.ToClient.PurchaseAndroid>(new WebProtocol.ToServer.PurchaseAndroid { product_id = "p", signed_data = "d", signature = "s" }).code);
			Assert.Equal(0, Send<WebProtocol.ToClient.PurchaseIOS>(new WebProtocol.ToServer.PurchaseIOS { product_id = "p", receipt = "r" }).code);
			Assert.Equal(0, Send<WebProtocol.ToClient.Exchange>(new WebProtocol.ToServer.Exchange()).code);
			Assert.Equal(0, Send<WebProtocol.ToClient.BuyWeapon>(new WebProtocol.ToServer.BuyWeapon { character_idx = 2, weapon_idx = 2 }).code);
			Assert.Equal(0, Send<WebProtocol.ToClient.BuyAngel>(new WebProtocol.ToServer.BuyAngel { angel_idx = 3, upgrade = 1 }).code);
			Assert.Equal(0, Send<WebProtocol.ToClient.BuySkill>(new WebProtocol.ToServer.BuySkill { character_idx = 2, skill_idx = 2, atk = 3, spatk = 2 }).code);
			Assert.Equal(0, Send<WebProtocol.ToClient.BuySkin>(new WebProtocol.ToServer.BuySkin { character_idx = 2, skin_idx = 1, progress = 0 }).code);
			Assert.Equal(0, Send<WebProtocol.ToClient.BuyDungeon>(new WebProtocol.ToServer.BuyDungeon { stage_level = 1 }).code);
			Assert.Equal(0, Send<WebProtocol.ToClient.ClearMission>(new WebProtocol.ToServer.ClearMission { level = DifficultLevel.Normal }).code);
			WebProtocol.ToClient.Roulette roulette = Send<WebProtocol.ToClient.Roulette>(new WebProtocol.ToServer.Roulette());
			Assert.Equal(0, roulette.code);
			// The range is inclusive, from 1 to 4.
			Assert.InRange(roulette.magnification, 1, 4);
			// A Hard clear at stage index 4 with Andra later reads back as hardClear 5 and
			// lastCharacter Andra.
			WebProtocol.ToClient.ClearStage clear = Send<WebProtocol.ToClient.ClearStage>(new WebProtocol.ToServer.ClearStage { level = DifficultLevel.Hard, stage_idx = 4, use_character = Character.Type.Andra });
			Assert.Equal(0, clear.code);
			Assert.True(clear.reward > 0);

			// The revive item: none held answers 15, as ContinuePanelManager expects; one bought is used once.
			Assert.Equal(15, Send<WebProtocol.ToClient.Revival>(new WebProtocol.ToServer.Revival()).code);
			Assert.Equal(0, Send<WebProtocol.ToClient.BuySundries>(new WebProtocol.ToServer.BuySundries { sundries_idx = 2, upgrade = 1 }).code);
			Assert.Equal(0, Send<WebProtocol.ToClient.Revival>(new WebProtocol.ToServer.Revival()).code);
			Assert.Equal(15, Send<WebProtocol.ToClient.Revival>(new WebProtocol.ToServer.Revival()).code);

			// What the purchases and plays did is what the account now holds: the skin went to Andra, who bought it.
			WebProtocol.ToClient.GetUserInfo info = Send<WebProtocol.ToClient.GetUserInfo>(new WebProtocol.ToServer.GetUserInfo());
			// A purchase for character_idx 2 shows at _characters[1]; for example, weapon 2 and
			// skill 2 both read back as 1, and angel 3 with upgrade 1 gives angel[3] equal to 1.
			Assert.Equal(1, info._characters[1].weapon[2]);
			Assert.Equal(1, info._characters[1].skill[2]);
			Assert.True(info._characters[1].skin.ContainsKey(1));
			Assert.False(info._characters[0].skin.ContainsKey(1));
			Assert.Equal(1, info._data.angel[3]);
			Assert.Equal(5, info._data.hardClear);
			// ClearMission at the Normal level sets normalMission.
			Assert.True(info._data.normalMission);
			Assert.Equal(Character.Type.Andra, info._data.lastCharacter);
		}

		[Fact]
		public void FailuresComeBackWithANonZeroCode()
		{
			// The server down: the default GAME_SERVER of a fresh test answers nothing.
			Assert.NotEqual(0, Send<WebProtocol.ToClient.BuyWeapon>(new WebProtocol.ToServer.BuyWeapon()).code);

			UseServer();
			// A request that does not build its data (no game version) is not sent.
			Assert.NotEqual(0, Send<WebProtocol.ToClient.Authorized>(new WebProtocol.ToServer.Authorized { _platformType = PlatformType.Guest }).code);
			// An HTTP error, an answer that is not JSON, and the server's own refusal.
			Assert.NotEqual(0, Send<Response>(new Unknown()).code);
			// The page answers with text that is not JSON, so parsing it into a Roulette fails
			// with a non-zero code.
			Assert.NotEqual(0, Send<WebProtocol.ToClient.Roulette>(new NotJson()).code);
			// Stage level 7 is refused with the server's bad-request code.
			Assert.Equal(WebApi.CODE_BAD_REQUEST, Send<WebProtocol.ToClient.BuyDungeon>(new WebProtocol.ToServer.BuyDungeon { stage_level = 7 }).code);
		}

		[Fact]
		public void TheEncryptedPostsAreAnsweredThroughTheGamesEncoder()
		{
			GameServer server = UseServer();
			List<string> answers = new List<string>();
			// Answered can fire on the server's thread, so the list is locked; each entry is the
			// path, the decrypted "datas" field, and the decrypted response body.
			server.Answered += (request, response) => { lock (answers) answers.Add(request.Path + " " + Encoder.AES_decrypt(request.Field("datas")) + " " + Encoder.AES_decrypt(response.Body)); };
			GameInformationStorage gis = GameInformationStorage.GetSharedInstance();
			string id = gis.GetUserID();

			// The record keeps the path from the URL, which is how the goods post is found below.
			gis.PostGoodsInfoToServer("http://203.0.113.10/tarak/CommonTable1111.php", 5, 0, 0, "test");
			ClearGashaponManager gashapon = new GameObject("Gashapon").AddComponent<ClearGashaponManager>();
			gashapon.listKoreanMessage = new List<string>(new string[14]);
			// A successful payment result posts one purchase log with purchase 0.
			gashapon.RunProcessPaymentByResult(true);
			TodayMissionManager today = new GameObject("TodayMissionManager").AddComponent<TodayMissionManager>();
			today.PostClearTodayMission("http://203.0.113.10/game/CommonTable.php", 1);
			today.RequestCurrTimeToServerAndSetTodayMission("http://203.0.113.10/game/CommonTable.php");
			// 0.5 s lets the asynchronous posts reach the server.
			Run("wait 0.5");

			string goods = answers.Find(a => a.StartsWith("tarak/CommonTable1111.php {\"0\":"));
			// The goods post carries this player's id and the gold amount of 5, and is answered
			// "ok".
			Assert.Contains("\"id\":\"" + id + "\"", goods);
			Assert.Contains("\"gold\":5", goods);
			Assert.EndsWith(" ok", goods);
			Assert.Single(answers.FindAll(a => a.StartsWith("game/purchaselog.php") && a.Contains("\"purchase\":0") && a.EndsWith(" ok")));
			Assert.Contains(answers, a => a.StartsWith("game/CommonTable.php {\"0\":") && a.Contains("\"normal\":1") && a.EndsWith(" ok"));
			// The time request stores today's day of the month under initTodayMissionDay.
			Assert.Equal(DateTime.Today.Day, PlayerPrefs.GetInt("initTodayMissionDay"));
		}
	}
}
