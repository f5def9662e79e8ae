// Solitaire through the Player: entering and leaving (J16), the deal (J17), play (J18), the win (J19), giving up and
// the paid new game (J20), keeping a game (J21), the help pages (J22), then the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SolitaireTests
	{
		/// <summary>
		/// Re-read on each access so it follows the current test's scene.
		/// </summary>
		static CardGenerator Game { get { return CardGenerator.sInstance; } }

		/// <summary>The card of a short code: S, C, H or D and the number, e.g. "H12" is Card(HEART12).</summary>
		static string C(string code)
		{
			// Only S, C and H are checked; any other first letter becomes DIA. The rest is the
			// number as written, so "S1" gives "Card(SPADE1)".
			string suit = code[0] == 'S' ? "SPADE" : code[0] == 'C' ? "CLUB" : code[0] == 'H' ? "HEART" : "DIA";
			return "Card(" + suit + code.Substring(1) + ")";
		}

		static Card Card(string code) { return GameObject.Find(C(code)).GetComponent<Card>(); }
		static CardCollection Pile(string name) { return GameObject.Find(name).GetComponent<CardCollection>(); }
		/// <summary>
		/// Names from the bottom of the pile up, each face-down card marked with a trailing "-"; a
		/// face-down C9 under a face-up S5 reads "Card(CLUB9)-,Card(SPADE5)".
		/// </summary>
		static string Cards(string pile) { return string.Join(",", Pile(pile).Cards.Select(c => c.name + (c.IsFace ? "" : "-"))); }

		/// <summary>Saves a game in progress: columns bottom to top (a leading "-" for a face-down card), foundations,
		/// stock (bottom to top) and waste; every card not named lies face down at the bottom of column 7.</summary>
		static void Table(string[] fields, string[] stacks = null, string seed = "", string waste = "")
		{
			var named = new HashSet<string>();
			// Collects every card the caller placed, in columns, foundations, stock and waste,
			// ignoring the face-down marks.
			foreach (string part in fields.Concat(stacks ?? new string[0]).Concat(new[] { seed, waste }))
				foreach (string code in part.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
					named.Add(C(code.TrimStart('-')));
			var rest = new List<string>();
			foreach (string s in new[] { "S", "C", "H", "D" })
				for (int n = 1; n <= 13; n++)
					if (!named.Contains(C(s + n))) rest.Add("-" + s + n);
			for (int i = 0; i < 7; i++)
			{
				// Columns beyond the given fields are empty, and an empty string splits into no
				// cards.
				IEnumerable<string> codes = (i < fields.Length ? fields[i] : "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				// The unplaced cards go first, so they lie beneath whatever the caller put in
				// column 7.
				if (i == 6) codes = rest.Concat(codes);
				// Each card is saved as its name followed by its face-up flag as bool text, so
				// "-C9" becomes "Card(CLUB9)False".
				PlayerPrefs.SetString("Field" + (i + 1), string.Join(",", codes.Select(c => C(c.TrimStart('-')) + !c.StartsWith("-"))));
			}
			for (int i = 0; i < 4; i++)
				PlayerPrefs.SetString("Stack" + (i + 1), stacks != null && i < stacks.Length ? Names(stacks[i]) : "");
			PlayerPrefs.SetString("Seed", Names(seed));
			// Seed holds the stock and SeedFace the waste.
			PlayerPrefs.SetString("SeedFace", Names(waste));
			// The saved-game flag makes Solitaire offer to continue, and the tutorial flag skips
			// the tutorial.
			PlayerPrefs.SetInt("SolitaireSave", 1);
			PlayerPrefs.SetInt("SolitarieTutorial", 1);
		}

		static string Names(string codes)
		{
			// An empty string gives an empty list.
			return string.Join(",", codes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(C));
		}

		/// <summary>Taps Solitaire and continues the saved game.</summary>
		static void Continue(Player player)
		{
			player.Tap("Solitaire");
			Assert.Equal("Continue the saved game?", Player.Text("Message"));
			player.Tap("Yes");
			player.Wait(1);
		}

		/// <summary>Drags a card (held by its visible strip when cards lie on it) onto a card or a pile, then waits
		/// for it to land.</summary>
		static void Drag(Player player, string code, string to)
		{
			Card card = Card(code);
			// With a card lying on it, the press goes 27 px up, onto the strip of it that stays
			// visible.
			Vector3 a = Player.ScreenOf(card.gameObject) + (card.NextSibilng != null ? Vector3.up * 27 : Vector3.zero);
			// Names starting with Field or Stack are piles; anything else is a card code.
			Vector3 b = Player.ScreenOf(to.StartsWith("Field") || to.StartsWith("Stack") ? GameObject.Find(to) : Card(to).gameObject);
			player.Press(a.x, a.y);
			// Ten evenly spaced moves carry the finger from the card to the target.
			for (int i = 1; i <= 10; i++) player.Move(a.x + (b.x - a.x) * i / 10, a.y + (b.y - a.y) * i / 10);
			player.Release();
			player.Wait(0.5f);
		}

		static void DoubleTap(Player player, string code)
		{
			player.Tap(C(code));
			// Two taps on the same card send it to a foundation, as the D2 moves show.
			player.Tap(C(code));
			player.Wait(0.5f);
		}

		static void TapStock(Player player)
		{
			// Presses at the stock pile's screen position rather than tapping it by name.
			Vector3 p = Player.ScreenOf(GameObject.Find("Seed"));
			player.Press(p.x, p.y);
			player.Release();
			player.Wait(0.5f);
		}

		static int InStock() { return Pile("Seed").Cards.Count; }
		/// <summary>
		/// Cards in all seven columns together.
		/// </summary>
		static int InColumns() { return Game.Fields.Sum(f => f.Cards.Count); }

		[Fact]
		public void EnterForThreeCoinsRunsTheTutorialDealsAndRoomLeaves()
		{
			Player player = Play.Start();
			player.Tap("Solitaire");
			player.Tap("Yes");
			// The game costs 3 of the 10 starting coins.
			Assert.Equal("7", Player.Text("TextCoin"));
			// The table starts below the screen and has slid to 0 a second later.
			Assert.True(GameManager.sInstance.Solitaire.transform.position.y < -700);
			player.Wait(1);
			Assert.Equal(0f, GameManager.sInstance.Solitaire.transform.position.y);
			Assert.Equal("Move the cards onto the columns in alternate colours.", Player.Text("Message"));
			player.Tap("Next");
			Assert.Equal("Build each suit up from the ace.", Player.Text("Message"));
			player.Tap("Start");
			player.Wait(4);
			Assert.Equal(1, PlayerPrefs.GetInt("SolitarieTutorial"));
			// 1 + 2 + ... + 7 = 28 cards in the columns, and the other 24 in the stock.
			Assert.Equal(28, InColumns());
			Assert.Equal(24, InStock());
			player.Tap("Room");
			Assert.Equal("Quit this game?", Player.Text("Message"));
			player.Tap("Yes");
			// Quitting shows the loss result before going back to the room.
			Assert.True(Game.ResultL.gameObject.active);
			player.Wait(3);
			player.Tap("ResultRoom");
			player.Wait(1);
			Assert.Null(GameManager.sInstance.Solitaire);
			Assert.Equal(GameState.MAIN, GameManager.sInstance.State);
			Assert.Contains("[Solitaire]", player.Screen());
			Assert.False(Play.Errors());
		}

		[Fact]
		public void DealAsksForTheTicketThenFollowsTheRules()
		{
			Player player = Play.Start(prepare: () => { PlayerPrefs.SetInt("SolitarieTutorial", 1); PlayerPrefs.SetInt("DoublePoint", 1); });
			player.Tap("Solitaire");
			player.Tap("Yes");
			player.Wait(1);
			// One ticket is on offer.
			Assert.Equal("1", Player.Text("From"));
			player.Tap("Yes");
			player.Wait(4);
			Assert.True(Game.DoublePoint);
			// Accepting uses the player's only ticket.
			Assert.Equal(0, PlayerController.sInstance.DoublePoint);
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, Game.Fields.Select(f => f.Cards.Count));
			Assert.All(Game.Fields, f => Assert.True(f.Peek(0).IsFace));
			// The default deal is not random, and every card left in its stock has a number of 6
			// or more.
			Assert.All(Pile("Seed").Cards, c => Assert.True(c.Number >= 6));
			Assert.False(Game.IsRandom);
			Assert.Equal(3, Game.SplitCount);
			player.Tap("Rule");
			player.Wait(1);
			player.Tap("Random");
			player.Tap("One");
			player.Tap("Close");
			player.Wait(1.5f);
			// Changing the rules to random and single draws asks for a paid new game.
			Assert.Equal("Start a new game for 3 coin(s)?", Player.Text("Message"));
			player.Tap("Yes");
			player.Wait(3);
			player.Tap("ResultRoom");
			player.Wait(4);
			Assert.True(Game.IsRandom);
			Assert.Equal(24, InStock());
			TapStock(player);
			// With single draws one card goes to the waste per tap.
			Assert.Single(Pile("SeedFace").Cards);
			Assert.False(Play.Errors());
		}

		[Fact]
		public void PlayDrawsRecyclesMovesScoresUndoesAndHints()
		{
			// Columns S6, D1 and D2; stock C9, C10, C11 from the bottom; H5 in the waste; the rest
			// face down under column 7.
			Player player = Play.Start(prepare: () => Table(new[] { "S6", "D1", "D2" }, seed: "C9,C10,C11", waste: "H5"));
			Continue(player);
			Drag(player, "H5", "S6");
			Assert.Equal(C("S6") + "," + C("H5"), Cards("Field1"));
			// Waste to column scores 5.
			Assert.Equal("5", Player.Text("Score"));
			Drag(player, "D1", "Stack1");
			Assert.Equal(C("D1"), Cards("Stack1"));
			// Column to foundation adds 10.
			Assert.Equal("15", Player.Text("Score"));
			DoubleTap(player, "D2");
			Assert.Equal(C("D1") + "," + C("D2"), Cards("Stack1"));
			Assert.Equal("25", Player.Text("Score"));
			player.Tap("Undo");
			player.Wait(0.5f);
			Assert.Equal(C("D2"), Cards("Field3"));
			// Undo returns D2 to its column and takes back its 10.
			Assert.Equal("15", Player.Text("Score"));
			player.Tap("Hint");
			// A hint used takes the count from 3 to 2.
			Assert.Equal("2", Player.Text("HintCount"));
			TapStock(player);
			// Drawing three turns them over, so C11 is now at the bottom of the waste.
			Assert.Equal(C("C11") + "," + C("C10") + "," + C("C9"), Cards("SeedFace"));
			player.Tap("Seed");
			player.Wait(0.5f);
			// Tapping the empty stock turns the waste back over, face down, in its first order.
			Assert.Equal(C("C9") + "-," + C("C10") + "-," + C("C11") + "-", Cards("Seed"));
			player.Wait(2);
			Assert.Equal("4", Player.Text("MoveCount"));
			Assert.NotEqual("00:00:00", Player.Text("Clocking"));
			DoubleTap(player, "D2");
			player.Tap("Hint");
			// D2 goes home again, and with nothing left to move Hint says so.
			Assert.Equal("There is no move to hint.", Player.Text("Message"));
			player.Tap("Ok");
			player.Tap("Hint");
			player.Tap("Ok");
			Assert.Equal("0", Player.Text("HintCount"));
			// Each refused hint still uses one, and at 0 the button takes no taps.
			Assert.False(GameObject.Find("Hint").collider.enabled);
			Assert.False(Play.Errors());
		}

		/// <summary>Every foundation up to the queen, the kings in columns 1 to 4.</summary>
		static void KingsLeft()
		{
			// The four kings face up in columns 1 to 4 and ace to queen of each suit on the
			// foundations; all 52 cards are placed, so stock and waste are empty.
			Table(new[] { "S13", "C13", "H13", "D13" }, new[] { Run("S"), Run("C"), Run("H"), Run("D") });
		}

		/// <summary>
		/// For "S" this is "S1,S2,...,S12".
		/// </summary>
		static string Run(string suit) { return string.Join(",", Enumerable.Range(1, 12).Select(n => suit + n)); }

		[Fact]
		public void WinOffersTheAutoFinishAndTheStarCarriesThePoints()
		{
			Player player = Play.Start(prepare: KingsLeft);
			Continue(player);
			// Moving the spade king home leaves only the three other kings, and the finish is
			// offered.
			DoubleTap(player, "S13");
			Assert.Equal("Finish the game automatically?", Player.Text("Message"));
			player.Tap("Yes");
			player.Wait(8);
			Assert.True(Game.ResultW.gameObject.active);
			// Matches the first case of VictoryScoreWeighsTimeMovesHintsAndTheDeal, which stores
			// time 0, no moves and three hints.
			Assert.Equal("341", Player.Text("Point"));
			// bonus 249857 + drop 2800 + three hints 30000 + four moves home 40: the hints count once
			Assert.Equal("282697", Player.Text("Score"));
			// Winning clears the saved game.
			Assert.Equal(0, PlayerPrefs.GetInt("SolitaireSave"));
			player.Tap("ResultRoom");
			player.Wait(6);
			Assert.Equal(341, PlayerController.sInstance.Point);
			Assert.Equal("341", Player.Text("TextPoint"));
			Assert.Null(GameManager.sInstance.Solitaire);
			Assert.False(Play.Errors());
		}

		[Fact]
		public void NewGameForThreeCoinsCreditsTheRestAndBackGivesUp()
		{
			Player player = Play.Start(prepare: () =>
			{
				// Ten cards in the stock and four in the waste, with a double-point deal in
				// progress.
				Table(new[] { "S6" }, seed: "C2,C3,C4,C5,C6,C7,C8,C9,C10,C11", waste: "H2,H3,H4,H5");
				PlayerPrefs.SetInt("SolitaireDoublePoint", 1);
			});
			Continue(player);
			player.Tap("Start");
			Assert.Equal("Start a new game for 3 coin(s)?", Player.Text("Message"));
			player.Tap("Yes");
			Assert.Equal(7, PlayerController.sInstance.GetCoin());
			// The paid new game spends 3 coins and at once credits 82 points for the game given
			// up.
			Assert.Equal(82, PlayerController.sInstance.Point);
			player.Wait(3);
			// The double-point loss result shows those points.
			Assert.True(Game.ResultDL.gameObject.active);
			Assert.Equal("82", Player.Text("Point"));
			player.Tap("ResultRoom");
			player.Wait(4);
			Assert.Equal(24, InStock());
			Assert.False(Game.DoublePoint);   // no ticket left: this deal is not doubled
			Assert.Equal("0", Player.Text("Score"));
			// The back button asks to quit, like the Room button.
			player.Back();
			Assert.Equal("Quit this game?", Player.Text("Message"));
			player.Tap("Yes");
			player.Wait(3);
			// Giving up the new deal yields no points, and the 82 stay credited.
			Assert.Equal("0", Player.Text("Point"));
			player.Tap("ResultRoom");
			player.Wait(1);
			Assert.Null(GameManager.sInstance.Solitaire);
			Assert.Equal("82", Player.Text("TextPoint"));
			Assert.False(Play.Errors());
		}

		[Fact]
		public void PauseKeepsTheTableAndContinueRestoresItEqual()
		{
			string prefs = Path.GetTempFileName();
			File.Delete(prefs);
			try
			{
				// A fresh first deal; only the tutorial is skipped.
				Player player = Play.Start(prefs: prefs, prepare: () => PlayerPrefs.SetInt("SolitarieTutorial", 1));
				player.Tap("Solitaire");
				player.Tap("Yes");
				player.Wait(4.5f);
				TapStock(player);
				TapStock(player);
				player.Tap("Hint");
				player.Wait(2);
				// Pausing saves the table and the counters.
				player.Pause();
				Assert.Equal(1, PlayerPrefs.GetInt("SolitaireSave"));
				string[] piles = { "Seed", "SeedFace", "Field1", "Field2", "Field3", "Field4", "Field5", "Field6", "Field7", "Stack1", "Stack2", "Stack3", "Stack4" };
				// The text of every pile, with its face-down marks, and the counters are kept to
				// compare after the restart.
				List<string> table = piles.Select(Cards).ToList();
				string[] counters = { Player.Text("Score"), Player.Text("MoveCount"), Player.Text("HintCount") };
				player.Quit();

				player = Play.Start(prefs: prefs);
				Continue(player);
				Assert.Equal(table, piles.Select(Cards).ToList());
				Assert.Equal(counters, new[] { Player.Text("Score"), Player.Text("MoveCount"), Player.Text("HintCount") });
				// Continuing costs nothing: still 7.
				Assert.Equal(7, PlayerController.sInstance.GetCoin());
				Assert.False(Play.Errors());
			}
			finally
			{
				File.Delete(prefs);
			}
		}

		[Fact]
		public void HelpShowsFourPages()
		{
			Player player = Play.Start(prepare: () => Table(new[] { "S6" }));
			Continue(player);
			player.Tap("Help");
			player.Wait(1);
			Assert.Equal("1/4", Player.Text("PageNumber"));
			// There is no Back to tap on the first page and no Next on the last.
			Assert.Throws<ArgumentException>(() => player.Tap("Back"));
			for (int i = 0; i < 3; i++) player.Tap("Next");
			Assert.Equal("4/4", Player.Text("PageNumber"));
			Assert.Throws<ArgumentException>(() => player.Tap("Next"));
			player.Tap("Back");
			Assert.Equal("3/4", Player.Text("PageNumber"));
			player.Tap("Close");
			player.Wait(1.5f);
			Assert.Null(GameObject.Find("GUISolitarieHelpPanel(Clone)"));
			// With the help closed, the back button asks to quit.
			player.Back();
			Assert.Equal("Quit this game?", Player.Text("Message"));
			Assert.False(Play.Errors());
		}

		[Fact]
		public void ColumnsTakeAlternateDescendingRunsAndKingsFoundationsSameSuitAscendingSingles()
		{
			// H6, D5, S5 and C7 alone in columns 1 to 4, column 5 empty, C2 face down under S13,
			// H2 under C1 on top of column 7, and H1 on top of the waste over D2.
			Player player = Play.Start(prepare: () => Table(new[] { "H6", "D5", "S5", "C7", "", "-C2,S13", "H2,C1" }, waste: "D2,H1"));
			Continue(player);
			// D5 on H6 is refused: both are red.
			Drag(player, "D5", "H6");
			Assert.Equal(C("D5"), Cards("Field2"));
			Drag(player, "S5", "H6");
			// C7 on the empty column is refused: only a king goes there.
			Drag(player, "C7", "Field5");
			Assert.Empty(Pile("Field5").Cards);
			// H6 moves with the S5 on it as one run.
			Drag(player, "H6", "C7");
			Assert.Equal(C("C7") + "," + C("H6") + "," + C("S5"), Cards("Field4"));
			Drag(player, "S13", "Field5");
			Assert.Equal(C("S13"), Cards("Field5"));
			// C2 shows no "-" mark, so moving S13 off it turned it face up.
			Assert.Equal(C("C2"), Cards("Field6"));
			// The empty foundation refuses D5 and takes H1; then D2, of another suit, is refused.
			Drag(player, "D5", "Stack1");
			Drag(player, "H1", "Stack1");
			Drag(player, "D2", "Stack1");
			Assert.Equal(C("H1"), Cards("Stack1"));
			// H2 has C1 on it, so the drag would take two cards, and a foundation takes single
			// cards only.
			Drag(player, "H2", "Stack1");
			Assert.Equal(C("H1"), Cards("Stack1"));
			Drag(player, "C1", "Stack2");
			// With C1 on its own foundation, H2 alone goes onto H1.
			Drag(player, "H2", "Stack1");
			Assert.Equal(C("H1") + "," + C("H2"), Cards("Stack1"));
			Assert.Equal(C("C1"), Cards("Stack2"));
			Assert.Equal(C("D5"), Cards("Field2"));
			Assert.Equal(C("D2"), Cards("SeedFace"));
		}

		[Fact]
		public void EachKindOfMoveScores()
		{
			// Stack1 empty, Stack2 the spades ace to 4, D1 in the waste.
			Player player = Play.Start(prepare: () => Table(new[] { "H6", "C5", "D5" }, new[] { "", "S1,S2,S3,S4" }, waste: "D1"));
			Continue(player);
			// Waste to foundation scores 15.
			Drag(player, "D1", "Stack1");
			Assert.Equal("15", Player.Text("Score"));
			// Column to column scores nothing.
			Drag(player, "C5", "H6");
			Assert.Equal("15", Player.Text("Score"));
			Drag(player, "S4", "D5");
			// Taking S4 back from a foundation to a column costs 10.
			Assert.Equal("5", Player.Text("Score"));
			Assert.Equal(C("D5") + "," + C("S4"), Cards("Field3"));
		}

		[Fact]
		public void UndoTakesBackOneMoveAndItsTurnedCard()
		{
			// C9 face down under S5 in column 1, H6 in column 2, D8 and D9 in the stock.
			Player player = Play.Start(prepare: () => Table(new[] { "-C9,S5", "H6" }, seed: "D8,D9"));
			Continue(player);
			// Nothing to undo yet.
			Assert.False(GameObject.Find("Undo").collider.enabled);
			Drag(player, "S5", "H6");
			// Moving S5 away turns C9 up.
			Assert.True(Card("C9").IsFace);
			player.Tap("Undo");
			player.Wait(0.5f);
			Assert.Equal(C("C9") + "-," + C("S5"), Cards("Field1"));
			Assert.Equal(C("H6"), Cards("Field2"));
			// One undo takes back the move, the turned card and the move count.
			Assert.Equal("0", Player.Text("MoveCount"));
			Assert.False(GameObject.Find("Undo").collider.enabled);
			TapStock(player);
			player.Tap("Undo");
			player.Wait(0.5f);
			Assert.Equal(C("D8") + "-," + C("D9") + "-", Cards("Seed"));
			// Undoing a draw puts the drawn cards back face down in their order and empties the
			// waste.
			Assert.Empty(Pile("SeedFace").Cards);
		}

		[Fact]
		public void VictoryScoreWeighsTimeMovesHintsAndTheDeal()
		{
			// time, moves before, hints, random, draw, double: bonus (or its range), card drop, hint points, points.
			var cases = new[]
			{
				new { Time = 0f, Moves = 0, Hints = 3, Random = 0, Draw = 3, Double = 0, Bonus = 249857, Drop = 2800, HintPoint = 30000, Point = 341 },
				new { Time = 1000f, Moves = 100, Hints = 0, Random = 0, Draw = 1, Double = 0, Bonus = 79800, Drop = 1400, HintPoint = 0, Point = 240 },
				new { Time = 0f, Moves = 150, Hints = 1, Random = 1, Draw = 1, Double = 0, Bonus = 342300, Drop = 700, HintPoint = 10000, Point = 376 },
				new { Time = 0f, Moves = 200, Hints = 3, Random = 1, Draw = 3, Double = 1, Bonus = 679600, Drop = 0, HintPoint = 30000, Point = 908 },
			};
			// Each case restarts the Player with the four kings left and its counters stored in
			// the save.
			foreach (var c in cases)
			{
				Player player = Play.Start(prepare: () =>
				{
					KingsLeft();
					PlayerPrefs.SetFloat("SolitaireTime", c.Time);
					PlayerPrefs.SetInt("MoveCount", c.Moves);
					PlayerPrefs.SetInt("HintCount", c.Hints);
					PlayerPrefs.SetInt("IsRandom", c.Random);
					PlayerPrefs.SetInt("TourOf", c.Draw);
					PlayerPrefs.SetInt("SolitaireDoublePoint", c.Double);
				});
				Continue(player);
				DoubleTap(player, "S13");
				player.Tap("Yes");
				player.Wait(9);
				Assert.True((c.Double == 1 ? Game.ResultDW : Game.ResultW).gameObject.active);
				// From a stored time of 0 the bonus is exact; from 1000 s it may differ by up to
				// 30.
				if (c.Time == 0) Assert.Equal(c.Bonus.ToString(), Player.Text("Bonus"));
				else Assert.InRange(int.Parse(Player.Text("Bonus")), c.Bonus - 30, c.Bonus + 30);
				// The expected drop falls by 700 for every 50 moves (2800, 1400, 700, 0), and the
				// hint points are 10000 per hint.
				Assert.Equal(c.Drop.ToString(), Player.Text("CardDrop"));
				Assert.Equal(c.HintPoint.ToString(), Player.Text("Hint"));
				Assert.Equal(c.Point.ToString(), Player.Text("Point"));
			}
		}
	}
}
