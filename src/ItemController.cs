/*
 * Handles item placement. Update turns touch or mouse input into world positions, spawns the
 * prefab for PlayerController's selected item index under the pointer, drags it while it isn't
 * playing, and removes idle items once nothing is pressed. PlayStart applies a placed item to a
 * cat: it raises and clamps friendship, counts a use, turns the item toward the cat and starts it.
 * PlayFinished later resets playing items and calls LostItem once the use count reaches the item's
 * Usage. A SelectedItemIndex of -1 means no item, and Items, ItemIcons frames and ItemPrefabs are
 * all indexed by it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-item tuning indexed by the selected item index: Friendship is added to a cat per use, Usage
/// is the use count at which the item is lost, and IconOffset places the HUD icon.
/// </summary>
[System.Serializable]
public class ItemInfo {
    public int Index;
    public int Price;
    public int Usage;
    public int Friendship;
    public bool IsBuyable;
    public Vector3 IconOffset;
}

public class ItemController : MonoBehaviour {
    /// <summary>
    /// Set in Awake; this class's own methods also reach the single controller through it.
    /// </summary>
    public static ItemController sInstance;
    
    public bool IsMoving;
    /// <summary>
    /// Added to the centred pointer y before scaling, so the item is held that far above the touch
    /// point.
    /// </summary>
    public float ItemDeltaY = 50;

    /// <summary>
    /// Indexed by SelectedItemIndex; Update instantiates the matching prefab on touch-down.
    /// </summary>
    public ItemBase[] ItemPrefabs;
    public ItemBase SelectedItem;

    /// <summary>
    /// The item being dragged or used; Update creates a new one only while this is null.
    /// </summary>
    public ItemBase CurrentItem;

    /// <summary>
    /// Every placed item not yet removed; Update stops and drops the ones not playing once input is
    /// released.
    /// </summary>
    public List<ItemBase> CurrentItems;

    // アイテムアイコン用
    public exSprite ItemIconBack;
    public Transform ItemIcon;
    public exSpriteAnimClip ItemUse;
    public exSpriteAnimClip ItemIcons;
    public exSprite Fukidashi;
    public ItemInfo[] Items;

    void Awake() {
        sInstance = this;
        CurrentItem = null;
        CurrentItems = new List<ItemBase>();
    }

	void Start () {
        ChangeItemForShow();
	}

    /// <summary>
    /// Requires a selected item, because an index of -1 would be out of range for Items.
    /// </summary>
    public int GetCurrentFriendship() {
        return Items[PlayerController.sInstance.SelectedItemIndex].Friendship;
    }

    /// <summary>
    /// Deselects first so ChangeItemForShow takes its empty branch and destroys the current item,
    /// then forgets the other tracked items without destroying them.
    /// </summary>
    public void UnEqipItem() {
        PlayerController.sInstance.SelectedItemIndex = -1;
        ChangeItemForShow();
        CurrentItems.Clear();
    }

    /// <summary>
    /// With no selection the icon is hidden and the back sprite shows ItemUse frame 1 at y 10; with
    /// a selection it shows frame 0 at y 16 plus that item's ItemIcons frame, placed at its
    /// IconOffset.
    /// </summary>
    public void ChangeItemForShow() {
        if (PlayerController.sInstance.SelectedItemIndex == -1) {
            if (CurrentItem != null) {
                Destroy(CurrentItem.gameObject);
            }
            ItemIcon.gameObject.active = false;
            ItemIconBack.SetSprite(ItemUse.frameInfos[1].atlas, ItemUse.frameInfos[1].index);
            ItemIconBack.transform.localPosition = new Vector3(ItemIconBack.transform.localPosition.x, 10, ItemIconBack.transform.localPosition.z);
        } else {
            ItemIcon.gameObject.active = true;
            ItemIconBack.SetSprite(ItemUse.frameInfos[0].atlas, ItemUse.frameInfos[0].index);
            ItemIconBack.transform.localPosition = new Vector3(ItemIconBack.transform.localPosition.x, 16, ItemIconBack.transform.localPosition.z);

            ItemInfo data = Items[PlayerController.sInstance.SelectedItemIndex];
            exSpriteAnimClip.FrameInfo frame = ItemIcons.frameInfos[PlayerController.sInstance.SelectedItemIndex];
            ItemIcon.GetComponent<exSprite>().SetSprite(frame.atlas, frame.index);
            ItemIcon.localPosition = new Vector3(data.IconOffset.x, data.IconOffset.y, ItemIcon.localPosition.z);
        }
    }
	
    /// <summary>
    /// ItemFood.CreateFood calls this. It clears IsPlaying on tracked items and gives CurrentItem
    /// positive scale (and an upright rotation for ItemSetaria), undoing PlayStart's flip.
    /// </summary>
    public void PlayFinished() {
        if( PlayerController.sInstance.SelectedItemIndex >= 0 ) {
            for (int a = 0; a < CurrentItems.Count; a++) {
                CurrentItems[a].IsPlaying = false;
                Vector3 oldScale = sInstance.CurrentItem.transform.localScale;
                oldScale.y = Mathf.Abs(oldScale.y);
                oldScale.x = Mathf.Abs(oldScale.x);
                if (sInstance.CurrentItem is ItemSetaria) {
                    sInstance.CurrentItem.transform.localRotation = Quaternion.identity;
                }
                sInstance.CurrentItem.transform.localScale = oldScale;
            }

            int old = PlayerController.sInstance.SelectedItemIndex;
            // Example: with Usage 3, the third counted use makes ItemUsage 3 and the item is lost
            // here.
            if ((PlayerController.sInstance.ItemUsage[old] >= sInstance.Items[old].Usage) && (sInstance.CurrentItem != null) ) {
                sInstance.LostItem();
            }
        }
    }

    public void LostItem() {
        // Only indexes above 0 are handled; for index 0 nothing happens.
        if (PlayerController.sInstance.SelectedItemIndex > 0 ) {
            // Food and silvervine append ITEM_BROKEN to the item name, every other item appends
            // ITEM_BROKEN2.
            if ((CurrentItem is ItemFood) || (CurrentItem is ItemSilvervine)){
                GUIDialog.Show(transform, GameString.GetString(CurrentItem.NameKey) + GameString.GetString("ITEM_BROKEN"), GUIDialog.GUIDialogButton.Ok, true);
            } else {
                GUIDialog.Show(transform, GameString.GetString(CurrentItem.NameKey) + GameString.GetString("ITEM_BROKEN2"), GUIDialog.GUIDialogButton.Ok, true);
            }
            CurrentItem.collider.enabled = false;
            // Resets the use counter and spends one owned item, then deselects and resets the HUD
            // the way ChangeItemForShow's empty branch does, also hiding the Fukidashi sprite.
            PlayerController.sInstance.ItemUsage[PlayerController.sInstance.SelectedItemIndex] = 0;
            PlayerController.sInstance.ItemCount[PlayerController.sInstance.SelectedItemIndex]--;
            CurrentItem.ItemLost();
            PlayerController.sInstance.SelectedItemIndex = -1;
            ItemIcon.gameObject.active = false;
            Fukidashi.gameObject.active = false;
            ItemIconBack.SetSprite(ItemUse.frameInfos[1].atlas, ItemUse.frameInfos[1].index);
            ItemIconBack.transform.localPosition = new Vector3(ItemIconBack.transform.localPosition.x, 10, ItemIconBack.transform.localPosition.z);
            CurrentItems.Remove(CurrentItem);
        }
    }

    /// <summary>
    /// Applies the current item to the cat and does nothing with no selection; otherObject is only
    /// checked for an ItemBall to push.
    /// </summary>
    public void PlayStart(CatController cat, Collider otherObject) {
        if (PlayerController.sInstance.SelectedItemIndex >= 0) {
            // アイテム起動後は拾えなくする
            CurrentItem.collider.enabled = false;
            
            // Get Friendship
            int Friendship = PlayerController.sInstance.FirendShipList[cat.SerialID];
            // The ratios before and after the change feed the heart effect; float division avoids
            // integer truncation.
            float old = ((float)Friendship / (float)cat.MaxFriendship);
            Friendship += sInstance.GetCurrentFriendship();

            // Use Count
            int index = PlayerController.sInstance.SelectedItemIndex;
            // Engaged cats don't consume uses. The check runs before this call can engage the cat,
            // so the use that fills friendship still counts.
            if (!cat.IsEngaged) {
                PlayerController.sInstance.ItemUsage[index]++;
            }

            // Set Friendship
            Friendship = Mathf.Clamp(Friendship, 0, cat.MaxFriendship);
            PlayerController.sInstance.FirendShipList[cat.SerialID] = Friendship;
            float current = (float)Friendship / (float)cat.MaxFriendship;

            if (current == 1.0f) {
                PlayerController.sInstance.EngagedList[cat.SerialID] = true;
                // NewIconList is flagged only the first time a cat becomes engaged.
                if( !cat.IsEngaged ) {
                    PlayerController.sInstance.NewIconList[cat.SerialID] = true;    
                }
                cat.IsEngaged = true;
            }

            // The heart is skipped only when friendship was already full and stays full.
            if ((old != current) || (current != 1.0f)) {
                GameObject go = CatGenerator.GenerateHeart(cat.IconLocator.transform);
                go.GetComponent<CatHeart>().SetValue(old, current);
            }
            
            if (index >= 0) {
                // When the cat faces left, Setaria is turned 90 degrees and flipped on y, food
                // flips only its KariKari child, and other items flip on x.
                if (cat.Direction == Vector3.left) {
                    Vector3 oldScale = sInstance.CurrentItem.transform.localScale;
                    if (sInstance.CurrentItem is ItemSetaria) {
                        sInstance.CurrentItem.transform.localRotation = Quaternion.AngleAxis(90, Vector3.forward);
                        oldScale.y = -oldScale.y;
                    } else {
                        oldScale.x = -oldScale.x;
                    }

                    ItemFood food = sInstance.CurrentItem as ItemFood;
                    if (food != null) {
                        food.KariKari.transform.localScale = new Vector3(-1, 1, 1);
                    } else {
                        sInstance.CurrentItem.transform.localScale = oldScale;
                    }
                } else if ( sInstance.CurrentItem is ItemSetaria) {
                    sInstance.CurrentItem.transform.localRotation = Quaternion.AngleAxis(90, Vector3.forward);
                }
                // Offset.x is mirrored by the cat's direction: a bird (offset 80, 80) beside a cat
                // at x 200 facing left lands at x 120 and 80 units higher.
                sInstance.CurrentItem.transform.position = new Vector3(cat.transform.position.x + ((cat.Direction == Vector3.right) ? sInstance.CurrentItem.Offset.x : -sInstance.CurrentItem.Offset.x), cat.transform.position.y + sInstance.CurrentItem.Offset.y, cat.transform.position.z);
                sInstance.CurrentItem.PlayStart();
                sInstance.CurrentItem.IsPlaying = true;

                // A touched ball gets an impulse of 100, negated when the cat faces left.
                ItemBall otherItem = otherObject.GetComponent<ItemBall>();
                if (otherItem != null) {
                    float impulseFoce = 0;
                    if (cat.Direction == Vector3.right) {
                        impulseFoce = 100;
                    } else {
                        impulseFoce -= 100;
                    }
                    otherItem.PlayStartBall(impulseFoce);
                }
            }
        }
    }

    public void ClearItems() {
        // Destroys every tracked item that still exists, then empties the list.
        foreach( ItemBase item in CurrentItems ) {
            if (item != null) {
                Destroy(item.gameObject);
            }
        }
        CurrentItems.Clear();
    }
	// Update is called once per frame
	void Update () {
        // Stationary stands for no input this frame. Touch sets the phase first and any mouse
        // button state overrides it.
        TouchPhase touchPhase = TouchPhase.Stationary;
        Vector3 pos = Vector3.zero;
        // Ends true only when no mouse button is pressed, held or released this frame; it gates
        // the cleanup at the end of Update.
        bool noMouseButton = false;

        // スマホ用
		if(Input.touchCount == 1) {
			touchPhase = Input.GetTouch(0).phase;
			pos = Input.GetTouch(0).position;
		}

		if(Input.touchCount == 0)
		{
			noMouseButton = true;
		}

		// マウスだったら。実機では利用しない
		if(Input.GetMouseButtonDown(0))
		{
			touchPhase = TouchPhase.Began;
			pos = Input.mousePosition;
			noMouseButton = false;
		}
		// マウスボタン離した
		else if(Input.GetMouseButtonUp(0))
		{
			touchPhase = TouchPhase.Ended;
			pos = Input.mousePosition;
			noMouseButton = false;
		}
		// マウスボタン押下中
		else if(Input.GetMouseButton(0))
		{
			touchPhase = TouchPhase.Moved;
			pos = Input.mousePosition;
			noMouseButton = false;
		}
		else
		{
			noMouseButton = true;
		}

        if (touchPhase != TouchPhase.Stationary) {
            // Input is ignored while any GUI panel other than GUIRoomFacePanel is active or the
            // coin display is visible.
            foreach (Transform child in GUIPanelManager.sInstance.transform) {
                if (child.gameObject.active && child.name != "GUIRoomFacePanel") {
                    return;
                }
            }

            if (GUIRoomFacePanel.sInstance.UseCoin.gameObject.active) {
                return;
            }

            // screenPos keeps the raw point for the raycast. pos is centred on the screen, raised
            // by ItemDeltaY, scaled by Utils.GetScreenSizeRate and given a z from its y. A touch
            // at the centre of a 640x960 screen becomes (0, 50) before scaling.
            Vector2 screenPos = pos;
            pos.x -= Screen.width / 2;
            pos.y -= Screen.height / 2;
            pos = (pos + Vector3.up * ItemDeltaY) * Utils.GetScreenSizeRate();
            pos.z = Utils.CalcZIndex(pos.y);
            
            if (touchPhase == TouchPhase.Began) {
                // Touch-downs whose converted y is below -40 start nothing.
                if( -40 > pos.y) {
                    return;
                }
                if (PlayerController.sInstance.SelectedItemIndex == -1) {
                    RaycastHit hit;
                    // With no item selected, a touch-down on a collider whose name starts with
                    // Cat_ calls that cat's CatTouch.
                    if (Physics.Raycast(Camera.mainCamera.ScreenPointToRay(screenPos), out hit)) {
                        if (hit.transform.name.StartsWith("Cat_")) {
                            hit.transform.GetComponent<CatController>().CatTouch();
                        }
                    }
                }

                if (PlayerController.sInstance.SelectedItemIndex >= 0) {
                    if (CurrentItem == null) {
                        // The new item is parented to this controller, scaled for its y by
                        // Utils.CalcLocalScale and tracked in CurrentItems.
                        CurrentItem = (ItemBase)Instantiate(ItemPrefabs[PlayerController.sInstance.SelectedItemIndex]);
                        if (!(CurrentItem is ItemSetaria)) {
                            CurrentItem.transform.position = pos + Vector3.back;
                        } else {
                            CurrentItem.transform.position = pos + Vector3.back;
                        }
                        CurrentItem.transform.parent = gameObject.transform;
                        CurrentItem.transform.localScale = Utils.CalcLocalScale(CurrentItem.transform.position.y);
                        CurrentItems.Add(CurrentItem);
                    }
                    IsMoving = false;
                }

            } else if (touchPhase == TouchPhase.Moved) {
                // Dragging re-enables the collider (PlayStart disables it) and keeps the item 20
                // units along -z, rescaled for its new y, until it starts playing.
                if( (CurrentItem != null) && !CurrentItem.IsPlaying) {
                    CurrentItem.collider.enabled = true;
                    if (!(CurrentItem is ItemSetaria)) {
                        CurrentItem.transform.position = pos + Vector3.back * 20;
                    } else {
                        CurrentItem.transform.position = pos + Vector3.back * 20;
                    }
                    CurrentItem.transform.localScale = Utils.CalcLocalScale(CurrentItem.transform.position.y);
                    IsMoving = true;
                }
            } else {
                IsMoving = false;
                if(CurrentItem != null) {
                }
            }
        }
        
        // With nothing pressed, every idle item is stopped and removed, and destroyed entries are
        // dropped. The a-- keeps the loop on the element that shifted into the removed slot.
        if( (Input.touchCount == 0) && noMouseButton && (CurrentItems.Count > 0) ) {
            for (int a = 0; a < CurrentItems.Count; a++) {
                if (CurrentItems[a] != null) {
                    if (!CurrentItems[a].IsPlaying) {
                        CurrentItems[a].ItemStop();
                        CurrentItems.RemoveAt(a);
                        a--;
                    }
                } else {
                    CurrentItems.RemoveAt(a);
                    a--;
                }
            }
        }
    }
}
