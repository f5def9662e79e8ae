/*
 * Runs a help menu that slides to local y 0 when a game is chosen and then opens that game's help
 * prefab. OnButtonPressed stores the prefab path and calls Close. When the move ends,
 * OnCloseComplete hides the Foreground of the GUIPanel three parents up, instantiates the prefab
 * and sets its public HelpPanel field to this menu by reflection. Each such panel type therefore
 * needs a public field named HelpPanel. Back slides the menu to -760, and its completion clears
 * IsClosed.
 */
using UnityEngine;

public class GUIRoomSubMenuHelpPanel : GUIPanel
{
    private string mPanelName;
    public GUIPanel SubPanel;
    public override void OnButtonPressed(Transform iTransform)
    {
        base.OnButtonPressed(iTransform);

        if (iTransform.name == "Solitarie")
        {
            mPanelName = "Prefab/GUISolitarieHelpPanel";
            Close();
        }
        else if (iTransform.name == "MineSweeper")
        {
            mPanelName = "Prefab/GUIMineSweeperHelpPanel";
            Close();
        }
        else if (iTransform.name == "Cat")
        {
            mPanelName = "Prefab/GUICatHelpPanel";
            Close();
        }
    }

    private void Close()
    {
        IsClosed = true;
        iTween.MoveTo(gameObject, iTween.Hash("y", 0, "time", 0.5, "islocal", true, "oncomplete", "OnCloseComplete"));
    }

    private void OnCloseComplete()
    {
        GUIPanel panel =  transform.parent.parent.parent.GetComponent<GUIPanel>();
        panel.Foreground.gameObject.active = false;
        
        SubPanel =  ((GameObject)Instantiate(Resources.Load(mPanelName))).GetComponent<GUIPanel>();
        SubPanel.GetType().GetField("HelpPanel").SetValue(SubPanel, this);
        SubPanel.Show();
    }

    public void Back()
    {
        iTween.MoveTo(gameObject, iTween.Hash("y", -760, "time", 0.5, "islocal", true, "oncomplete", "OnBackComplete"));
    }

    public void OnBackComplete()
    {
        IsClosed = false;
    }

    public override void OnEscape()
    {
       
    }
}
