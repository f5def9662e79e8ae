/*
 * Runs a shop with a vertically scrolling item list, whose item buttons map by name to indices
 * passed to Native.RequestPurchase. OnEnable registers the panel in sInstance, tells Native the
 * shop is open and fills the counters; Refresh updates the counters again. A drag moves the
 * content directly, the release velocity decays in Update, and content past mScrollYMin or
 * mScrollYMax eases back to that limit.
 */
using UnityEngine;

public class GUIRoomSubMenuShopPanel : GUIPanel
{
    public GUIRoomMenuPanel Menu;
    /// <summary>
    /// When true, hiding also destroys Menu and Escape may close the panel. Confirm resets it
    /// before hiding.
    /// </summary>
    public bool IsShowByCoinPanel = false;

    public exSoftClip ScrollView;
    public GameObject ScrollViewContent;

    private Vector3 mScrollVelocity;
   
    public float mScrollYMax = 800.0f;
    public float mScrollYMin;

    public exSpriteFont DailyLoginCount;
    public exSpriteFont CoinCount;
    public exSpriteFont MatatabiCount;
    public exSpriteFont DoublePointCount;

    /// <summary>
    /// Set in OnEnable. GUISolitaireFace checks it for null before letting Escape leave the game.
    /// </summary>
    public static GUIRoomSubMenuShopPanel sInstance;
    public void OnEnable()
    {
        Native.SetShopMenuButton(true);
        DailyLoginCount.text = PlayerPrefs.GetInt("DailyBonusCount", 0).ToString();
        sInstance = this;
        Refresh();
    }

    public void Refresh()
    {
        CoinCount.text = string.Format(GameString.GetString("SHOP_ITEM_COUNT_MAI" ), PlayerController.sInstance.GetCoin());
        MatatabiCount.text = string.Format(GameString.GetString("SHOP_ITEM_COUNT_KO" ), PlayerController.sInstance.ItemCount[4]);
        DoublePointCount.text = string.Format(GameString.GetString("SHOP_ITEM_COUNT_MAI" ), PlayerController.sInstance.DoublePoint);
    }

    public override void OnButtonPressed(Transform iTransform)
    {
        if (iTransform.name == "Close" || iTransform.name == "CloseShop")
        {
            Hide();
        }

        if (iTransform.name == "Confirm")
        {
            // Opens the daily login bonus panel in non-boot mode, with a link back to this shop.
            GameObject dialog = (GameObject)Instantiate(Resources.Load("Prefab/DailyLoginBonus"));
            dialog.GetComponent<GUIRoomLoginBonusPanel>().IsBoot = false;
            dialog.GetComponent<GUIRoomLoginBonusPanel>().ShopPanel = this;
            dialog.GetComponent<GUIPanel>().Show();

            IsShowByCoinPanel = false;
            
            Hide();
        }

        if (iTransform.name.StartsWith("Item_Coin"))
        {
            // The suffix is a 1-based item number, and each group starts four slots after the
            // last. Item_Coin_2 gives 1, Item_Matatabi_1 gives 4 and Item_WPoint_3 gives 10; the
            // ads item is 12. A suffix that is not an integer makes int.Parse throw.
            int index = int.Parse(iTransform.name.Replace("Item_Coin_", string.Empty));
            Native.RequestPurchase(index - 1 + 0);
        }
        if (iTransform.name.StartsWith("Item_Matatabi"))
        {
            int index = int.Parse(iTransform.name.Replace("Item_Matatabi_", string.Empty));
            Native.RequestPurchase(index - 1 + 4);
        }
        if (iTransform.name.StartsWith("Item_WPoint_"))
        {
            int index = int.Parse(iTransform.name.Replace("Item_WPoint_", string.Empty));
            Native.RequestPurchase(index - 1 + 8);
        }
        if (iTransform.name.StartsWith("Item_Ads"))
        {
            Native.RequestPurchase(12);
        }
    }

    public override void OnPostHide()
    {
        base.OnPostHide();
        Native.SetShopMenuButton(false);
        if (IsShowByCoinPanel)
        {
            Destroy(Menu.gameObject);
        }
    }

    public override void Update()
    {
        base.Update();

       
        // Inertia runs only while the velocity magnitude exceeds 1. Slerping toward zero by
        // deltaTime shrinks it each frame, and it is zeroed as soon as the content reaches either
        // limit.
        if (mScrollVelocity.magnitude > 1.0f)
        {
            mScrollVelocity = Vector3.Slerp(mScrollVelocity, Vector3.zero, Time.deltaTime);

            if (ScrollViewContent.transform.localPosition.y > mScrollYMin)
            {
                if (ScrollViewContent.transform.localPosition.y < mScrollYMax)
                {
                    ScrollViewContent.transform.localPosition -= new Vector3(0.0f, mScrollVelocity.y, 0.0f);
                }
                else
                {
                    mScrollVelocity = Vector3.zero;
                }
            }
            else
            {
                mScrollVelocity = Vector3.zero;
            }
        }

        // Past a limit, the content covers a deltaTime-times-4 share of the remaining gap each
        // frame, about 0.067 at 60 fps, for a spring-back; x is pulled toward 0 too.
        if (ScrollViewContent.transform.localPosition.y < mScrollYMin)
        {
            ScrollViewContent.transform.localPosition = Vector3.Lerp(ScrollViewContent.transform.localPosition,
                                                                     new Vector3(0.0f,
                                                                                 mScrollYMin,
                                                                                 ScrollViewContent.transform.localPosition
                                                                                                  .z),
                                                                     Time.deltaTime * 4.0f);
        }

        if (ScrollViewContent.transform.localPosition.y > mScrollYMax)
        {
            ScrollViewContent.transform.localPosition = Vector3.Lerp(ScrollViewContent.transform.localPosition,
                                                                     new Vector3(0.0f,
                                                                                 mScrollYMax,
                                                                                 ScrollViewContent.transform.localPosition
                                                                                                  .z),
                                                                     Time.deltaTime * 4.0f);
        }
    }

    public override void OnScroll(Vector2 currentPosition, Vector2 deltaPosition)
    {
        base.OnScroll(currentPosition, deltaPosition);

        // The negated delta moves the content opposite to deltaPosition.y, matching Update, which
        // subtracts the stored velocity.
        ScrollViewContent.transform.Translate(new Vector2(0.0f, deltaPosition.y * -1.0f));
    }

    public override void OnScrollFinished(Vector2 deltaPosition)
    {
        mScrollVelocity = deltaPosition;
    }

    public override void OnEscape()
    {
        if (IsShowByCoinPanel)
        {
            // Escape closes the shop only when the coin panel opened it, telling Native the shop
            // menu is gone first.
            Native.SetShopMenuButton(false);
            base.OnEscape();
        }
    }
}
