// The room's panels through the Player: playing with a cat (J4), the item panel (J5), the room panel (J6),
// the collection and a cat's detail (J7), and the rules they rest on.
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class PanelTests
	{
		/// <summary>
		/// The actions in which PlayWithACat tries to play with the first cat; in any other action
		/// it just waits.
		/// </summary>
		static readonly string[] Ready = { "Walk", "LieSideFace", "LieFrontFace", "SitSideFace" };

		/// <summary>Waits for a cat that would play, presses on the room to place the item and drags it onto the cat.</summary>
		static CatController PlayWithACat(Player player)
		{
			// Up to 300 rounds of 0.5 s, 150 s of game time, before giving up with an exception.
			for (int i = 0; i < 300; i++)
			{
				player.Wait(0.5f);
				if (CatGenerator.sInstance.CatList.Count == 0) continue;
				CatController cat = CatGenerator.sInstance.CatList[0];
				// A cat that is jumping or has negative Alertness is skipped as well.
				if (Array.IndexOf(Ready, cat.SM_ActionName) < 0 || cat.IsJumping || cat.Alertness < 0) continue;
				// The press on the room at (240, 600) places the selected item under the finger.
				player.Press(240, 600);
				for (int f = 0; f < 10 && !cat.IsPlaying; f++)
				{
					Vector3 at = Player.ScreenOf(cat.gameObject);
					// The target is re-read on every move because the cat may walk; subtracting
					// ItemDeltaY puts the finger that far below the cat, so the item, offset by
					// ItemDeltaY from the finger, is over it. The moves stop as soon as the cat
					// plays.
					player.Move(at.x, at.y - ItemController.sInstance.ItemDeltaY);
				}
				player.Release();
				// A release that did not start play loops back for another try.
				if (cat.IsPlaying) return cat;
			}
			throw new InvalidOperationException("no cat played");
		}

		/// <summary>
		/// Read anew on each access, so it follows the PlayerController of the current test's
		/// scene.
		/// </summary>
		static PlayerController Save { get { return PlayerController.sInstance; } }

		[Fact]
		public void PlayingWithACatRaisesFriendshipAndEngagesIt()
		{
			// silvervine (+10, one use) fills each living-room cat: Tama 0/10, Mike 2/12, Kuro 5/15
			Player player = Play.Start(prepare: () =>
			{
				// ItemCount holds one comma-separated count per item index; index 4 has one, and
				// SelectedItemIndex 4 chooses it.
				PlayerPrefs.SetString("ItemCount", "0,0,0,0,1");
				PlayerPrefs.SetInt("SelectedItemIndex", 4);
				PlayerPrefs.SetString("FirendShipList", "0,2,5");
			});
			CatController cat = PlayWithACat(player);
			// With +10 each cat reaches its MaxFriendship exactly, and that engages it.
			Assert.Equal(cat.MaxFriendship, Save.FirendShipList[cat.SerialID]);
			Assert.True(Save.EngagedList[cat.SerialID] && cat.IsEngaged);
			// The use is counted at once; the item's loss is reported only after the 3 s wait.
			Assert.Equal(1, Save.ItemUsage[4]);
			player.Wait(3);
			Assert.Equal("Silvervine is all gone.", Player.Text("Message"));
			// Both the count and the usage of the spent item are 0, and -1 means no item is
			// chosen.
			Assert.Equal(new[] { 0, 0 }, new[] { Save.ItemCount[4], Save.ItemUsage[4] });
			Assert.Equal(-1, Save.SelectedItemIndex);
			player.Tap("Ok");
			player.Wait(2);
			Assert.NotNull(GameObject.Find("FriendMax(Clone)"));
			player.Wait(8);
			// The coin text shows 13, up from the starting 10.
			Assert.Equal("13", Player.Text("TextCoin"));
			Assert.Equal(1f / 15, GUIRoomFacePanel.sInstance.CollectionGauge.transform.localScale.x, 4);
			// A newly engaged cat marks the collection as new on the face panel.
			Assert.True(GUIRoomFacePanel.sInstance.CollectionNew.active);
			Assert.False(Play.Errors());
		}

		[Fact]
		public void FriendshipIsClampedAtTheMaximum()
		{
			// the ball (+2) on cats one short of their maximum; its first use of five keeps it
			Player player = Play.Start(prepare: () =>
			{
				PlayerPrefs.SetString("ItemCount", "0,1,0,0,0");
				PlayerPrefs.SetInt("SelectedItemIndex", 1);
				// Each is one below its maximum (10, 12, 15), so +2 would overshoot by one.
				PlayerPrefs.SetString("FirendShipList", "9,11,14");
			});
			CatController cat = PlayWithACat(player);
			// The friendship stops at MaxFriendship rather than MaxFriendship + 1.
			Assert.Equal(cat.MaxFriendship, Save.FirendShipList[cat.SerialID]);
			Assert.True(Save.EngagedList[cat.SerialID]);
			player.Wait(3);
			// One use of five: the ball is kept and still chosen, and no message is shown.
			Assert.Equal(new[] { 1, 1, 1 }, new[] { Save.ItemCount[1], Save.ItemUsage[1], Save.SelectedItemIndex });
			Assert.Null(Player.Text("Message"));
		}

		[Fact]
		public void AnEngagedCatUsesNoUses()
		{
			Player player = Play.Start(prepare: () =>
			{
				PlayerPrefs.SetString("ItemCount", "0,1,0,0,0");
				PlayerPrefs.SetInt("SelectedItemIndex", 1);
				PlayerPrefs.SetString("EngagedList", "1,1,1");
				PlayerPrefs.SetString("NewCatList", "1,1,1");
				// All three engaged, seen and already at their maxima.
				PlayerPrefs.SetString("FirendShipList", "10,12,15");
			});
			CatController cat = PlayWithACat(player);
			// Playing with an engaged cat leaves the usage at 0.
			Assert.Equal(0, Save.ItemUsage[1]);
			Assert.Equal(cat.MaxFriendship, Save.FirendShipList[cat.SerialID]);
			// No icon is put above an engaged cat.
			Assert.Equal(0, cat.IconLocator.transform.childCount);
		}

		[Fact]
		public void AnItemIsLostAtItsUsage()
		{
			// the ball's fifth use of five
			Player player = Play.Start(prepare: () =>
			{
				// Two balls, the one in use with 4 uses already.
				PlayerPrefs.SetString("ItemCount", "0,2,0,0,0");
				PlayerPrefs.SetString("ItemUsage", "0,4,0,0,0");
				PlayerPrefs.SetInt("SelectedItemIndex", 1);
			});
			PlayWithACat(player);
			ItemBase ball = ItemController.sInstance.CurrentItem;
			player.Wait(3);
			Assert.Equal("Ball is worn out.", Player.Text("Message"));
			// The fifth use removes one ball and resets the usage for the other, and the selection
			// goes back to -1 with one ball still held.
			Assert.Equal(new[] { 1, 0, -1 }, new[] { Save.ItemCount[1], Save.ItemUsage[1], Save.SelectedItemIndex });
			// Compared with == because Unity reports a destroyed object as equal to null, while
			// Assert.Null checks only the reference.
			Assert.True(ball == null);
			Assert.False(ItemController.sInstance.ItemIcon.gameObject.active);
		}

		[Fact]
		public void ItemPanelBuysAndChoosesItems()
		{
			Player player = Play.Start(prepare: () => PlayerPrefs.SetInt("Point", 250));
			// a press that leaves Item, then a release on Item of a press begun elsewhere, open nothing
			Vector3 item = Player.ScreenOf(GameObject.Find("Item"));
			player.Press(item.x, item.y);
			player.Move(240, 400);
			player.Release();
			player.Press(240, 400);
			player.Move(item.x, item.y);
			player.Release();
			player.Wait(1);
			// Neither half-tap opened the item panel.
			Assert.Null(GameObject.Find("GUIRoomItemPanel(Clone)"));
			player.Tap("Item");
			player.Wait(1);
			Assert.Equal("250pt", Player.Text("HavePoint"));
			// Get_3 is the buy button of the third item, whose count is ItemCount[2].
			player.Tap("Get_3");
			Assert.Equal("Buy it for 200pt? (Bird toy)", Player.Text("Message"));
			player.Tap("Yes");
			Assert.Equal(1, Save.ItemCount[2]);
			// 250 - 200 = 50, shown both on the panel and on the face.
			Assert.Equal("50pt", Player.Text("HavePoint"));
			Assert.Equal("50", Player.Text("TextPoint"));
			// Tap throws ArgumentException for an object it cannot tap, which these tests use to
			// show a button is unavailable.
			Assert.Throws<ArgumentException>(() => player.Tap("Get_2"));   // 100pt: greyed while short, no dialog to reach
			// chosen, then unchosen mid-pulse: the icon is back at its own scale
			player.Tap("Use_3");
			player.Wait(0.2f);
			player.Tap("Use_3");
			// Unchosen 0.2 s into the pulse, the icon's scale is back to exactly one.
			Assert.Equal(Vector3.one, GameObject.Find("Use_3").transform.parent.Find("Icon").localScale);
			player.Wait(2);
			player.Tap("Item");
			player.Wait(1);
			player.Tap("Use_3");
			player.Wait(2);
			// A single Use_3 that stays chosen selects index 2, closes the panel and shows the
			// item icon in the room.
			Assert.Equal(2, Save.SelectedItemIndex);
			Assert.True(ItemController.sInstance.ItemIcon.gameObject.active);
			Assert.Null(GameObject.Find("GUIRoomItemPanel(Clone)"));
			player.Tap("Item");
			player.Wait(1);
			player.Tap("Buy");
			player.Wait(1);
			// Buy hands over to the shop panel on its coin page and closes the item panel.
			Assert.True(GUIRoomSubMenuShopPanel.sInstance.gameObject.active && GUIRoomSubMenuShopPanel.sInstance.IsShowByCoinPanel);
			Assert.Null(GameObject.Find("GUIRoomItemPanel(Clone)"));
			Assert.False(Play.Errors());
		}

		[Fact]
		public void RoomPanelBuysAndSwitchesRooms()
		{
			Player player = Play.Start(prepare: () => PlayerPrefs.SetInt("Point", 5000));
			player.Tap("Room");
			player.Wait(1);
			Assert.Equal("Living room", Player.Text("RoomName"));
			player.Tap("Room02");
			// The second room costs 3000pt.
			Assert.Equal("3000pt", Player.Text("Pt"));
			player.Tap("ButtonRoomUse");
			Assert.Equal("Buy it for 3000pt? (Kitchen)", Player.Text("Message"));
			player.Tap("Yes");
			// Buying takes 3000 of the 5000 points and marks Rooms[1] owned; it does not switch
			// rooms.
			Assert.Equal(new[] { 2000, 1 }, new[] { Save.Point, Save.Rooms[1] });
			player.Tap("ButtonRoomUse");
			// The second ButtonRoomUse switches to the bought room; the 12 s wait covers the
			// change.
			player.Wait(12);
			Assert.Equal("Room02(Clone)", RoomController.sInstance.name);
			// RoomUse marks the room in use with a 1 at its index.
			Assert.Equal(new[] { 0, 1, 0, 0, 0 }, Save.RoomUse);
			Assert.StartsWith("Cat_02_", CatGenerator.sInstance.CatList[0].name);
			Assert.Null(GameObject.Find("GUIRoomRoomPanel(Clone)"));
		}

		[Fact]
		public void ARoomIsBoughtOnlyWithEnoughPoints()
		{
			Player player = Play.Start(prepare: () => PlayerPrefs.SetInt("Point", 2999));
			player.Tap("Room");
			player.Wait(1);
			player.Tap("Room02");
			// At 2999 points, one short, the button cannot be tapped, and neither points nor
			// ownership change.
			Assert.Throws<ArgumentException>(() => player.Tap("ButtonRoomUse"));
			Assert.Equal(new[] { 2999, 0 }, new[] { Save.Point, Save.Rooms[1] });
		}

		[Fact]
		public void CollectionShowsTheCatsAndCallsOne()
		{
			// Tama engaged, Mike seen, Kuro unknown; four engaged cats of the kitchen and the study
			Player player = Play.Start(prepare: () =>
			{
				// Seven entries, the living room's three first; NewCatList marks which cats have
				// been seen.
				PlayerPrefs.SetString("EngagedList", "1,0,0,1,1,1,1");
				PlayerPrefs.SetString("NewCatList", "1,1,0,1,1,1,1");
			});
			player.Wait(1);
			// One cat is in the room at the start.
			Assert.Single(CatGenerator.sInstance.CatList);
			player.Tap("Collection");
			player.Wait(1);
			Assert.Equal("33.33%", Player.Text("CollectionRate"));
			Assert.Equal("1 . Living room cats", Player.Text("Title"));
			Assert.Contains("Title: ? ? ?", player.Screen());
			Transform group = ((GUIRoomCollectionPanel)GUIPanelManager.GetPanel("GUIRoomCollectionPanel")).CatGroupList[0].transform;
			Assert.True(group.Find("Cat_01_1").collider.enabled);
			CatIcon seen = group.Find("Cat_01_2").GetComponent<CatIcon>();
			// A seen but not engaged cat's icon is dimmed to alpha 0.3 and takes no taps.
			Assert.False(seen.collider.enabled);
			Assert.Equal(0.3f, seen.Image.color.a, 3);
			Assert.False(group.Find("Cat_01_3").GetComponent<CatIcon>().Star.gameObject.active);
			player.Tap("Cat_02_3");
			player.Wait(1);
			Assert.Equal("Chibi", Player.Text("TextCatName"));
			// The detail panel lights Stars[3] but not Stars[4].
			Assert.True(GUIRoomDetailPanel.sInstance.Stars[3].active && !GUIRoomDetailPanel.sInstance.Stars[4].active);
			player.Tap("Call");
			// A called cat is added after the one already in the room.
			Assert.Equal("Cat_02_3", CatGenerator.sInstance.CatList[1].name);
			foreach (string cat in new[] { "Cat_02_1", "Cat_02_2", "Cat_03_1" })
			{
				player.Wait(1);
				player.Tap(cat);
				player.Wait(1);
				player.Tap("Call");
			}
			// The last of the three calls is refused, leaving four cats, and the message says why.
			Assert.Equal(4, CatGenerator.sInstance.CatList.Count);
			Assert.Equal("There are already too many cats in the room.", Player.Text("Message"));
			Assert.False(Play.Errors());
		}

		[Fact]
		public void CollectionScrollsWithTheDragAndFlingsFromTheLastMoves()
		{
			Player player = Play.Start();
			player.Tap("Collection");
			player.Wait(1);
			Transform content = ((GUIRoomCollectionPanel)GUIPanelManager.GetPanel("GUIRoomCollectionPanel")).ScrollViewContent.transform;
			// held still before the release: no fling
			player.Press(240, 300);
			// Five 40 px moves drag the content 200 up.
			for (int i = 1; i <= 5; i++) player.Move(240, 300 + 40 * i);
			// Thirty moves in place before the release leave no speed to fling with.
			for (int i = 0; i < 30; i++) player.Move(240, 500);
			player.Release();
			player.Wait(0.5f);
			// Precision 0 rounds both values to whole numbers before comparing.
			Assert.Equal(200f, content.localPosition.y, 0);
			// released while moving: the content goes on the same way, never back
			player.Press(240, 300);
			// Ten 20 px moves add 200 more, so the content is near 400 at the release.
			for (int i = 1; i <= 10; i++) player.Move(240, 300 + 20 * i);
			player.Release();
			for (int i = 0; i < 5; i++)
			{
				player.Wait(Player.Frame);
				// For each of five frames after the release the content stays above 400.
				Assert.True(content.localPosition.y > 400);
			}
		}
	}
}
