/*
 * A help page that deactivates itself after hiding and resets IsClosed on the linked rule panel.
 */
using UnityEngine;

public class GUISolitaireNewGameHelpPanel : GUIPanel
{
    public GUISolitaireRulePanel Rule;

    public override void OnButtonPressed(Transform iTransform)
    {
        if (iTransform.name == "Close")
        {
            Hide();
        }    
    }

    public override void OnPostHide()
    {
        gameObject.SetActiveRecursively(false);
        Rule.IsClosed = false;
    }
}
