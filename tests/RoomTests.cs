// The room through the Player: the start (J1), cats visiting (J3), coins (J8) and the save (J15).
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RoomTests
	{
		[Fact]
		public void StartShowsTheFaceAndComesBackToTheRoomInUse()
		{
			// RoomUse marks the second room, so the start lands in Room02.
			Player player = Play.Start(prepare: () => PlayerPrefs.SetString("RoomUse", "0,1,0,0,0"));
			string screen = player.Screen();
			Assert.Contains("TextPoint: 0", screen);
			Assert.Contains("TextCoin: 10", screen);
			Assert.Contains("TextHonor: Stranger", screen);
			Assert.Contains("[Solitaire]", screen);
			// The main scene's music is logged with the audio prefix.
			Assert.True(Play.Logged("[audio] MAIN"));
			Assert.Equal("Room02(Clone)", RoomController.sInstance.name);
			Assert.Equal(0f, GUIRoomFacePanel.sInstance.CollectionGauge.transform.localScale.x);
			// A returning player gets no opening panel.
			Assert.Null(GameObject.Find("GUIOpeningPanel(Clone)"));
		}

		[Fact]
		public void CatsComeAndGoOverMinutes()
		{
			Player player = Play.Start();
			var seen = new HashSet<string>();
			var stay = new Dictionary<CatController, int>();
			bool left = false, furniture = false;
			List<CatController> before = new List<CatController>(CatGenerator.sInstance.CatList);
			// 120 rounds of 5 s watch ten minutes of play.
			for (int i = 0; i < 120; i++)
			{
				player.Wait(5);
				// A cat from the previous round that now compares equal to null was destroyed, so
				// it has left.
				foreach (CatController cat in before) if (cat == null) left = true;
				before = new List<CatController>(CatGenerator.sInstance.CatList);
				foreach (CatController cat in before)
				{
					seen.Add(cat.name);
					// A cat's stay starts at 0 when first seen and grows by 5 for each round it is
					// still there.
					stay[cat] = stay.ContainsKey(cat) ? stay[cat] + 5 : 0;
					furniture |= cat.IsTower || cat.IsChair || cat.IsBed;
				}
			}
			Assert.True(left);
			Assert.True(seen.Count >= 2);
			// looping walk, sleep and lie clips: a visit lasts minutes and reaches the furniture
			Assert.Contains(stay.Values, s => s >= 120);
			Assert.True(furniture);
			// Only living-room cats, named Cat_01_, visit the default room.
			foreach (string name in seen) Assert.StartsWith("Cat_01_", name);
			Assert.True(PlayerController.sInstance.CatHistoryList.Count >= 2);
		}

		[Fact]
		public void CatsAreChosenByRoomAndCollectionLevel()
		{
			Play.Start(prepare: () => PlayerPrefs.SetString("RoomUse", "0,1,0,0,0"));
			// The room's cats are cleared first, then GenerateCatIndex is sampled 200 times.
			CatGenerator.ClearAllCat();
			var chosen = new HashSet<int>();
			for (int i = 0; i < 200; i++) chosen.Add(CatGenerator.sInstance.GenerateCatIndex());
			// In Room02 with nothing engaged only indices 3 and 4 come up; engaging two cats adds
			// 5.
			Assert.Equal(new HashSet<int> { 3, 4 }, chosen);
			PlayerController.sInstance.EngagedList[0] = PlayerController.sInstance.EngagedList[1] = true;
			chosen.Clear();
			for (int i = 0; i < 200; i++) chosen.Add(CatGenerator.sInstance.GenerateCatIndex());
			Assert.Equal(new HashSet<int> { 3, 4, 5 }, chosen);
		}

		[Fact]
		public void ACatWalksOnOnceStepsAwayFromAnotherAndWaitsForAnIncomingOne()
		{
			Player player = Play.Start();
			player.Wait(20);
			CatController cat = CatGenerator.sInstance.CatList[0];
			// the tower (or the bed) is taken: one walk, one alertness less
			for (int i = 0; i < 10; i++)
			{
				cat.IsTower = cat.IsBed = true;
				cat.Alertness = 50;
				// Even and odd rounds finish a lie and a sit action while the tower and the bed
				// count as taken.
				cat.SM_Complete(i % 2 == 0 ? "LieFrontFace" : "SitSideFace");
				// Reset to 50 each round, Alertness loses at most one per finished action.
				Assert.True(cat.Alertness >= 49);
			}
			cat.IsTower = cat.IsBed = false;
			// hit by another cat, it walks away from it
			cat.transform.position = new Vector3(-200, -200, cat.transform.position.z);
			GameObject other = new GameObject("Cat_other");
			other.transform.position = new Vector3(-150, -200, 0);
			cat.HitByOtherCat(other.transform);
			player.Wait(2);
			// The other cat is 50 to the right, and 2 s later the cat stands 50 to the left of
			// where it was.
			Assert.Equal(-250f, cat.transform.position.x, 0);
			// its alertness runs out while another cat comes in: it walks on
			CatGenerator.sInstance.CallCat(1);
			cat.Alertness = 1;
			// With Alertness 1 and a cat being called in, WalkAround still starts a walk.
			cat.WalkAround(100);
			Assert.Equal("Walk", cat.SM_ActionName);
		}

		[Fact]
		public void CoinsRecoverAndPlayingCostsThem()
		{
			Player player = Play.Start(prepare: () => PlayerPrefs.SetInt("Coin1", 0));
			Assert.Equal("0", Player.Text("TextCoin"));
			// The time to the next coin, 4:59 right after a start with no coins.
			Assert.Equal("04:59", Player.Text("TextTime"));
			player.Tap("Solitaire");
			Assert.StartsWith("Not enough coins.", Player.Text("Message"));
			player.Tap("Close");
			Assert.Null(Player.Text("Message"));
			// Just past five minutes one coin has come back.
			player.Wait(301);
			Assert.Equal("1", Player.Text("TextCoin"));
			player.Tap("MineSweeper");
			Assert.Equal("Play minesweeper for 1 coin?", Player.Text("Message"));
			player.Tap("Yes");
			Assert.Equal("0", Player.Text("TextCoin"));
		}

		[Fact]
		public void QuitSavesAndTheNextStartRestores()
		{
			string prefs = Path.GetTempFileName();
			File.Delete(prefs);
			try
			{
				Player player = Play.Start(prefs: prefs);
				// 30 s gives cats time to visit, so the history is not empty.
				player.Wait(30);
				player.Tap("MineSweeper");
				// Entering Minesweeper spends a coin, leaving 9.
				player.Tap("Yes");
				List<int> history = new List<int>(PlayerController.sInstance.CatHistoryList);
				Assert.NotEmpty(history);
				player.Quit();

				// With returning false Play does not set PlayedOnce, so its being true comes from
				// the save.
				Play.Start(returning: false, prefs: prefs);
				Assert.Equal("9", Player.Text("TextCoin"));
				// The saved history is a prefix of the restored one, since cats may have visited
				// since the restart.
				Assert.Equal(history, PlayerController.sInstance.CatHistoryList.GetRange(0, history.Count));
				Assert.True(PlayerController.sInstance.PlayedOnce);
			}
			finally
			{
				File.Delete(prefs);
			}
		}
	}
}
