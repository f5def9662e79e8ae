/*
 * Drives the room screen's HUD. It shows points, coins, the honor badge and the collection rate,
 * all read from PlayerController.sInstance, plus a countdown to the next coin, and its buttons
 * open the card games, item, menu, room and collection screens. Awake publishes the instance
 * through sInstance and shifts the layout on some devices. Start fills the labels through Refresh,
 * and the item and login-bonus panels call Refresh again after they change player data. While a
 * GUIMainTutoPanel exists, button presses follow its StateIndex instead of the normal routing.
 */
using UnityEngine;

public class GUIRoomFacePanel : GUIPanel 
{
	/// <summary>
	/// Set in Awake. GUIRoomItemPanel and GUIRoomLoginBonusPanel reach this panel through it to
	/// refresh the labels.
	/// </summary>
	public static GUIRoomFacePanel sInstance; 
    public exSpriteFont TextPoint;
    public exSpriteFont TextCoin;
    public exSpriteFont TextHonor;
    public exSprite HonorBackground;
    public CoinRequestDialog UseCoin;
    public TicketRequestDialog UseTicket;
    public exSpriteFont TextTime;
    public GameObject CollectionGauge;
    public Transform  Solitaire;
    public  Transform MineSweeper;
	
	public GameObject BottomGroup;
	public GameObject TopGroup;
    private GameObject mTempObject;
    public GameObject CollectionNew;
    public GameObject ItemIcon;
    
    public GameObject IconCoin;
	void Awake()
    {
		sInstance =this;
        // The device model is upper-cased so the match ignores case. On an iPad the coin display
        // moves 70 units left, both game buttons get a sprite scale of 1, and the buttons move 5
        // units apart in each direction.
        if (SystemInfo.deviceModel.ToUpper().IndexOf("IPAD") > -1)
        {
            //UIパネルのサイズが大きいので、しょうがないのでオフセットで調整。
            Transform parent = transform.Find("UI_UP/CoinBack");
            parent.localPosition += Vector3.left * 70;
        	Solitaire.GetComponent<exSprite>().scale =	Vector2.one;
            MineSweeper.GetComponent<exSprite>().scale = Vector2.one;
            Solitaire.localPosition += Vector3.left*5;
            MineSweeper.localPosition += Vector3.right*5;
        }
        else if (SystemInfo.deviceModel.ToUpper().IndexOf("Nexus 7".ToUpper()) > -1)
        {
            //トレイのサイズが大きいので、しょうがないのでオフセットで調整。
            Transform parent = transform.Find("UI_UP/CoinBack");
            // Nexus 7 models only get a 40-unit leftward shift of the coin display.
            parent.localPosition += Vector3.left * 40;
        }
    }

    public override void Start()
    {
        Refresh();
        CollectionNew.active = false;
    }

    public bool CheckSolitaireGame()
    {
        bool isStart = false;
        // The resume dialog appears only in the MAIN state when the SolitaireSave flag is 1;
        // otherwise nothing is shown.
        if (GameManager.sInstance.State == GameState.MAIN && PlayerPrefs.GetInt("SolitaireSave", 0) == 1)
        {
            GUIDialog dialog = GUIDialog.Show(null, GameString.GetString("GAME_CONTINUE"), GUIDialog.GUIDialogButton.YesNo, true);
            dialog.Callback = delegate(GUIDialog d, GUIDialog.GUIDialogButton button)
            {
                // The answer is ignored when GameManager already holds either game. Yes resumes
                // the saved game. No clears the save flag and opens the coin prompt for a new
                // game.
                if (GameManager.sInstance.Solitaire == null && GameManager.sInstance.MineSweeper == null)
                {
                    if (button == GUIDialog.GUIDialogButton.Yes)
                    {
                        GameManager.ShowSolitaire(Solitaire);
                        isStart = true;
                    }
                    else if (button == GUIDialog.GUIDialogButton.No)
                    {
                        PlayerPrefs.SetInt("SolitaireSave", 0);
                        UseCoin.ShowPlaySolitarie(Solitaire);
                    }
                }
            };
           
        }
        return isStart;
    }

    public bool CheckMineSweeperGame()
    {
        bool isStart = false;
        // Same flow as CheckSolitaireGame, keyed on MineSweeperSave and
        // GameManager.ShowMineSweeper.
        if (GameManager.sInstance.State == GameState.MAIN && PlayerPrefs.GetInt("MineSweeperSave", 0) == 1)
        {
            GUIDialog dialog = GUIDialog.Show(null, GameString.GetString("GAME_CONTINUE"), GUIDialog.GUIDialogButton.YesNo, true);
            dialog.Callback = delegate(GUIDialog d, GUIDialog.GUIDialogButton button)
            {
                if (GameManager.sInstance.Solitaire == null && GameManager.sInstance.MineSweeper == null)
                {
                    if (button == GUIDialog.GUIDialogButton.Yes)
                    {
                        GameManager.ShowMineSweeper(MineSweeper);
                        isStart = true;
                    }
                    else if (button == GUIDialog.GUIDialogButton.No)
                    {
                        PlayerPrefs.SetInt("MineSweeperSave", 0);
                        UseCoin.ShowPlayMineSweeper(MineSweeper);
                    }
                }
            };
            
        }
        return isStart;
    }
    void Update()
	{
        // The base panel update runs only while ItemController holds no current item.
        if (ItemController.sInstance.CurrentItem == null)
        {
            base.Update();
        }
        //コインが回復中なら
        if (PlayerController.sInstance.GetCoin1() < PlayerController.sInstance.MaxDefaultCoinCount)
        {
            //バックグラウンドアニメーション付ける
            if (!TextTime.transform.parent.gameObject.active)
            {
                // The timer's parent, with its background animation, is shown while coins are
                // below MaxDefaultCoinCount and hidden once they reach it. The active checks mean
                // SetActiveRecursively is called only when the state changes, not every frame.
                TextTime.transform.parent.gameObject.SetActiveRecursively(true);
            }
        }
        //そうでなかったら
        else
        {
            //バックグラウンドアニメーション外す
            if (TextTime.transform.parent.gameObject.active)
            {
                TextTime.transform.parent.gameObject.SetActiveRecursively(false);
            }
        }

        // SetActiveRecursively on the parent also sets TextTime's own object, so the label is
        // recomputed only while the timer is shown. A negative difference makes FormatTime print
        // its diagnostic text.
        if (TextTime.transform.gameObject.active)
        {
            TextTime.text = FormatTime(PlayerController.sInstance.CoinUpOnline - (Time.time + PlayerController.sInstance.OnlineCoinCalcrateTime - PlayerController.sInstance.LastCoinAddDate));
        }
        
    }
    /// <summary>
    /// Formats seconds as zero-padded MM:SS. Minutes are taken modulo 60, so hours are dropped.
    /// Example: 125.7 gives minutes 2 and seconds 5, so "02:05"; 3725 also gives "02:05".
    /// </summary>
    public static string FormatTime(float time)
    {
        //同期が今ずれているので帳尻合わせ
        if (time < 0)
        {
            // A negative time returns a multi-line dump of the three PlayerController values that
            // feed the countdown instead of a time.
            return "CoinUpOnline :" + PlayerController.sInstance.CoinUpOnline 
                + System.Environment.NewLine + "OnlineCoinCalcrateTime:" + PlayerController.sInstance.OnlineCoinCalcrateTime
                + System.Environment.NewLine + "LastCoinAddDate:" + PlayerController.sInstance.LastCoinAddDate;
             
        }
        string text = string.Empty;
        int minutes = Mathf.FloorToInt(time / 60F % 60);
        // minutes / 10 >= 1 holds only for two-digit values, which are appended as they are;
        // single digits get a leading zero, and seconds are handled the same way.
        if (minutes / 10 >= 1)
        {
            text += string.Empty + minutes;
        }
        else
        {
            text += "0" + minutes;
        }
        int seconds = Mathf.FloorToInt(time % 60F);
        if (seconds / 10 >= 1)
        {
            text += ":" + seconds;
        }
        else
        {
            text += ":0" + seconds;
        }

        return text;
    }

    public override void OnButtonPressed(Transform iTransform)
    {
        // Presses are ignored while the FaceShow or FaceHide animation plays.
        if (animation.isPlaying)
        {
            return;
        }
        // While the tutorial panel exists, only two cases react. At StateIndex 2 the item button
        // opens the item panel and advances the tutorial to 3. From 8 on, the game buttons open
        // the coin prompt and end the tutorial. Every other press is swallowed by the return.
        if (GUIMainTutoPanel.sInstance != null)
        {
            if (GUIMainTutoPanel.sInstance.StateIndex == 2)
            {
                if (iTransform.name == "Item" || iTransform.name == "ItemNoSelection")
                {
                    GUIRoomItemPanel panel = ((GameObject)GameObject.Instantiate(Resources.Load("GUI/GUIRoomItemPanel"))).GetComponent<GUIRoomItemPanel>();
                    panel.transform.parent = transform.parent;
                    panel.Show();
                    GUIMainTutoPanel.sInstance.StateIndex++;
                    GUIMainTutoPanel.sInstance.ShowDialog();
                }
            }
            if (GUIMainTutoPanel.sInstance.StateIndex >= 8)
            {
                if (iTransform.name == "Solitaire")
                {
                    UseCoin.ShowPlaySolitarie(iTransform);
                    GUIMainTutoPanel.sInstance.ToDestroy();
                }
                if (iTransform.name == "MineSweeper")
                {
                    UseCoin.ShowPlayMineSweeper(iTransform);
                    GUIMainTutoPanel.sInstance.ToDestroy();
                }
            }
            return;
        }

        // Outside the tutorial, and only in GameState.MAIN, a game button either offers to resume
        // a saved game or goes straight to the coin prompt.
        if (iTransform.name == "Solitaire")
        {
            if (GameManager.sInstance.State == GameState.MAIN)
            {
                if (PlayerPrefs.GetInt("SolitaireSave", 0) == 1)
                {
                    CheckSolitaireGame();
                }
                else
                {
                    UseCoin.ShowPlaySolitarie(iTransform);
                }
              
            }
        }

        if (iTransform.name == "MineSweeper")
        {
            if (GameManager.sInstance.State == GameState.MAIN)
            {
                if (PlayerPrefs.GetInt("MineSweeperSave", 0) == 1)
                {
                    CheckMineSweeperGame();
                }
                else
                {
                    UseCoin.ShowPlayMineSweeper(iTransform);
                }
             
            }
        }
       
        if (iTransform.name == "Collection")
        {
            GUIPanelManager.Show("GUIRoomCollectionPanel");
        }

        //アイテムを表示する
        if (iTransform.name == "Item" || iTransform.name == "ItemNoSelection")
        {
            // Item, menu and room panels are instantiated fresh from Resources on each press and
            // parented beside this panel. The item and menu panels destroy their own objects after
            // hiding.
            GUIRoomItemPanel panel = ((GameObject)GameObject.Instantiate(Resources.Load("GUI/GUIRoomItemPanel"))).GetComponent<GUIRoomItemPanel>();
            panel.transform.parent = transform.parent;
            panel.Show();
        }

        if (iTransform.name == "Menu")
        {
            GUIRoomMenuPanel panel = ((GameObject)GameObject.Instantiate(Resources.Load("GUI/GUIRoomMenuPanel"))).GetComponent<GUIRoomMenuPanel>();
            panel.transform.parent = transform.parent;
            panel.Show();
        }
        if (iTransform.name == "Room")
        {
            GUIRoomRoomPanel panel = ((GameObject)GameObject.Instantiate(Resources.Load("GUI/GUIRoomRoomPanel"))).GetComponent<GUIRoomRoomPanel>();
            panel.transform.parent = transform.parent;
            panel.Show();
        }
    }
    /// <summary>
    /// Only hides the item icon when no item is selected (index -1); nothing here shows it again.
    /// The null check covers enabling before PlayerController exists.
    /// </summary>
    void OnEnable()
    {
        //アイテム未所持にしたら見せない
        if (PlayerController.sInstance != null && PlayerController.sInstance.SelectedItemIndex == -1)
        {
            ItemIcon.gameObject.active = false;
        }
    }

    /// <summary>
    /// Same as Refresh, but a changed honor text punches the badge and plays a sound. An empty
    /// label, as before the first fill, changes silently.
    /// </summary>
    public void RefreshWithHonor()
    {
        TextPoint.text = PlayerController.sInstance.Point.ToString();
        TextCoin.text = PlayerController.sInstance.GetCoin().ToString();
        CollectionGauge.transform.localScale = new Vector3(PlayerController.sInstance.GetCollectionRate(), 1, 1);
        string newStr = PlayerController.sInstance.GetHonor();
        if (TextHonor.text != newStr && TextHonor.text != string.Empty)
        {
            iTween.PunchScale(HonorBackground.gameObject, iTween.Hash("amount", Vector3.one * 1.1f, "time", 3f));
            SoundController.PlaySE(SEClips.ITEM_MATATABI, 2);
        }
       
        // The badge sprite is the frame at GetHonorIndex() in the badge's default animation clip,
        // so that index must be within the clip's frame count.
        exSpriteAnimClip.FrameInfo info= HonorBackground.GetComponent<exSpriteAnimation>().defaultAnimation.frameInfos[PlayerController.sInstance.GetHonorIndex()];
        HonorBackground.SetSprite(info.atlas, info.index);
        TextHonor.text = newStr;
    }

    public void Refresh()
    {
        TextPoint.text = PlayerController.sInstance.Point.ToString();
        TextCoin.text = PlayerController.sInstance.GetCoin().ToString();
        // The collection gauge shows the rate by scaling the gauge's X axis; a rate of 0.5 draws
        // it at half width.
        CollectionGauge.transform.localScale = new Vector3(PlayerController.sInstance.GetCollectionRate(), 1, 1);
        TextHonor.text = PlayerController.sInstance.GetHonor();
        exSpriteAnimClip.FrameInfo info = HonorBackground.GetComponent<exSpriteAnimation>().defaultAnimation.frameInfos[PlayerController.sInstance.GetHonorIndex()];
        HonorBackground.SetSprite(info.atlas, info.index);
    }

    /// <summary>
    /// FaceHide and FaceShow must exist on this object's Animation. While either plays,
    /// OnButtonPressed ignores input.
    /// </summary>
    public void Hide()
    {
        animation.Play("FaceHide");
    }

    public void Show()
    {
        animation.Play("FaceShow");
    }

    /// <summary>
    /// Empty override, so the escape key does nothing on this panel.
    /// </summary>
    public override void OnEscape()
    {
    }
   
}
