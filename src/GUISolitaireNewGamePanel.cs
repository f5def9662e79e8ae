/*
 * While any button other than Help is held, shrinks that button's Icon to 95% and shows Back at
 * the button's height plus 145. Release restores both.
 */
using UnityEngine;

public class GUISolitaireNewGamePanel : GUIPanel
{
    public GUISolitaireNewGameHelpPanel Help;
    public GameObject Back;

    public override void OnPreShow()
    {
        // Everything is reactivated on each show, then the Back highlight starts hidden.
        gameObject.SetActiveRecursively(true);
        Back.active = false;
    }

    public override void OnButtonDown(Transform iTransform)
    {
        if (iTransform.name != "Help")
        {
            iTransform.Find("Icon").localScale = Vector3.one * 0.95f;
            Back.active = true;
            Back.transform.localPosition = new Vector3(Back.transform.localPosition.x, iTransform.transform.localPosition.y + 145f, Back.transform.localPosition.z);
        }
    }

    public override void OnButtonUp(Transform iTransform)
    {
        if (iTransform.name != "Help")
        {
            iTransform.Find("Icon").localScale = Vector3.one;
            Back.active = false;
        }
    }
}
