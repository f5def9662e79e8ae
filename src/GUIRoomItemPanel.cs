/*
 * Item selection panel. It lists the player's items as ItemInfoButton rows and lets the player
 * equip one, buy more with points, or open the shop. The chosen row is held in Selected while the
 * panel is open and is written to PlayerController.sInstance.SelectedItemIndex and saved on close,
 * after a Use press, or in tutorial mode. OnPreShow hides ItemController's object and OnPreHide
 * restores it with its speech bubble bouncing. Item 0 needs no stock and is never disabled.
 */
using UnityEngine;

public class GUIRoomItemPanel : GUIPanel
{
    public ItemInfoButton[] Items;
    public Transform Fukidashi;
    public exSpriteFont TextPoint;
    /// <summary>
    /// -1 means no item is chosen. NonSerialized, so each new instance starts at -1 rather than at
    /// a value stored in the prefab.
    /// </summary>
    [System.NonSerialized]
    public int Selected=-1;

    public override void OnPreShow()
    {
        base.OnPreShow();
        ItemController.sInstance.gameObject.active = false;
        Fukidashi.gameObject.active = false;
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i].Init();
            // Items with zero stock are disabled, except index 0, which is usable without stock.
            if (PlayerController.sInstance.ItemCount[i] == 0&&i!=0)
            {
                Items[i].DisableUse();
            }
            // The equipped item shows its Unuse state, and the bubble is placed 45 units above its
            // row.
            if (i == PlayerController.sInstance.SelectedItemIndex)
            {
                Fukidashi.gameObject.active = true;
                Items[i].ShowUnuse();
                Fukidashi.position = new Vector3(Fukidashi.position.x, Items[i].transform.position.y + 45, Fukidashi.position.z);
                Selected = i;
            }
        }
        UpdateCount();
    }

    private void UpdateCount()
    {
        // Starts at 1 because index 0 has no stock count to show. The loop is bounded by
        // ItemCount, so Items needs at least that many entries. It also refreshes the face panel's
        // point and coin labels.
        for (int i = 1; i < PlayerController.sInstance.ItemCount.Length; i++)
        {
            Items[i].Count = PlayerController.sInstance.ItemCount[i];
            Items[i].UpdateContents();
        }
        TextPoint.text = PlayerController.sInstance.Point.ToString()+"pt";
        GUIRoomFacePanel.sInstance.Refresh();
    }

    public override void OnPreHide()
    {
        base.OnPreHide();
        ItemController.sInstance.gameObject.active = true;
        // The room item's bubble is shown only if an item is equipped and is reset to full scale.
        // It then gets an endless ping-pong tween to local y 50 every 0.2 s.
        if (PlayerController.sInstance.SelectedItemIndex > -1)
        {
            ItemController.sInstance.Fukidashi.gameObject.active = true;
            ItemController.sInstance.Fukidashi.transform.localScale = Vector3.one;
        }
        else
        {
            ItemController.sInstance.Fukidashi.gameObject.active = false;
        }
        iTween.MoveTo(ItemController.sInstance.Fukidashi.gameObject, iTween.Hash("y", 50, "time", 0.2, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "islocal", true));
    
       
    }

    public override void OnPostHide()
    {
        base.OnPostHide();
        // Every open instantiates a new panel, so the object is destroyed once hidden.
        Destroy(gameObject);
    }

    private void OnColorUpdate(Color color)
    {
        ItemController.sInstance.Fukidashi.color = color;
    }

    void AddColorChange()
    {
        // Shrinks the room bubble to zero over 0.5 s; iTween then calls ScaleOut on this object,
        // which deactivates the bubble.
        iTween.ScaleTo(ItemController.sInstance.Fukidashi.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easetype", iTween.EaseType.linear, "oncomplete","ScaleOut","oncompletetarget",gameObject));
    }
    void ScaleOut()
    {
        ItemController.sInstance.Fukidashi.gameObject.active = false;
    }
    /// <summary>
    /// Called through Invoke half a second after a Use press. It hides the panel, commits Selected
    /// as the equipped item, saves, and updates the room item.
    /// </summary>
    public void ChangeItem()
    {
        Hide();
        PlayerController.sInstance.SelectedItemIndex = Selected;
        PlayerController.SaveGame();
        ItemController.sInstance.ChangeItemForShow();
    }
   
    public override void OnButtonPressed(Transform iTransform)
    {
        // During the tutorial only step 3 accepts presses, and only Use buttons. The choice is
        // committed at once and the tutorial advances to step 4.
        if (GUIMainTutoPanel.sInstance != null)
        {
            if (GUIMainTutoPanel.sInstance.StateIndex != 3)
            {
                return;
            }
            if (iTransform.name.StartsWith("Use"))
            {
                // Button names carry a 1-based number, so "Use_3" becomes 3 - 1 = 2.
                UpdateFukidashi(System.Convert.ToInt32(iTransform.name.Replace("Use_", string.Empty))-1);
                PlayerController.sInstance.SelectedItemIndex = Selected;
                PlayerController.SaveGame();
                ItemController.sInstance.ChangeItemForShow();
                GUIMainTutoPanel.sInstance.StateIndex++;
                GUIMainTutoPanel.sInstance.ShowDialog();
                Hide();
            }
        }
        else
        {
            // Close commits whatever is in Selected, including -1 after a deselect.
            if (iTransform.name == "Close")
            {
                Hide();
                PlayerController.sInstance.SelectedItemIndex = Selected;
                PlayerController.SaveGame();
                ItemController.sInstance.ChangeItemForShow();
            }
            else if (iTransform.name.StartsWith("Use"))
            {
                UpdateFukidashi(System.Convert.ToInt32(iTransform.name.Replace("Use_", string.Empty)) - 1);
                Invoke("ChangeItem", 0.5f);
            }
            else if (iTransform.name.StartsWith("Buy"))
            {
                // Buy builds a menu panel only to reach its Shop child. The menu object is
                // deactivated, the shop is placed at the origin and shown by itself, and
                // IsShowByCoinPanel is set on it.
                GUIRoomMenuPanel menu = ((GameObject)GameObject.Instantiate(Resources.Load("GUI/GUIRoomMenuPanel"))).GetComponent<GUIRoomMenuPanel>();
                menu.transform.parent = GUIPanelManager.sInstance.transform;
                menu.gameObject.SetActiveRecursively(false);
                GUIRoomSubMenuShopPanel shop = menu.Shop.GetComponent<GUIRoomSubMenuShopPanel>();
                shop.transform.localPosition = new Vector3(0, 0, 0);
                shop.Foreground.transform.localPosition = new Vector3(0, 0, 0);
                shop.Show();
                shop.IsShowByCoinPanel = true;
                Hide();
            }
            else if (iTransform.name.StartsWith("Get"))
            {
                ItemInfoButton infoButton = iTransform.parent.GetComponent<ItemInfoButton>();
                ItemInfo info = ItemController.sInstance.Items[infoButton.Index];
                // Buying needs Point to be at least the price. On Yes the price is deducted, one
                // unit is added to ItemCount at the item's Index, the labels refresh and the game
                // is saved. Example: 300 points and a price of 200 leave 100.
                if (info.Price <= PlayerController.sInstance.Point)
                {
                    GUIDialog panel = GUIDialog.Show(transform, string.Format(GameString.GetString("ITEM_GET"), info.Price, infoButton.NameShow.text), GUIDialog.GUIDialogButton.YesNo, true);

                    panel.Callback = delegate(GUIDialog d, GUIDialog.GUIDialogButton button)
                    {
                        if (button == GUIDialog.GUIDialogButton.Yes)
                        {
                            PlayerController.sInstance.Point -= info.Price;
                            PlayerController.sInstance.ItemCount[info.Index]++;
                            UpdateCount();
                            infoButton.Init();
                            PlayerController.SaveGame();
                        }
                    };
                }
                else
                {
                    GUIDialog panel = GUIDialog.Show(transform, string.Format(GameString.GetString("NOT_POINT"), info.Price, infoButton.NameShow.text), GUIDialog.GUIDialogButton.Ok, true);
                }
            }

        }
    }
    /// <summary>
    /// Pressing Use on the item that is already set toggles it off and clears both the stored and
    /// the panel selection. Otherwise every row is reset and zero-stock rows are disabled again
    /// before the new row is marked. An item with no stock, other than index 0, gets the please-buy
    /// dialog instead.
    /// </summary>
    public void UpdateFukidashi(int index)
    {
        if (Items[index].Setting)
        {
            PlayerController.sInstance.SelectedItemIndex = -1;
            Items[index].ShowUse();
            Selected = -1;
            Fukidashi.gameObject.SetActiveRecursively(false);
        }
        else
        {
            for (int i = 0; i < Items.Length; i++)
            {
                Items[i].ShowUse();
                if (PlayerController.sInstance.ItemCount[i] == 0 && i != 0)
                {
                    Items[i].DisableUse();
                }
            }
            PlayerController.sInstance.SelectedItemIndex = index;
            if (Items[index].Count > 0||index==0)
            {
                Items[index].ShowUnuse();
                Fukidashi.gameObject.SetActiveRecursively(true);
                Fukidashi.position = new Vector3(Fukidashi.position.x, Items[index].transform.position.y + 50, Fukidashi.position.z);
                Selected = index;
            }
            else
            {
                GUIDialog panel = GUIDialog.Show(transform, GameString.GetString("PLEASE_BUY_ITEM"), GUIDialog.GUIDialogButton.Ok, true);
            }
        }
    }
    /// <summary>
    /// Escape does nothing until PlayedOnce is set.
    /// </summary>
    public override void OnEscape()
    {
        if (!PlayerController.sInstance.PlayedOnce)
        {
            return;
        }
        base.OnEscape();
    }
}
