// PlayerController's own rules: spending, free-coin recovery online and offline, the save round trip
// with the first run, collection rate and honor.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class PlayerControllerTests
	{
		/// <summary>Empty PlayerPrefs and the opening panel's asset (a blank object).</summary>
		static void Fresh()
		{
			// Host.Reset empties PlayerPrefs; the static face panel is cleared so one from an
			// earlier test does not remain.
			Host.Reset();
			GUIRoomFacePanel.sInstance = null;
			Host.BeginAssets();
			GameObject opening = new GameObject("GUIOpeningPanel");
			Host.EndAssets();
			// Registered under GUI/GUIOpeningPanel; Openings counts its clones in the scene.
			Host.RegisterAsset("GUI/GUIOpeningPanel", opening);
		}

		/// <summary>A scene with the player's save and what sizes its arrays: cats, items; optionally the face panel's honor frames.</summary>
		static PlayerController Load(int cats = 0, int items = 0, int honors = 0)
		{
			Host.BeginScene();
			new GameObject("GUIGroupManage");
			CatInfoList list = new GameObject("CatInfoList").AddComponent<CatInfoList>();
			CatInfoGroup group = new CatInfoGroup();
			// One CatInfo per cat in a single group sizes the cat arrays.
			for (int i = 0; i < cats; i++) group.CatInfoList.Add(new CatInfo());
			list.TreeList.Add(group);
			if (items > 0) new GameObject("ItemController").AddComponent<ItemController>().Items = new ItemInfo[items];
			if (honors > 0)
			{
				GUIRoomFacePanel face = new GameObject("GUIRoomFacePanel").AddComponent<GUIRoomFacePanel>();
				face.HonorBackground = new GameObject("HonorBackground").AddComponent<exSprite>();
				exSpriteAnimClip clip = ScriptableObject.CreateInstance<exSpriteAnimClip>();
				// One frame per honor in the face panel's honor background clip.
				for (int i = 0; i < honors; i++) clip.frameInfos.Add(new exSpriteAnimClip.FrameInfo());
				face.HonorBackground.gameObject.AddComponent<exSpriteAnimation>().defaultAnimation = clip;
			}
			PlayerController player = new GameObject("PlayerController").AddComponent<PlayerController>();
			// With these values free coins come back one per 10 s while playing and one per 20 s
			// of time away, as the recovery tests trace.
			player.CoinUpOnline = 10;
			player.CoinUpOffline = 20;
			Host.EndScene();
			return player;
		}

		static int Openings()
		{
			int n = 0;
			foreach (GameObject go in Host.SceneObjects) if (go.name == "GUIOpeningPanel(Clone)") n++;
			return n;
		}

		[Fact]
		public void SpendingNeedsEnoughCoinsAndTakesFreeCoinsFirst()
		{
			Fresh();
			PlayerController player = Load();
			Assert.Equal(Property.MaxCoinCount, player.GetCoin1());
			player.SetCoin2(2);

			// Max + 3 is more than the Max + 2 held, so nothing is taken.
			Assert.False(PlayerController.RemoveCoin(Property.MaxCoinCount + 3));
			Assert.Equal(Property.MaxCoinCount + 2, player.GetCoin());

			// Max + 1 takes all Max free coins first and then one of the 2 paid ones.
			Assert.True(PlayerController.RemoveCoin(Property.MaxCoinCount + 1));
			Assert.Equal(0, player.GetCoin1());
			Assert.Equal(1, player.GetCoin2());
		}

		[Fact]
		public void FreeCoinsRecoverWhilePlayingUpToTheCap()
		{
			Fresh();
			PlayerController player = Load();
			player.SetCoin2(5);
			// Taking 3 leaves Max - 3 free coins and the 5 paid ones untouched.
			Assert.True(PlayerController.RemoveCoin(3));
			Host.Step();

			Host.Wait(25);
			// After 25 s two coins have come back at 10 s each, leaving Max - 1.
			Assert.Equal(Property.MaxCoinCount - 1, player.GetCoin1());
			// Seconds left to the next coin: 5 s into the third 10 s period, so about 5.
			float left = player.CoinUpOnline - (Time.time + player.OnlineCoinCalcrateTime - player.LastCoinAddDate);
			Assert.InRange(left, 4f, 6f);

			Host.Wait(100);
			// The free coins stop at the cap and the paid coins stay at 5.
			Assert.Equal(Property.MaxCoinCount, player.GetCoin1());
			Assert.Equal(5, player.GetCoin2());
		}

		[Fact]
		public void FreeCoinsRecoverForTheTimeAwayUpToTheCap()
		{
			Fresh();
			Load();
			Assert.True(PlayerController.RemoveCoin(Property.MaxCoinCount - 1));
			string key = PlayerController.Keys.SaveDate.ToString();
			// The save date is set 65 s back: three periods of 20 s and 5 s over.
			PlayerPrefs.SetString(key, DateTime.Now.AddSeconds(-(3 * 20 + 5)).Ticks.ToString());

			PlayerController player = Load();
			// The one coin left plus three for the time away gives 4.
			Assert.Equal(4, player.GetCoin1());

			PlayerController.SaveGame();
			PlayerPrefs.SetString(key, DateTime.Now.AddDays(-1).Ticks.ToString());
			// A day away refills to the cap and no more.
			Assert.Equal(Property.MaxCoinCount, Load().GetCoin1());
		}

		[Fact]
		public void PauseSavesAndTheNextStartRestoresWithoutTheOpening()
		{
			Fresh();
			PlayerController player = Load(3, 5);
			// The first start shows the opening panel once.
			Assert.Equal(1, Openings());
			Assert.Equal(0, player.GetCurrentRoomIndex());
			player.Point = 1234;
			player.SetCoin2(7);
			player.DoublePoint = 2;
			player.ItemCount[4] = 3;
			player.SelectedItemIndex = 4;
			player.Rooms[2] = 1;
			player.RoomUse = new int[5];
			player.RoomUse[2] = 1;
			player.RoomLastCatSerialID[2] = 1;
			player.EngagedList[1] = true;
			player.FirendShipList[1] = 50;
			player.NewCatList[2] = true;
			player.CatHistoryList.Add(2);
			player.CatHistoryList.Add(1);
			player.PlayedOnce = true;
			player.IsAdsremoved = true;
			// Sound effects are turned off before the pause so the saved setting can be checked
			// after the reload.
			SoundController.sIsSEEnabled = false;
			Host.Broadcast("OnApplicationPause", true);
			SoundController.sIsSEEnabled = true;

			// Loading again reads what the pause saved, and the opening count stays at one.
			player = Load(3, 5);
			Assert.Equal(1, Openings());
			Assert.Equal(1234, player.Point);
			Assert.Equal(7, player.GetCoin2());
			Assert.Equal(2, player.DoublePoint);
			Assert.Equal(new[] { 0, 0, 0, 0, 3 }, player.ItemCount);
			Assert.Equal(4, player.SelectedItemIndex);
			Assert.Equal(new[] { 1, 0, 1, 0, 0 }, player.Rooms);
			Assert.Equal(2, player.GetCurrentRoomIndex());
			// Rooms with no last cat read back as -1.
			Assert.Equal(new[] { -1, -1, 1, -1, -1 }, player.RoomLastCatSerialID);
			Assert.Equal(new[] { false, true, false }, player.EngagedList);
			Assert.Equal(new[] { 0, 50, 0 }, player.FirendShipList);
			Assert.Equal(new[] { false, false, true }, player.NewCatList);
			Assert.Equal(new List<int> { 2, 1 }, player.CatHistoryList);
			Assert.True(player.PlayedOnce);
			Assert.True(player.IsAdsremoved);
			Assert.False(SoundController.sIsSEEnabled);
			// The static sound setting is restored for the tests that follow.
			SoundController.sIsSEEnabled = true;
		}

		[Fact]
		public void CollectionRateAndHonorRiseWithEngagedCats()
		{
			Fresh();
			Host.BeginScene();
			GameString strings = new GameObject("GameString").AddComponent<GameString>();
			// Three honor strings, HONOR_1 to HONOR_3, each with one text.
			strings.Strings = new GameString.String[3];
			for (int i = 0; i < 3; i++)
			{
				strings.Strings[i] = new GameString.String();
				strings.Strings[i].ID = "HONOR_" + (i + 1);
				strings.Strings[i].Strings = new[] { "title" + (i + 1) };
			}
			Host.EndScene();
			// One frame passes after the strings' scene before the player is loaded.
			Host.Step();

			PlayerController player = Load(4, 0, 3);
			Assert.Equal(0f, player.GetCollectionRate());
			// No engaged cats: rate 0 and the first honor.
			Assert.Equal("title1", player.GetHonor());

			player.EngagedList[0] = player.EngagedList[3] = true;
			Assert.Equal(2, player.GetCollectionCount());
			// 2 of 4 cats engaged gives 0.5, and the honor index moves to 1.
			Assert.Equal(0.5f, player.GetCollectionRate());
			Assert.Equal(1, player.GetHonorIndex());

			player.EngagedList[1] = player.EngagedList[2] = true;
			Assert.Equal(1.0f, player.GetCollectionRate());
			// All four engaged gives 1.0 and the last honor.
			Assert.Equal("title3", player.GetHonor());
		}
	}
}
