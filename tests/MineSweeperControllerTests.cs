// The minesweeper's rules on an 8x8 board with 10 mice: mice and counts, the flood of zeros,
// flags, loss and win, the score with and without the double-point ticket, save and restore.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Builds a minimal scene by hand for each test and drives MineSweeperController directly.
	/// Dispose turns sound effects back on, since Build turns them off.
	/// </summary>
	public class MineSweeperControllerTests : IDisposable
	{
		MineSweeperController ms;
		TicketRequestDialog ticket;

		public void Dispose()
		{
			SoundController.sIsSEEnabled = true;
		}

		/// <summary>A fresh world (saved prefs optional) with the controller and the parts it drives; blocks 56 apart, centred.</summary>
		void Build(Action prefs = null)
		{
			// Reset and seed 7 make the mouse layout the same on every Build. The save test relies
			// on this to rebuild an identical world.
			Host.Reset();
			Host.Seed(7);
			PlayerPrefs.SetInt("PlayedOnce", 1);
			if (prefs != null) prefs();
			Host.BeginAssets();
			// The block prefab made between BeginAssets and EndAssets: a 56-unit collider, a
			// number sprite with eight empty frames, and flag and mouse children it can spawn.
			GameObject block = new GameObject("Block", typeof(BoxCollider), typeof(MineSweeperBlock));
			block.GetComponent<BoxCollider>().size = new Vector3(56, 56, 1);
			GameObject number = new GameObject("Number", typeof(exSprite), typeof(exSpriteAnimation));
			number.transform.parent = block.transform;
			exSpriteAnimClip clip = ScriptableObject.CreateInstance<exSpriteAnimClip>();
			for (int i = 0; i < 8; i++) clip.frameInfos.Add(new exSpriteAnimClip.FrameInfo());
			number.GetComponent<exSpriteAnimation>().defaultAnimation = clip;
			GameObject flag = new GameObject("Flag", typeof(exSpriteAnimation));
			new GameObject("Wrong").transform.parent = flag.transform;
			block.GetComponent<MineSweeperBlock>().PrefabFlag = flag;
			block.GetComponent<MineSweeperBlock>().PrefabMouse = new GameObject("Mouse", typeof(exSpriteAnimation), typeof(Mouse));
			Host.EndAssets();

			Host.BeginScene();
			new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
			new GameObject("PlayerController", typeof(PlayerController));
			GameObject facePanel = new GameObject("GUIRoomFacePanel");
			facePanel.active = false;
			GUIRoomFacePanel face = facePanel.AddComponent<GUIRoomFacePanel>();
			ticket = new GameObject("UseTicket").AddComponent<TicketRequestDialog>();
			ticket.From = new GameObject("From").AddComponent<exSpriteFont>();
			ticket.To = new GameObject("To").AddComponent<exSpriteFont>();
			ticket.gameObject.active = false;
			face.UseTicket = ticket;
			// The controller reaches the ticket dialog through the face panel's static instance,
			// so it is set by hand.
			GUIRoomFacePanel.sInstance = face;

			ms = new GameObject("MineSweeper").AddComponent<MineSweeperController>();
			ms.Levels = new[] { new MineSweeperLevel { LevelName = "Baby", Size = new Vector2(8, 8), Mine = 10 } };
			ms.PrefabBlock = block;
			ms.Board = new GameObject("Board").transform;
			ms.Board.parent = ms.transform;
			GameObject mapRoot = new GameObject("MapRoot");
			ms.Map = new GameObject("Map", typeof(MeshRenderer), typeof(exSprite), typeof(MapController)).GetComponent<MapController>();
			ms.Map.transform.parent = mapRoot.transform;
			ms.Map.Frame = new GameObject("Frame").AddComponent<exSpriteBorder>();
			ms.Scroll = new GameObject("Scroll").AddComponent<ScrollController>();
			ms.Scroll.HorizontalBar = new GameObject("H").AddComponent<exSprite>();
			ms.Scroll.VercitalBar = new GameObject("V").AddComponent<exSprite>();
			ms.ShowTime = new GameObject("Time").AddComponent<exSpriteFont>();
			ms.MouseIcon = new GameObject("MouseIcon");
			ms.ClearMessage = new GameObject("ClearMessage", typeof(ClearMessage));
			ms.ClearMessage.GetComponent<ClearMessage>().CharList = new GameObject[0];
			ms.GameOverMessage = new GameObject("GameOver");
			ms.ResultL = Result("ResultL");
			ms.ResultDL = Result("ResultDL");
			ms.ResultW = Result("ResultW");
			ms.ResultDW = Result("ResultDW");
			Host.EndScene();
			SoundController.sIsSEEnabled = false;
			// One frame passes so the new objects start before a test acts.
			Host.Step();
		}

		GUIMineSweeperResultPanel Result(string name)
		{
			GUIMineSweeperResultPanel panel = new GameObject(name).AddComponent<GUIMineSweeperResultPanel>();
			// Each label sits under its own row object under the panel. The panel is left inactive
			// until a result is shown.
			Func<string, exSpriteFont> label = n =>
			{
				GameObject row = new GameObject(n + "Row");
				row.transform.parent = panel.transform;
				exSpriteFont l = new GameObject(n).AddComponent<exSpriteFont>();
				l.transform.parent = row.transform;
				return l;
			};
			panel.BlockOpen = label("BlockOpen");
			panel.Flag = label("Flag");
			panel.FlagWrong = label("FlagWrong");
			panel.BlockCount = label("BlockCount");
			panel.MineCount = label("MineCount");
			panel.Bonus = label("Bonus");
			panel.Total = label("Total");
			panel.Point = label("Point");
			panel.PointBackground = new GameObject("PointBackground").AddComponent<exSprite>();
			panel.DoublePoint = new GameObject("DoublePoint");
			panel.MineSweeperController = ms;
			panel.gameObject.SetActiveRecursively(false);
			return panel;
		}

		MineSweeperBlock[] Blocks() =>
			ms.Board.gameObject.GetComponentsInChildren<MineSweeperBlock>(true).OrderBy(b => b.Index).ToArray();

		static IEnumerable<int> Around(int i)
		{
			// Cell i is at row i / 8 and column i % 8. For example, i = 8 (row 1, column 0) yields
			// 0, 1, 9, 16 and 17.
			for (int r = i / 8 - 1; r <= i / 8 + 1; r++)
				for (int c = i % 8 - 1; c <= i % 8 + 1; c++)
					if (r >= 0 && r < 8 && c >= 0 && c < 8 && r * 8 + c != i) yield return r * 8 + c;
		}

		/// <summary>Press on the block for held seconds (a frame: a tap), then release.</summary>
		static void Press(MineSweeperBlock block, float held = 0)
		{
			Vector3 p = block.transform.position;
			// Blocks are placed in world units centred on 0, while the pointer is in screen
			// pixels, so half the screen is added.
			Host.SetPointer(p.x + Screen.width / 2f, p.y + Screen.height / 2f, true);
			Host.Step();
			if (held > 0) Host.Wait(held);
			Host.SetPointer(p.x + Screen.width / 2f, p.y + Screen.height / 2f, false);
			Host.Step();
		}

		[Fact]
		public void NewGameHidesTheMiceCountsThemAndRunsTheClock()
		{
			Build();
			ms.NewGame(0);
			MineSweeperBlock[] b = Blocks();
			Assert.Equal(64, b.Length);
			Assert.Equal(10, b.Count(x => x.IsMine));
			for (int i = 0; i < 64; i++)
				Assert.Equal(b[i].IsMine ? 9 : Around(i).Count(j => b[j].IsMine), b[i].MineCount);
			Assert.All(b, x => Assert.True(x.gameObject.active && !x.IsOpened));
			Host.Wait(2.5f);
			// After 2.5 seconds the clock shows whole seconds only: 2.
			Assert.Equal("00:00:02", ms.ShowTime.text);
		}

		[Fact]
		public void TappingAZeroFloodsUpToTheNumbers()
		{
			Build();
			ms.NewGame(0);
			MineSweeperBlock[] b = Blocks();
			Press(b.First(x => x.MineCount == 0));
			Assert.False(ms.IsGameOver);
			Assert.DoesNotContain(b, x => x.IsMine && x.IsOpened);
			Assert.Contains(b, x => !x.IsMine && !x.IsOpened);
			for (int i = 0; i < 64; i++)
			{
				// every open zero opened all its neighbours; every other open block touches an open zero
				if (b[i].IsOpened && b[i].MineCount == 0) Assert.All(Around(i), j => Assert.True(b[j].IsOpened));
				if (b[i].IsOpened && b[i].MineCount > 0) Assert.Contains(Around(i), j => b[j].IsOpened && b[j].MineCount == 0);
			}
			// Out-of-range indexes on both ends must be ignored without throwing.
			ms.BlockOpen(-1);
			ms.BlockOpen(64);
		}

		[Fact]
		public void HoldingFlagsABlockAndAFlagStopsItsOpening()
		{
			Build();
			ms.NewGame(0);
			MineSweeperBlock target = Blocks().First(x => x.MineCount > 0 && x.MineCount < 9);
			// Holding for 0.6 seconds flags the block. After that neither a tap nor BlockOpen
			// opens it, until a second hold removes the flag.
			Press(target, 0.6f);
			Assert.True(target.IsFlagged);
			Press(target);
			ms.BlockOpen(target.Index);
			Assert.False(target.IsOpened);
			Press(target, 0.6f);
			Assert.False(target.IsFlagged);
			Host.Wait(1.2f);
			Press(target);
			Assert.True(target.IsOpened);
		}

		[Fact]
		public void OpeningAMouseLosesAndOpeningEverySafeBlockWins()
		{
			Build();
			ms.NewGame(0);
			MineSweeperBlock[] b = Blocks();
			Press(b.First(x => x.IsMine));
			Assert.True(ms.IsGameOver);
			Assert.True(ms.GameOverMessage.active);
			Assert.NotNull(ms.Mouse);
			// A loss opens every block, mice included.
			Assert.All(b, x => Assert.True(x.IsOpened));
			ms.ShowFailedGameResult();
			Assert.True(ms.ResultL.gameObject.active);

			ms.GameStart();
			ms.NewGame(0);
			b = Blocks();
			while (!ms.IsGameOver) Press(b.First(x => !x.IsMine && !x.IsOpened));
			Assert.True(ms.ClearMessage.active);
			Assert.DoesNotContain(b, x => x.IsMine && x.IsOpened);
			Host.Wait(3.1f);
			Assert.True(ms.ResultW.gameObject.active);
			// 54 safe blocks + 64 blocks + 10 mice x 5 + bonus 100
			Assert.Equal(54 + 64 + 50 + 100, ms.ResultW.mPoint);
		}

		/// <summary>Two right flags, one wrong, three numbers opened, then a mouse: 3 + 10 - 5 points.</summary>
		void PlayAndLose()
		{
			MineSweeperBlock[] b = Blocks();
			foreach (MineSweeperBlock x in b.Where(x => x.IsMine).Take(2)) x.SetFlag(true);
			b.First(x => !x.IsMine).SetFlag(true);
			// Opens three numbered, unflagged blocks before the losing tap.
			foreach (MineSweeperBlock x in b.Where(x => x.MineCount > 0 && x.MineCount < 9 && !x.IsFlagged).Take(3)) ms.BlockOpen(x.Index);
			Press(b.First(x => x.IsMine && !x.IsFlagged));
			ms.ShowFailedGameResult();
		}

		[Fact]
		public void ScoreCountsOpensAndFlagsAndTheTicketDoublesIt()
		{
			Build();
			ms.NewGame(0);
			PlayAndLose();
			// 3 opened + 10 for the two right flags - 5 for the wrong flag = 8.
			Assert.Equal(8, ms.ResultL.mPoint);

			ms.GameStart();
			PlayerController.sInstance.DoublePoint = 1;
			ms.NewGame(0);
			// Holding a ticket brings up the dialog, and the game stays over until the answer. Yes
			// spends the ticket and starts play.
			Assert.True(ticket.gameObject.active);
			Assert.True(ms.IsGameOver);
			ticket.Callback(ticket, GUIDialog.GUIDialogButton.Yes);
			Assert.False(ms.IsGameOver);
			Assert.Equal(0, PlayerController.sInstance.DoublePoint);
			PlayAndLose();
			Assert.True(ms.ResultDL.gameObject.active);
			// The same play doubled by the ticket: 2 x 8 = 16.
			Assert.Equal(16, ms.ResultDL.mPoint);
		}

		[Fact]
		public void PauseSavesARunningBoardAndGameLoadRunRestoresIt()
		{
			Build();
			ms.NewGame(0);
			MineSweeperBlock[] b = Blocks();
			b.First(x => x.IsMine).SetFlag(true);
			Press(b.First(x => x.MineCount > 0 && x.MineCount < 9));
			Host.Wait(2);
			// A pause during a running game saves the level, the time and the board.
			Host.Broadcast("OnApplicationPause", true);
			Assert.Equal(1, PlayerPrefs.GetInt("MineSweeperSave", 0));
			// Each block's mouse, open and flag state, compared after the restore.
			var state = b.Select(x => (x.IsMine, x.IsOpened, x.IsFlagged)).ToArray();
			string board = PlayerPrefs.GetString("MineSweeperBoard");
			float time = PlayerPrefs.GetFloat("MineSweeperTime");
			Assert.True(time >= 2);

			// A fresh world whose prefs carry the save. GameLoadRun must rebuild the same board.
			Build(() =>
			{
				PlayerPrefs.SetInt("MineSweeperSave", 1);
				PlayerPrefs.SetInt("MineSweeperLevel", 0);
				PlayerPrefs.SetFloat("MineSweeperTime", time);
				PlayerPrefs.SetString("MineSweeperBoard", board);
			});
			ms.gameObject.SendMessage("GameLoadRun");
			Assert.Equal(state, Blocks().Select(x => (x.IsMine, x.IsOpened, x.IsFlagged)).ToArray());
			Assert.False(ms.IsGameOver);
			Host.Wait(1);
			// The restored time (at least 2 seconds) plus the one second waited shows 3.
			Assert.Equal("00:00:03", ms.ShowTime.text);
		}
	}
}
