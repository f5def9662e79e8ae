/*
 * Runs the in-game solitaire toolbar, routing buttons by name to CardGenerator actions, the rule
 * panel, a help prefab or a coin-paid new game. Start deactivates the HiddenAtStart objects.
 * DisableButtons and EnableButtons grey out or restore one named button or all buttons, and
 * ShowAutoDealtDialog asks whether to deal automatically. Escape returns to the room only when no
 * tutorial, dialog, help, shop or result screen is open.
 */
using UnityEngine;

public class GUISolitaireFace : GUIPanel
{
    public GameObject SettingWindow;
    public GameObject HelpWindow;

    public GameObject[] Buttons;
    public GameObject Menu;

    public GameObject[] HiddenAtStart;

    public CoinRequestDialog UseCoin;

    public GUISolitaireHelpPanel HelpPanel;

    void Start()
    {
        foreach (GameObject g in HiddenAtStart)
        {
            if (g != null)
            {
                g.SetActiveRecursively(false);
            }
        }
    }
    /// <summary>
    /// A null or empty name affects every entry in Buttons; otherwise only entries whose object
    /// name matches. Each affected button loses its collider, its Icon child's exSprite drops to
    /// alpha 0.5, and every child exSpriteFont gradient becomes 45, 23, 15 out of 255 at half
    /// alpha.
    /// </summary>
    public void DisableButtons(string name = null)
    {
        foreach (GameObject g in Buttons)
        {
            if (string.IsNullOrEmpty(name))
            {
                g.collider.enabled = false;
                g.transform.Find("Icon").GetComponent<exSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                exSpriteFont[] texts = g.transform.GetComponentsInChildren<exSpriteFont>();
                foreach (exSpriteFont t in texts)
                {
                    t.topColor = new Color(45.0f / 255, 23.0f / 255, 15.0f / 255, 0.5f);
                    t.botColor = new Color(45.0f / 255, 23.0f / 255, 15.0f / 255, 0.5f);
                }
            }
            else if (name == g.name)
            {
                g.collider.enabled = false;
                g.transform.Find("Icon").GetComponent<exSprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                exSpriteFont[] texts = g.transform.GetComponentsInChildren<exSpriteFont>();
                foreach (exSpriteFont t in texts)
                {
                    t.topColor = new Color(45.0f / 255, 23.0f / 255, 15.0f / 255, 0.5f);
                    t.botColor = new Color(45.0f / 255, 23.0f / 255, 15.0f / 255, 0.5f);
                }
            }
        }
    }
    /// <summary>
    /// Matches names the same way as DisableButtons and restores the collider and full alpha on the
    /// icon and texts.
    /// </summary>
    public void EnableButtons(string name = null)
    {
        foreach (GameObject g in Buttons)
        {
            if (string.IsNullOrEmpty(name))
            {
                g.collider.enabled = true;
                g.transform.Find("Icon").GetComponent<exSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                exSpriteFont[] texts = g.transform.GetComponentsInChildren<exSpriteFont>();
                foreach (exSpriteFont t in texts)
                {
                    t.topColor = new Color(45.0f / 255, 23.0f / 255, 15.0f / 255, 1.0f);
                    t.botColor = new Color(45.0f / 255, 23.0f / 255, 15.0f / 255, 1.0f);
                }
            }
            else if (name == g.name)
            {
                g.collider.enabled = true;
                g.transform.Find("Icon").GetComponent<exSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                exSpriteFont[] texts = g.transform.GetComponentsInChildren<exSpriteFont>();
                foreach (exSpriteFont t in texts)
                {
                    t.topColor = new Color(45.0f / 255, 23.0f / 255, 15.0f / 255, 1.0f);
                    t.botColor = new Color(45.0f / 255, 23.0f / 255, 15.0f / 255, 1.0f);
                }
            }
        }
    }

    public void ShowAutoDealtDialog()
    {
        GUIDialog dialog = GUIDialog.Show(transform, GameString.GetString("SOLITARIE_AUTO_DARDS"), GUIDialog.GUIDialogButton.YesNo, true);
        // Yes deals automatically and No sets AutoDealtCancel in the history. Any other button
        // changes neither.
        dialog.Callback = delegate(GUIDialog d, GUIDialog.GUIDialogButton b)
        {
            if (b == GUIDialog.GUIDialogButton.Yes)
            {
                CardGenerator.sInstance.AutoDealt();
            }
            else if (b == GUIDialog.GUIDialogButton.No)
            {
                CardGenerator.sInstance.History.AutoDealtCancel = true;
            }
        };
    }

    
    

    public override void OnButtonPressed(Transform iTransform)
    {
        if (iTransform.name == "Menu")
        {
           
        }
        else if (iTransform.name == "Start")
        {
                    UseCoin.ShowPlaySolitaireInGame();
                    // The callback is assigned right after showing, which replaces any earlier
                    // one. It hides the coin dialog whatever the answer.
                    UseCoin.Callback = delegate(GUIDialog dialog, GUIDialog.GUIDialogButton button)
                    {
                        if (button == GUIDialog.GUIDialogButton.Yes)
                        {
                            // Only when RemoveCoin reports success for three coins is
                            // SolitaireSave reset to 0 and the result screen shown, with ResultDL
                            // and ResultL flagged IsNewGame.
                            if (PlayerController.RemoveCoin(3))
                            {
                               
                                PlayerPrefs.SetInt("SolitaireSave", 0);
                                CardGenerator.sInstance.ShowResult(true);
                                CardGenerator.sInstance.ResultDL.IsNewGame = true;
                                CardGenerator.sInstance.ResultL.IsNewGame = true;
                            }
                        }
                        UseCoin.gameObject.SetActiveRecursively(false);
                    };
                    
            HiddenMenu();
        }
        else if (iTransform.name == "Hint")
        {
            CardGenerator.sInstance.Hint();
        }
        else if (iTransform.name == "Undo")
        {
            CardGenerator.sInstance.Undo();
        }
        else if (iTransform.name == "Rule")
        {
            GUIPanelManager.Show("SolitaireRulePanel");
            HiddenMenu();
        }
        //遊び方
        else if (iTransform.name == "Help")
        {
            // Keeps the instance so that OnEscape sees help as open. The help panel destroys
            // itself after hiding, and Unity then compares the field equal to null.
            HelpPanel = (Instantiate(Resources.Load("Prefab/GUISolitarieHelpPanel")) as GameObject).GetComponent<GUISolitaireHelpPanel>();
            HelpPanel.Show();
            HiddenMenu();
        }
        //ゲームを終了して部屋にもどる
        else if (iTransform.name == "Room")
        {
            CardGenerator.sInstance.Back();
        }
        
    }

    void HiddenMenu()
    {

    }
    

    public override void OnEscape()
    {
        // All must hold: no tutorial, no help panel, no active coin dialog, rule panel or ticket
        // dialog, no shop instance, and none of the four result screens active.
        if (CardGenerator.sInstance.IsTutorial==false&& HelpPanel == null && !UseCoin.gameObject.active && !GUIPanelManager.GetPanel("SolitaireRulePanel").gameObject.active && !GUIRoomFacePanel.sInstance.UseTicket.gameObject.active && GUIRoomSubMenuShopPanel.sInstance == null && !CardGenerator.sInstance.ResultL.gameObject.active && !CardGenerator.sInstance.ResultDL.gameObject.active && !CardGenerator.sInstance.ResultDW.gameObject.active && !CardGenerator.sInstance.ResultW.gameObject.active)
        {
            CardGenerator.sInstance.Back();
        }
            
    }
}
