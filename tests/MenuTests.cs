// The menu through the Player: help, settings, the visit history and More (J9), the shop (J10), sharing (J11) and
// the daily bonus with the cat day (J12), with the rules the bonus rests on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Menu flows through the Player, with store, share and login results injected as messages on
	/// ShopReceiver and the date served by a local HTTP server.
	/// </summary>
	public class MenuTests
	{
		/// <summary>Taps Menu, then one of its parts, waiting for each to come in.</summary>
		static void Open(Player player, string part)
		{
			// Menu first, then the part; each wait lets a panel finish coming in before the next
			// tap.
			player.Tap("Menu");
			player.Wait(1);
			player.Tap(part);
			player.Wait(1);
		}

		/// <summary>A small HTTP server on 127.0.0.1 answering every request with that Date header.</summary>
		sealed class DateServer : IDisposable
		{
			readonly HttpListener listener = new HttpListener();
			public readonly string Url;

			public DateServer(string date)
			{
				// Port 0 makes the system pick a free port. It is read back, then freed, so that
				// HttpListener can bind that port.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				listener.Prefixes.Add(Url);
				listener.Start();
				// A background loop answers each request with only the Date header. Once Dispose
				// closes the listener, GetContext throws and the catch ends the loop.
				System.Threading.Tasks.Task.Run(() =>
				{
					try
					{
						while (true)
						{
							HttpListenerContext context = listener.GetContext();
							context.Response.Headers["Date"] = date;
							context.Response.Close();
						}
					}
					catch (Exception) { }
				});
			}

			public void Dispose() { listener.Close(); }
		}

		[Fact]
		public void MenuShowsHelpPagesKeepsSettingsListsVisitsAndOpensMore()
		{
			// The visit history is seeded, so the list below must show at least these three
			// entries last.
			Player player = Play.Start(prepare: () => PlayerPrefs.SetString("CatHistoryList", "0,4,7"));
			Open(player, "Help");
			player.Tap("Cat");
			player.Wait(1.5f);
			// The cat help has four pages. Three Next taps reach 4/4, and there the Next button is
			// gone.
			Assert.Equal("1/4", Player.Text("PageNumber"));
			for (int i = 0; i < 3; i++) { player.Tap("Next"); player.Wait(0.6f); }
			Assert.Equal("4/4", Player.Text("PageNumber"));
			Assert.DoesNotContain("[Next]", player.Screen());
			player.Tap("Close");
			player.Wait(2);
			Assert.Null(Player.Text("PageNumber"));
			player.Tap("CloseHelp");
			player.Wait(1);

			player.Tap("Setting");
			player.Wait(1);
			player.Tap("SE");
			player.Tap("BGM");
			// One tap on each switch turns it off, and that is stored as 0.
			Assert.Equal(0, PlayerPrefs.GetInt("SE", 1));
			Assert.Equal(0, PlayerPrefs.GetInt("BGM", 1));
			player.Tap("CloseSetting");
			player.Wait(1);

			player.Tap("Ashiato");
			player.Wait(1);
			// One "Name: " line per history entry. The last three belong to the seeded cats.
			string[] names = player.Screen().Split('\n').Where(l => l.StartsWith("Name: ")).ToArray();
			Assert.Equal(PlayerController.sInstance.CatHistoryList.Count, names.Length);
			Assert.Equal(new[] { "Name: Study cats", "Name: Kitchen cats", "Name: Living room cats" }, names.Skip(names.Length - 3));
			player.Tap("CloseAshiato");
			player.Wait(1);

			player.Tap("More");
			Assert.True(Play.Logged("goDeveloperSite"));
			player.Tap("Close");
			player.Wait(1.5f);
			Assert.Null(GameObject.Find("GUIRoomMenuPanel(Clone)"));
			Assert.False(Play.Errors());
		}

		[Fact]
		public void ShopAsksTheStoreAndCreditsOnlyWhatTheStoreReports()
		{
			// The login count is set to 3 here so that the stamp board checked later shows three
			// stamps.
			Player player = Play.Start(prepare: () => PlayerPrefs.SetInt("DailyBonusCount", 3));
			Open(player, "Shop");
			player.Tap("Item_Coin_2");
			player.Tap("Item_Matatabi_1");
			player.Tap("Item_WPoint_1");
			player.Tap("Item_Ads");
			// Tapping a product only logs a purchase request with its number. Coins stay at 10 and
			// no message shows until the store reports back.
			foreach (int product in new[] { 1, 4, 8, 12 }) Assert.True(Play.Logged("RequestPurchase(" + product + ")"));
			Assert.Equal("10", Player.Text("CoinCount"));
			Assert.Null(Player.Text("Message"));

			GameObject receiver = GameObject.Find("ShopReceiver");
			// The reported coin pack adds 30 to the shown total, 10 + 30 = 40, in both the shop
			// and the room counter. The purchased 30 are kept apart under Coin2.
			receiver.SendMessage("buyItem", "cat.room.coin30");
			Assert.Equal("You bought 30 coins.", Player.Text("Message"));
			Assert.Equal("40", Player.Text("CoinCount"));
			Assert.Equal("40", Player.Text("TextCoin"));
			player.Tap("Ok");
			receiver.SendMessage("buyItem", "cat.room.matatabi5");
			player.Tap("Ok");
			receiver.SendMessage("buyItem", "cat.room.double3");
			player.Tap("Ok");
			receiver.SendMessage("buyItem", "cat.room.adsremover");
			Assert.Equal("The ads are removed.", Player.Text("Message"));
			player.Tap("Ok");
			Assert.Equal("5", Player.Text("MatatabiCount"));
			Assert.Equal("3", Player.Text("DoublePointCount"));
			Assert.True(PlayerController.sInstance.IsAdsremoved);
			Assert.Equal(30, PlayerPrefs.GetInt("Coin2"));

			player.Tap("Confirm");
			player.Wait(1.5f);
			// The board shows the stored count of 3. Closing it leaves the count unchanged,
			// because no new day has been seen.
			Assert.Equal("3", Player.Text("DateCount"));
			Assert.True(GameObject.Find("Stamp3") != null && GameObject.Find("Stamp4") == null);
			player.Tap("Board");
			player.Wait(2);
			Assert.Null(GameObject.Find("DailyLoginBonus(Clone)"));
			Assert.Equal(3, PlayerPrefs.GetInt("DailyBonusCount"));
			player.Tap("CloseShop");
			player.Wait(1);
			Assert.Contains("[Setting]", player.Screen());
			Assert.False(Play.Errors());
		}

		[Fact]
		public void ShareReachesTheBridgeAndCreditsWhatItReports()
		{
			Player player = Play.Start();
			Open(player, "Share");
			Assert.Equal("Invite friends and get silvervine (5 left).", Player.Text("ShareMessage"));
			player.Tap("Invitation");
			player.Tap("Input");
			player.Tap("Serial");
			Assert.True(Play.Logged("RequestInviteCreate()") && Play.Logged("ShowInviteInput()") && Play.Logged("ShowSerialNumberInput()"));
			Assert.Equal(0, PlayerController.sInstance.ItemCount[4]);

			GameObject receiver = GameObject.Find("ShopReceiver");
			// The owner reward adds the reported 2 items of kind 4 (0 to 2), and the accepted
			// invitation adds one more (to 3).
			receiver.SendMessage("InvitationOwnerSucceed", "2");
			Assert.Equal(2, PlayerController.sInstance.ItemCount[4]);
			player.Tap("Ok");
			receiver.SendMessage("InvitationSucceed", "");
			Assert.Equal("The invitation was accepted.", Player.Text("Message"));
			Assert.Equal(3, PlayerController.sInstance.ItemCount[4]);
			player.Tap("Ok");
			player.Wait(1.5f);
			Assert.Null(GameObject.Find("GUIRoomMenuPanel(Clone)"));

			Open(player, "Share");
			Assert.Equal("Invite friends and get silvervine (3 left).", Player.Text("ShareMessage"));
			// After a success the invitation button is no longer offered, and InvitationSuccess is
			// stored as 1.
			Assert.DoesNotContain("[Invitation]", player.Screen());
			receiver.SendMessage("SerialNumberSucceed", "");
			// A reported serial number raises the points to 30000.
			Assert.Equal("30000", Player.Text("TextPoint"));
			Assert.Equal(1, PlayerPrefs.GetInt("InvitationSuccess"));
			Assert.False(Play.Errors());
		}

		[Fact]
		public void FacebookPostsThePhotoAfterLogin()
		{
			Player player = Play.Start();
			Open(player, "Share");
			// The first Camera tap only logs a login. The second asks whether to post, and Yes
			// posts and closes the menu.
			player.Tap("Camera");
			Assert.True(Play.Logged("[Facebook] login"));
			Assert.Null(Player.Text("Message"));
			player.Tap("Camera");
			Assert.Equal("Post a photo of your room?", Player.Text("Message"));
			player.Tap("Yes");
			player.Wait(1.5f);
			Assert.True(Play.Logged("[Facebook] postImage"));
			Assert.Equal("The photo was posted.", Player.Text("Message"));
			Assert.Null(GameObject.Find("GUIRoomMenuPanel(Clone)"));
			Assert.False(Play.Errors());
		}

		[Fact]
		public void TheServerDateBringsTheCatDayThenTheDailyBonus()
		{
			using (DateServer server = new DateServer("Tue, 12 Mar 2024 12:00:00 GMT"))
			{
				// The game reads its date from this server, so the cat day and the login bonus
				// follow the served date rather than the machine clock.
				Player player = Play.Start(dateUrl: server.Url);
				player.Wait(3);
				Assert.Null(GameObject.Find("DailyLoginBonus(Clone)"));
				player.Tap("Icon");
				PlayerController p = PlayerController.sInstance;
				// The cat day may show any of three messages. Each is mapped to whether its
				// matching reward was granted, and a message outside these three fails the lookup.
				var rewards = new Dictionary<string, bool> {
					{ "Double-point ticket: you got 1 piece(s).", p.DoublePoint == 1 },
					{ "Coin: you got 10 piece(s).", p.GetCoin2() == 10 },
					{ "Silvervine: you got .", p.ItemCount[4] == 1 } };
				Assert.True(rewards[Player.Text("Message")]);
				player.Tap("Ok");
				player.Wait(4);
				Assert.Equal("1", Player.Text("DateCount"));
				player.Tap("Board");
				player.Wait(1.5f);
				Assert.Equal("Login day 1: you got Ball .", Player.Text("Message"));
				Assert.Equal(1, PlayerController.sInstance.ItemCount[1]);
				Assert.Equal(1, PlayerPrefs.GetInt("DailyBonusCount"));
				// The served day is stored as year/month/day, which is what the next test's prefs
				// rely on.
				Assert.Equal("2024/03/12", PlayerPrefs.GetString("LastLoginDate"));
				Assert.False(Play.Errors());
			}
		}

		[Fact]
		public void ADateAlreadyRewardedGivesNothing()
		{
			using (DateServer server = new DateServer("Tue, 12 Mar 2024 12:00:00 GMT"))
			{
				// Both the cat day and the login bonus are already marked for the served day.
				// Neither appears on start or after a resume, even though the date is read again.
				Player player = Play.Start(dateUrl: server.Url, prepare: delegate
				{
					PlayerPrefs.SetString("Neconohi", "2024/03/12");
					PlayerPrefs.SetString("LastLoginDate", "2024/03/12");
				});
				player.Wait(3);
				player.Resume();
				player.Wait(3);
				Assert.Equal(12, LoginController.sInsntance.AccurateDateTime.Day);
				Assert.Null(GameObject.Find("Neconohi(Clone)"));
				Assert.Null(GameObject.Find("DailyLoginBonus(Clone)"));
			}
		}

		[Fact]
		public void TheSeventhStampStartsTheCountAgain()
		{
			using (DateServer server = new DateServer("Tue, 05 Mar 2024 12:00:00 GMT"))
			{
				// At a count of 6 the new day is stamp 7. It gives item kind 3 and resets the
				// stored count to 0.
				Player player = Play.Start(dateUrl: server.Url, prepare: () => PlayerPrefs.SetInt("DailyBonusCount", 6));
				player.Wait(3);
				Assert.Equal("7", Player.Text("DateCount"));
				player.Tap("Board");
				player.Wait(1.5f);
				Assert.Equal("Login day 7: you got Cat food .", Player.Text("Message"));
				Assert.Equal(1, PlayerController.sInstance.ItemCount[3]);
				Assert.Equal(0, PlayerPrefs.GetInt("DailyBonusCount"));
			}
		}
	}
}
