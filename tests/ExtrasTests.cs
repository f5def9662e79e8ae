// The first run (J2), the ending (J13), the debug panel (J14), the helpers that prefabs carry (J28) and the
// capture tool (J29), through the Player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test drives the game through a Player and ends by checking that Play.Errors reports
	/// nothing for the run.
	/// </summary>
	public class ExtrasTests
	{
		/// <summary>The Player with an option (--debug, --capture) set, as Play.Start starts it otherwise.</summary>
		static Player Start(bool debug = false, bool capture = false, bool returning = true, Action prepare = null)
		{
			// A fresh log for each run, with the host's lines routed into it, so Play.Logged and
			// Play.Errors see only this run.
			Play.Log = new List<string>();
			Host.Log = line => Play.Log.Add(line);
			Player player = new Player();
			player.DebugPanel = debug;
			player.Capture = capture;
			// Prepare is handed to Start; returning stores PlayedOnce, and without it the
			// first-run test below gets the opening panel and the tutorial.
			player.Prepare = delegate
			{
				if (returning) PlayerPrefs.SetInt("PlayedOnce", 1);
				if (prepare != null) prepare();
			};
			player.Start();
			return player;
		}

		static int[] Serials()
		{
			// Sorted, so the checks do not depend on the order in which cats were spawned.
			return CatGenerator.sInstance.CatList.Select(c => c.SerialID).OrderBy(i => i).ToArray();
		}

		[Fact]
		public void FirstRunOpensTheTutorialThroughToTheGameChoiceAndNeverAgain()
		{
			// A temporary prefs file holding an empty JSON object, so the first start has no saved
			// progress and the second start reads what the first one saved. The finally block
			// deletes it.
			string prefs = Path.GetTempFileName();
			File.WriteAllText(prefs, "{}");
			try
			{
				Player player = Play.Start(returning: false, prefs: prefs);
				player.Tap("Button");
				player.Wait(1.5f);
				Assert.Null(GameObject.Find("GUIOpeningPanel(Clone)"));
				Assert.Equal("Welcome to the cat room!", Player.Text("Message"));
				player.Tap("Next");
				player.Wait(1);
				Assert.Equal(new[] { 0 }, Serials());
				player.Tap("Next");
				player.Wait(3.5f);
				Assert.Equal("Tap Item to choose a toy.", Player.Text("Message"));
				player.Tap("Item");
				player.Wait(1.5f);
				player.Tap("Use_1");
				player.Wait(1.5f);
				Assert.Equal("Drag the toy onto the cat to play.", Player.Text("Message"));
				CatController cat = CatGenerator.sInstance.CatList[0];
				// This loop runs at most 120 half-second waits while the tutorial sits at state 4.
				// A pass is skipped while the cat is playing or jumping. Otherwise it presses at
				// (240, 600), then makes up to 10 moves onto the cat's screen point, lowered by
				// ItemDeltaY, until the cat starts playing.
				for (int i = 0; i < 120 && GUIMainTutoPanel.sInstance.StateIndex == 4; i++)
				{
					player.Wait(0.5f);
					if (cat.IsPlaying || cat.IsJumping) continue;
					player.Press(240, 600);
					for (int f = 0; f < 10 && !cat.IsPlaying; f++)
					{
						Vector3 at = Player.ScreenOf(cat.gameObject);
						player.Move(at.x, at.y - ItemController.sInstance.ItemDeltaY);
					}
					player.Release();
				}
				player.Wait(1);
				Assert.Equal("You got some coins.", Player.Text("Message"));
				Assert.Equal("13", Player.Text("TextCoin"));   // CoinAddEffect (Prefab/CoinAddEffect) brought them
				for (int i = 0; i < 3; i++)
				{
					player.Tap("Next");
					player.Wait(1.5f);
				}
				// By the third Next a second cat, serial 2, has joined the first.
				Assert.Equal(new[] { 0, 2 }, Serials());
				Assert.Equal("Choose Solitaire or MineSweeper.", Player.Text("TutoGameText"));
				player.Tap("Solitaire");
				// Picking a game closes the tutorial and records PlayedOnce, so the cost prompt of
				// the normal game flow follows.
				Assert.Null(GUIMainTutoPanel.sInstance);
				Assert.True(PlayerController.sInstance.PlayedOnce);
				Assert.Equal("Play solitaire for 3 coins?", Player.Text("Message"));
				Assert.False(Play.Errors());
				player.Quit();

				// A second start on the same prefs file shows neither the opening panel nor the
				// tutorial.
				Play.Start(returning: false, prefs: prefs);
				Assert.Null(GameObject.Find("GUIOpeningPanel(Clone)"));
				Assert.Null(GUIMainTutoPanel.sInstance);
			}
			finally { File.Delete(prefs); }
		}

		[Fact]
		public void EndingShowsEachRoomWithItsCatsThenTheRoom()
		{
			Player player = Start(debug: true);
			player.Tap("ENDING");
			player.Wait(0.5f);
			player.Tap("Logo");   // before the logo has grown in: nothing moves
			player.Wait(1);
			Assert.Equal("Congratulations!", Player.Text("Conguratulation"));
			// The label still sits at y 1000, which shows that the early Logo tap moved nothing.
			Assert.Equal(1000f, GameObject.Find("Conguratulation").transform.localPosition.y);
			player.Tap("Logo");
			var rooms = new List<string>();
			var cats = new List<int[]>();
			// This loop makes at most 90 one-second waits until the ending controller is gone.
			// Each time StateIndex - 1 passes the number of rooms recorded, it records the current
			// room and its cats once. This gives one sample per room.
			for (int i = 0; i < 90 && GUIEndingController.sInstance != null; i++)
			{
				player.Wait(1);
				GUIEndingController ending = GUIEndingController.sInstance;
				if (ending != null && ending.StateIndex - 1 > rooms.Count)
				{
					rooms.Add(RoomController.sInstance.name);
					cats.Add(Serials());
				}
			}
			Assert.Equal(new[] { "Room01(Clone)", "Room02(Clone)", "Room03(Clone)", "Room04(Clone)", "Room05(Clone)" }, rooms);
			// Room r holds serials 3r to 3r + 2. For example, r = 2 gives 6, 7 and 8.
			for (int r = 0; r < 5; r++) Assert.Equal(new[] { 3 * r, 3 * r + 1, 3 * r + 2 }, cats[r]);
			// Once the ending is over, the normal room is back: the generator is enabled and the
			// face panel plays FaceShow.
			Assert.Null(GameObject.Find("Ending(Clone)"));
			Assert.True(CatGenerator.sInstance.enabled);
			Assert.True(GUIRoomFacePanel.sInstance.animation.IsPlaying("FaceShow"));
			Assert.False(Play.Errors());
		}

		[Fact]
		public void DebugPanelShowsWithTheOptionAndEachButtonDoesWhatItSays()
		{
			Player player = Play.Start();
			// Without the debug option the debug buttons are not on screen.
			Assert.DoesNotContain("[COIN]", player.Screen());

			// The tutorial flags are set here so that the tutorial-reset buttons have something to
			// delete.
			player = Start(debug: true, prepare: () =>
			{
				PlayerPrefs.SetInt("MineSweeperTutorial", 1);
				PlayerPrefs.SetInt("SolitarieTutorial", 1);
			});
			PlayerController save = PlayerController.sInstance;
			player.Wait(2);
			int cats = CatGenerator.sInstance.CatList.Count;
			PlayerPrefs.SetInt("SolitaireSave", 1);
			foreach (string button in new[] { "COIN", "POINT", "CAT_NEW", "MATATABI", "DOUBLE_POINT", "ALL_CAT", "REMOVEADS", "SORITARIETUTO" })
				player.Tap(button);
			// The expected values are 110 coins, 10000 points, one more cat, one item of kind 4
			// and one double-point ticket.
			Assert.Equal(new[] { 110, 10000, cats + 1, 1, 1 }, new[] { save.GetCoin(), save.Point, CatGenerator.sInstance.CatList.Count, save.ItemCount[4], save.DoublePoint });
			Assert.True(save.EngagedList.All(e => e) && save.IsAdsremoved);
			Assert.Equal(-1, PlayerPrefs.GetInt("SolitarieTutorial", -1));
			Assert.Equal(-1, PlayerPrefs.GetInt("SolitaireSave", -1));
			player.Tap("MineSweeper");
			player.Tap("Yes");
			player.Wait(1);
			player.Tap("Baby");
			player.Wait(0.5f);
			player.Tap("No");   // no double-point ticket for this one
			// Blocks with a negative Index are left out. Every mouse on the board must end up
			// flagged.
			player.Tap("WHEREISMINE");
			MineSweeperBlock[] blocks = MineSweeperController.sInstance.Board.GetComponentsInChildren<MineSweeperBlock>(true);
			Assert.True(blocks.Where(b => b.Index >= 0 && b.IsMine).All(b => b.IsFlagged));
			player.Tap("MINESWEEPERTUTO");
			Assert.Equal(-1, PlayerPrefs.GetInt("MineSweeperTutorial", -1));
			// INIT deletes PlayedOnce and asks the host to quit.
			player.Tap("INIT");
			Assert.Equal(-1, PlayerPrefs.GetInt("PlayedOnce", -1));
			Assert.True(Host.QuitRequested);
			Assert.False(Play.Errors());

			player = Start(debug: true);
			player.Tap("NEKONOHI");
			// TIME_10 sets the time scale to 10 and closes the debug panel. The three seconds that
			// follow are enough for the cat day to appear.
			player.Tap("TIME_10");
			Assert.Equal(10f, Time.timeScale);
			Assert.Null(GameObject.Find("GUIDebugPanel"));
			player.Wait(3);
			Assert.NotNull(GameObject.Find("Neconohi(Clone)"));
			Assert.False(Play.Errors());
		}

		[Fact]
		public void SceneHelpersDoWhatTheirPrefabsUseThemFor()
		{
			Player player = Start(debug: true, prepare: () => Screen.SetResolution(480, 960, true));
			// AspectHelper letterboxes the camera to the game's 480 x 800
			Assert.Equal(1f / 12, Camera.main.rect.y, 4);
			Assert.Equal(10f / 12, Camera.main.rect.height, 4);
			// TaskExecutor runs one scheduled task a frame
			TaskExecutor executor = GameObject.Find("TaskExecutor").GetComponent<TaskExecutor>();
			var ran = new List<int>();
			// k copies i so that each closure adds its own value.
			for (int i = 0; i < 3; i++) { int k = i; executor.ScheduleTask(() => ran.Add(k)); }
			// One frame runs only the first task; two more frames run the other two in order.
			player.Wait(Player.Frame);
			Assert.Equal(new[] { 0 }, ran);
			player.Wait(2 * Player.Frame);
			Assert.Equal(new[] { 0, 1, 2 }, ran);
			// the ending: VerticalScrollPanel brings the logo up into place, TextImporter and SpriteFontHelper set
			// and wrap its labels, Explode throws the confetti
			player.Tap("ENDING");
			Transform content = GameObject.Find("Ending(Clone)").transform.Find("Rise/Content");
			// The content starts below -100 and has risen to 0 by 1.5 seconds later.
			Assert.True(content.localPosition.y < -100);
			Assert.NotNull(GameObject.Find("Sparkle"));
			player.Wait(1.5f);
			// AnimationHelper takes the one-shot sparkle away when its clip ends
			Assert.Null(GameObject.Find("Sparkle"));
			Assert.Equal(0f, content.localPosition.y, 0);
			// The text wraps after every 24 characters, even in the middle of a word.
			Assert.Equal("Thank you for playing wi\nth the cats of every roo\nm.", Player.Text("ThankYou"));
			Explode confetti = GameObject.Find("Confetti").GetComponent<Explode>();
			// Each of the 6 particles has reported completion and fallen below y -500.
			Assert.Equal(6, confetti.OnCompleteCount);
			Assert.All(confetti.Particles, p => Assert.True(p.transform.position.y < -500));

			// the opening: iTweenCreator pulses the start button (its "1.1" read alike on a comma-decimal device); at
			// OpeningStart's end AnimationCallback has the title's ClearMessage bring its letters one by one
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			// The culture is changed only around Start and restored in finally, so later tests and
			// code keep the usual culture.
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try { player = Start(returning: false); }
			finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
			GameObject button = GameObject.Find("GUIOpeningPanel(Clone)").transform.Find("Button").gameObject;
			// The creator is no longer on the button, yet the scale still pulses between 1 and
			// 1.1. A misread "1.1" would move it outside that range.
			Assert.Null(button.GetComponent<iTweenCreator>());
			Assert.Equal("Tap to start", Player.Text("Text"));
			player.Wait(1.05f);
			Assert.NotEqual(Vector3.one, button.transform.localScale);
			Assert.InRange(button.transform.localScale.x, 1f, 1.1f);
			// The title's letters come one by one: the first is shown at about one second and the
			// eighth one second later.
			Assert.True(GameObject.Find("Char0").active);
			Assert.Null(GameObject.Find("Char7"));
			player.Wait(1);
			Assert.True(GameObject.Find("Char7").active);
			// the tutorial: AnimateLocalPosition holds the cat mark's arrow above it
			player.Tap("Button");
			player.Wait(Player.Frame);
			// One frame into the tutorial the arrow is held 150 units above the mark.
			Assert.Equal(new Vector3(0, 150, 0), GameObject.Find("Arrow").transform.localPosition);
			Assert.False(Play.Errors());
		}

		[Fact]
		public void CaptureWritesAPngForEachListedCat()
		{
			// A unique scratch directory is made the working directory, because the capture writes
			// under Assets/Captured relative to it. The old directory is restored before the
			// scratch one is deleted.
			string dir = Path.Combine(Path.GetTempPath(), "capture_" + Guid.NewGuid().ToString("N"));
			string cwd = Directory.GetCurrentDirectory();
			Directory.CreateDirectory(dir);
			try
			{
				Directory.SetCurrentDirectory(dir);
				Player player = Start(capture: true);
				string[] cats = GameObject.Find("Main Camera").GetComponent<CameraCapture>().CatPrefabs;
				// Up to 60 seconds of game time for the tool to finish and ask to quit.
				player.Wait(60);
				Assert.True(Host.QuitRequested);
				string[] files = Directory.GetFiles(Path.Combine(dir, "Assets", "Captured")).Select(Path.GetFileName).OrderBy(f => f).ToArray();
				Assert.Equal(15, cats.Length);
				Assert.Equal(cats.Select(c => c + ".png").OrderBy(f => f), files);
				byte[] png = File.ReadAllBytes(Path.Combine(dir, "Assets", "Captured", files[0]));
				// These are the first four bytes of the PNG file signature.
				Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
				Assert.False(Play.Errors());
			}
			finally
			{
				Directory.SetCurrentDirectory(cwd);
				Directory.Delete(dir, true);
			}
		}
	}
}
