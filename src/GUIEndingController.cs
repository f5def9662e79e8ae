/*
 * Runs the ending sequence. A logo pops in, and a tap moves the logo, congratulation and thank-you
 * elements away and starts a fade-out. Each call to FadeOutCompleted switches to the next room,
 * marks it used, spawns that room's listed cats and fades back in. Update fades out again after 10
 * seconds. Once StateIndex is 6, the next timeout restores the GUI, sends the cats out, turns the
 * cat generator back on and destroys the controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EndingCatInfo
{
    /// <summary>
    /// One cat placed in an ending room, with its spawn position.
    /// </summary>
    public Vector3 position;
    public int CatId;
}

[Serializable]
public class RoomCatIdList
{
    public List<EndingCatInfo> CatList;
}

public class GUIEndingController : GUIPanel 
{
    public static GUIEndingController sInstance;
    public GameObject ScreenMask;
    public float IntervalTimespan;

    /// <summary>
    /// False until the logo finishes scaling in and again after the first tap, so the tap is
    /// handled once.
    /// </summary>
    public bool IsInputEnabled;
    /// <summary>
    /// The next room to show: FadeOutCompleted loads Room{StateIndex:00} and then increments it,
    /// and 6 ends the sequence at the next timeout.
    /// </summary>
    public int StateIndex;
    public GameObject Logo;
    public GameObject Conguratulation;
    public GameObject ThankYou;

    public List<RoomCatIdList> RoomIdList; 

    private void Awake()
    {
        sInstance = this;
    }

    void Start () 
    {
        FadeIn();
        ItemController.sInstance.UnEqipItem();
        GameManager.HideGUI();
        ScreenMask.SetActiveRecursively(false);
        Logo.gameObject.transform.localScale = Vector3.zero;
        iTween.ScaleTo(Logo.gameObject, iTween.Hash("scale", Vector3.one, "time", 1.0f, "easetype", iTween.EaseType.easeInOutBack,
                                                       "oncomplete", "TwStartFinished", "oncompletetarget", gameObject));

        // Removes all cats and stops the generator so that only the ending cats appear.
        CatGenerator.ClearAllCat();
        CatGenerator.sInstance.enabled = false;
        // Starts the 10-second timer that Update checks.
        IntervalTimespan = Time.time;
        IsInputEnabled = false;
        SoundController.PlaySE(SEClips.GAME_COMPLETE);
	}

    public void ToDestroy()
    {
        GameManager.ShowGUI();
        foreach (var aCat in CatGenerator.sInstance.CatList)
        {
            aCat.Outgoing();
        }
        CatGenerator.sInstance.enabled = true;
        StateIndex = 0;
        // Cleared before destruction so sInstance does not point at a destroyed controller.
        sInstance = null;
        Destroy(gameObject);
    }

    public override void Update()
    {
        base.Update();
        // After 10 seconds FadeOut is called on every frame until FadeOutCompleted resets the
        // timer; at StateIndex 6 the sequence ends instead.
        if ((Time.time - IntervalTimespan > 10))
        {
            if (StateIndex == 6)
            {
                ToDestroy();
                return;
            }
            FadeOut();

        }
    }

    public override void OnButtonPressed(Transform iTransform)
    {
        if (IsInputEnabled)
        {
            IsInputEnabled = false;
            iTween.ScaleTo(Logo.gameObject, iTween.Hash("scale", Vector3.zero, "time", 1.0f, "easetype", iTween.EaseType.easeInOutBack));
            iTween.MoveTo(Conguratulation.gameObject, iTween.Hash("position", new Vector3(0, 200, 0), "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack));
            iTween.MoveTo(ThankYou.gameObject, iTween.Hash("position", new Vector3(0, -300, 0), "time", 0.5f, "easetype", iTween.EaseType.easeInOutBack,
                                                               "oncompletetarget", gameObject, "oncomplete", "TwLogoFinished"));
        }

    }

    public void FadeOutCompleted()
    {
        GameManager.SwitchRoom(string.Format("Room{0:00}", StateIndex));
        // A new array clears every room flag before only the shown room is marked: StateIndex 1
        // loads Room01, sets RoomUse[0] and spawns the cats in RoomIdList[0].
        PlayerController.sInstance.RoomUse = new int[PlayerController.RoomCount];
        PlayerController.sInstance.RoomUse[StateIndex - 1] = 1;
        foreach (var aInfo in RoomIdList[StateIndex - 1].CatList)
        {
            CatGenerator.sInstance.GenerateEndingCat(aInfo.CatId, aInfo.position);
        }
        StateIndex++;
        FadeIn();
        IntervalTimespan = Time.time;
    }

    public void FadeOut()
    {
        // Both fades activate the screen mask and play a clip from this object's animation.
        ScreenMask.gameObject.active = true;
        animation.Play("EndingFadeOut");
  
    }

    public void FadeIn()
    {
        ScreenMask.gameObject.active = true;
        animation.Play("EndingFadeIn");

    }

    public void TwLogoFinished()
    {
        FadeOut();
    }

    public void TwStartFinished()
    {
        // Input opens only after the logo has scaled in.
        IsInputEnabled = true;
    }

    public override void OnEscape()
    {
    }
}
