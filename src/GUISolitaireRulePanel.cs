/*
 * Lets the player pick the Solitaire draw mode (TourOf 1 or 3) and the deal mode (SolitaireRandom
 * 1 or 0). Each choice is written to PlayerPrefs at once, and a marker (Rule2 or Rule1) is moved
 * 13 units above the chosen option. OnPreShow records the settings in effect when the panel opens.
 * OnPostHide compares them with PlayerPrefs and, if they differ, offers a paid restart or shows a
 * confirmation. ResultPanelOffset is a serializable group of transform, offset, border and size
 * values.
 */
using UnityEngine;
using System;

/// <summary>
/// Plain data holder, shown as a group in the inspector through [Serializable].
/// </summary>
[Serializable]
public class ResultPanelOffset
{
  public Transform Object;
  public Vector3 Offset;
  public exSpriteBorder Border;
  public Vector2 Size;
}
public class GUISolitaireRulePanel : GUIPanel
{
    public exSpriteAnimation Button;
    public GUISolitaireNewGameHelpPanel Help;
    public Transform Rule1;
    public Transform Rule2;

    public Transform Random;
    public Transform ResetWinding;

    public Transform One;
    public Transform Three;
    /// <summary>
    /// Snapshots taken in OnPreShow. Button presses change only PlayerPrefs, so OnPostHide can
    /// detect a change by comparing the two.
    /// </summary>
    int tourOf;
    bool isRandom;

    public override void OnPreShow()
    {
        base.OnPreShow();
        int coin =  CardGenerator.sInstance.ThrePieces ? 0 : 1;
        // A missing TourOf key counts as 3.
        if (PlayerPrefs.GetInt("TourOf", 3) == 3)
        {
            // The +13 offset places the marker on the chosen option row; the button handler uses
            // the same offset.
            Rule2.position = new Vector3(Rule2.position.x, Three.position.y + 13, Rule2.position.z);
            tourOf = 3;
        }
        else
        {
            Rule2.position = new Vector3(Rule2.position.x, One.position.y + 13, Rule2.position.z);
            tourOf = 1;
        }

        // A missing SolitaireRandom key counts as 0, which selects ResetWinding.
        if (PlayerPrefs.GetInt("SolitaireRandom", 0) == 1)
        {
            Rule1.position = new Vector3(Rule1.position.x, Random.position.y + 13, Rule1.position.z);
            isRandom = true;
        }
        else
        {
            Rule1.position = new Vector3(Rule1.position.x, ResetWinding.position.y + 13, Rule1.position.z);
            isRandom = false;
        }
    }

    /// <summary>
    /// The name checks are independent ifs, but a transform has a single name, so at most one
    /// option branch runs per press.
    /// </summary>
    public override void OnButtonPressed(Transform iTransform)
    {
        if (iTransform.name == "One")
        {
            PlayerPrefs.SetInt("TourOf", 1);
            Rule2.position = new Vector3(Rule2.position.x, iTransform.position.y +13, Rule2.position.z);
        }
        if (iTransform.name == "Three")
        {
            PlayerPrefs.SetInt("TourOf", 3);
            Rule2.position = new Vector3(Rule2.position.x, iTransform.position.y + 13, Rule2.position.z);
        }
        if (iTransform.name == "Random")
        {
            PlayerPrefs.SetInt("SolitaireRandom", 1);
            Rule1.position = new Vector3(Rule1.position.x, iTransform.position.y + 13, Rule1.position.z);
        }
        if (iTransform.name == "ResetWinding")
        {
            PlayerPrefs.SetInt("SolitaireRandom", 0);
            Rule1.position = new Vector3(Rule1.position.x, iTransform.position.y + 13, Rule1.position.z);
        }
        if (iTransform.name == "Close") Hide();

        // Hands this panel to the help panel before showing it, so help can refer back to the rule
        // panel.
        if (iTransform.name == "Help")
        {
            Help.Show();
            Help.Rule = this;
            IsClosed = true;
        }
    }

    public override void OnPostHide()
    {
        // True when either the draw count or the random flag now differs from the values seen at
        // OnPreShow.
        if (PlayerPrefs.GetInt("TourOf", 3) != tourOf || isRandom != (PlayerPrefs.GetInt("SolitaireRandom", 0) == 1))
        {
            // A restart costs 3 coins, the same amount RemoveCoin takes below.
            if (PlayerController.sInstance.GetCoin() >= 3)
            {
                CardGenerator.sInstance.Face.UseCoin.ShowPlaySolitaireInGame();
                // On Yes, a successful RemoveCoin(3) clears the saved game, shows the result panel
                // in new-game mode and sets IsNewGame on both result panels, so their ResultRoom
                // button starts a fresh game. On No, only a completion message appears. Either way
                // the dialog is hidden, and the new settings stay in PlayerPrefs.
                CardGenerator.sInstance.Face.UseCoin.Callback = delegate(GUIDialog dialog, GUIDialog.GUIDialogButton button)
                  {
                      if (button == GUIDialog.GUIDialogButton.Yes)
                      {
                          if (PlayerController.RemoveCoin(3))
                          {
                              PlayerPrefs.SetInt("SolitaireSave", 0);
                              CardGenerator.sInstance.ShowResult(true);
                              CardGenerator.sInstance.ResultDL.IsNewGame = true;
                              CardGenerator.sInstance.ResultL.IsNewGame = true;
                          }
                      }
                      else if (button == GUIDialog.GUIDialogButton.No)
                      {
                          GUIDialog.Show(null, GameString.GetString("SETTING_COMPLETE"),GUIDialog.GUIDialogButton.Ok, true);
                      }
                      CardGenerator.sInstance.Face.UseCoin.gameObject.SetActiveRecursively(false);
                  };




            }
            else
            {
                // Without 3 coins no restart is offered, but the changed settings remain saved.
                GUIDialog.Show(null, GameString.GetString("SETTING_COMPLETE"), GUIDialog.GUIDialogButton.Ok, true);
            }
        }
    }
}
