// Minesweeper through the Player: entering and leaving (J23), play (J24), a loss (J25), a win with the ticket
// (J26), keeping a game, a new game and the help (J27). The rules themselves are MineSweeperControllerTests'.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MineSweeperTests
	{
		/// <summary>
		/// Reads the controller singleton on every access, so after a second Player starts in the
		/// same test it refers to the new scene's controller.
		/// </summary>
		static MineSweeperController Ms { get { return MineSweeperController.sInstance; } }

		static MineSweeperBlock[] Blocks()
		{
			// Includes inactive blocks, drops any whose Index is negative and sorts by Index, so
			// the array is in Index order. The Easy test uses this order to pick regions through
			// Index % 12 and Index / 12 on its 144 blocks.
			return Ms.Board.GetComponentsInChildren<MineSweeperBlock>(true).Where(b => b.Index >= 0).OrderBy(b => b.Index).ToArray();
		}

		/// <summary>A returning player who has seen the tutorial, in the room with 10 coins.</summary>
		static Player Returning(Action prepare = null, string prefs = null)
		{
			return Play.Start(prefs: prefs, seed: 3, prepare: () =>
			{
				// Set before the caller's prepare runs, so a prepare could still change it;
				// Play.Start already marks the player as having played once.
				PlayerPrefs.SetInt("MineSweeperTutorial", 1);
				if (prepare != null) prepare();
			});
		}

		/// <summary>Pays the coin, waits for the board to slide in and picks the level.</summary>
		static void Enter(Player player, string level)
		{
			player.Tap("MineSweeper");
			player.Tap("Yes");
			// The board slides in over about a second, so the level buttons are tapped only after
			// this wait.
			player.Wait(1);
			player.Tap(level);
			player.Wait(0.5f);
		}

		static void Hold(Player player, MineSweeperBlock block)
		{
			Vector3 p = Player.ScreenOf(block.gameObject);
			player.Press(p.x, p.y);
			// A press held 0.6 s before the release is what flags a block, as the flag assertions
			// show; a plain Tap opens it.
			player.Wait(0.6f);
			player.Release();
		}

		[Fact]
		public void EnteringCostsACoinTeachesOnceOffersTheLevelsAndRoomLeaves()
		{
			// No tutorial flag here, so entering shows the tutorial pages that Next, Next1 and
			// Start step through, and finishing them stores the flag.
			Player player = Play.Start();
			player.Tap("MineSweeper");
			player.Tap("Yes");
			player.Wait(1);
			Assert.Equal(0f, GameManager.sInstance.MineSweeper.transform.position.y);
			// The start gives 10 coins and entering took one.
			Assert.Equal(9, PlayerController.sInstance.GetCoin());
			Assert.Equal("Tap a block to open it.", Player.Text("Message"));
			player.Tap("Next");
			player.Tap("Next1");
			player.Tap("Start");
			Assert.Equal(1, PlayerPrefs.GetInt("MineSweeperTutorial", 0));
			Assert.All(new[] { "[Baby]", "[Easy]", "[Normal]", "[Hard]", "[Monster]" }, level => Assert.Contains(level, player.Screen()));
			player.Tap("Room");
			player.Tap("Yes");
			player.Wait(1);
			Assert.Null(GameManager.sInstance.MineSweeper);
			Assert.Equal(GameState.MAIN, GameManager.sInstance.State);
			Assert.Contains("[Solitaire]", player.Screen());
			Assert.False(Play.Errors());
		}

		[Fact]
		public void TapsOpenHoldsFlagTheClockRunsAndDragsScrollALargeBoard()
		{
			Player player = Returning();
			Enter(player, "Easy");
			Assert.Equal(144, Blocks().Length);
			player.Tap("Next");   // the minimap's tutorial, once
			MineSweeperBlock zero = Blocks().First(b => b.MineCount == 0 && b.Index % 12 < 8 && b.Index / 12 < 8);
			player.Tap(zero.name);
			// Tapping a block whose MineCount is 0 opens more than that one block.
			Assert.True(Blocks().Count(b => b.IsOpened) > 1);
			MineSweeperBlock flag = Blocks().First(b => !b.IsOpened && b.Index % 12 < 8 && b.Index / 12 < 8);
			Hold(player, flag);
			Assert.True(flag.IsFlagged);
			player.Wait(2);
			// It reads 3 s after a 2 s wait, so the time before it, from the level pick through
			// the taps, counts too.
			Assert.Equal("00:00:03", Player.Text("Time"));

			Vector3 board = Ms.Board.localPosition, frame = Ms.Map.Frame.transform.localPosition;
			Vector3 p = Player.ScreenOf(zero.gameObject);   // a drag may start on an opened block
			player.Press(p.x, p.y);
			// Ten moves of 30 px each take the finger 300 px left and 300 px up before the
			// release.
			for (int i = 1; i <= 10; i++) player.Move(p.x - 30 * i, p.y + 30 * i);
			player.Release();
			// The board follows the drag left and up, by 224 local units each way; the minimap
			// frame and the horizontal scroll bar move with it.
			Assert.Equal(board + new Vector3(-224, 224, 0), Ms.Board.localPosition);
			Assert.NotEqual(frame, Ms.Map.Frame.transform.localPosition);
			Assert.Equal(180f, Ms.Scroll.HorizontalBar.transform.localPosition.x);
			Assert.False(Play.Errors());
		}

		[Fact]
		public void OpeningAMouseRevealsTheBoardAndNextShowsTheLoss()
		{
			Player player = Returning();
			Enter(player, "Baby");
			// A block with MineCount between 1 and 8 opens alone, which the result's BlockOpen of
			// 1 confirms.
			player.Tap(Blocks().First(b => b.MineCount > 0 && b.MineCount < 9).name);
			player.Tap(Blocks().First(b => b.IsMine).name);
			Assert.Equal("Game over", Player.Text("GameOver"));
			// Losing opens every block on the board.
			Assert.All(Blocks(), b => Assert.True(b.IsOpened));
			player.Tap("Next");
			player.Wait(3);
			Assert.True(Ms.ResultL.gameObject.active);
			Assert.Equal("1", Player.Text("BlockOpen"));
			Assert.Equal("1", Player.Text("Point"));
			Assert.False(Play.Errors());
		}

		[Fact]
		public void OpeningEverySafeBlockWinsAndTheTicketDoublesThePointsThatResultRoomGives()
		{
			Player player = Returning(() => PlayerPrefs.SetInt("DoublePoint", 1));
			Enter(player, "Baby");
			// The ticket prompt follows from the DoublePoint ticket stored in prepare.
			player.Tap("Yes");   // the double-point ticket
			// The loop keeps tapping the first closed safe block until IsGameOver turns true; each
			// tap may open several blocks, so the number of taps varies.
			Assert.True(Ms.DoublePoint);
			while (!Ms.IsGameOver) player.Tap(Blocks().First(b => !b.IsMine && !b.IsOpened).name);
			player.Wait(0.5f);
			Assert.Equal("Clear!", Player.Text("ClearText"));
			player.Wait(2.6f);
			Assert.True(Ms.ResultDW.gameObject.active);
			player.Tap("Background");   // ends the count-up
			player.Wait(1.5f);
			// (54 safe blocks + 64 blocks + 10 mice x 5 + bonus 100) x 2
			Assert.Equal("536", Player.Text("Point"));
			Assert.Equal("x2", Player.Text("DoublePoint"));
			// The sum in the comment above is 268, doubled to 536; ResultRoom credits that total
			// to the player's Point, which starts at 0.
			player.Tap("ResultRoom");
			player.Wait(6);
			Assert.Null(GameManager.sInstance.MineSweeper);
			Assert.Equal(536, PlayerController.sInstance.Point);
			Assert.False(Play.Errors());
		}

		[Fact]
		public void QuitKeepsTheBoardToContinueThenStartCostsACoinAndHelpHasFourPages()
		{
			string prefs = Path.GetTempFileName();
			// GetTempFileName creates the file; deleting it makes the first Player start with no
			// saved prefs, and finally removes whatever the Players wrote there.
			File.Delete(prefs);
			try
			{
				Player player = Returning(prefs: prefs);
				Enter(player, "Baby");
				player.Tap(Blocks().First(b => b.MineCount > 0 && b.MineCount < 9).name);
				Hold(player, Blocks().First(b => !b.IsOpened));
				// Quitting stores the board in progress; its string is kept to compare after the
				// restart.
				player.Quit();
				string board = PlayerPrefs.GetString("MineSweeperBoard");

				// A second Player on the same prefs file finds the saved board and offers to
				// continue.
				player = Returning(prefs: prefs);
				player.Tap("MineSweeper");
				Assert.Equal("Continue the saved game?", Player.Text("Message"));
				player.Tap("Yes");
				player.Wait(1);
				Assert.Equal(1, Blocks().Count(b => b.IsOpened));
				Assert.Equal(1, Blocks().Count(b => b.IsFlagged));
				player.Pause();
				// Saving the restored board again gives the same string, so restore and save
				// round-trip exactly.
				Assert.Equal(board, PlayerPrefs.GetString("MineSweeperBoard"));
				// Continuing took no coin: still the 9 left after the first entry.
				Assert.Equal(9, PlayerController.sInstance.GetCoin());

				player.Tap("Start");
				player.Tap("Yes");
				// Start with Yes charges a new coin and brings back the level list; the new board
				// then carries no flags.
				Assert.Equal(8, PlayerController.sInstance.GetCoin());
				Assert.Contains("[Baby]", player.Screen());
				player.Tap("Baby");
				Assert.DoesNotContain(Ms.Board.GetComponentsInChildren<Transform>(true), t => t.name.StartsWith("Flag"));

				player.Tap("Help");
				player.Wait(1);
				// From page 1, three Next taps reach the last page.
				for (int i = 0; i < 3; i++) player.Tap("Next");
				Assert.Equal("4/4", Player.Text("PageNumber"));
				player.Tap("Close");
				player.Wait(1.5f);
				Assert.Null(Player.Text("PageNumber"));
				Assert.False(Play.Errors());
			}
			finally
			{
				File.Delete(prefs);
			}
		}
	}
}
