/*
 * Toggles sound effects and music through SoundController's static flags. Each toggle saves the
 * game and redraws its button. OnEnable syncs both buttons with the current flags every time the
 * panel is enabled.
 */
using UnityEngine;

public class GUIRoomSubMenuSettingPanel : GUIPanel
{
    public Transform SE;
    public Transform BGM;
    void OnEnable()
    {
        SetButtonState(SE, SoundController.sIsSEEnabled);
        SetButtonState(BGM, SoundController.sIsBGMEnabled);
    }

    public override void OnButtonPressed(Transform iTransform)
    {
        if (iTransform.name == "SE")
        {
            SoundController.sIsSEEnabled = !SoundController.sIsSEEnabled;
            PlayerController.SaveGame();
            SetButtonState(iTransform, SoundController.sIsSEEnabled);

            // The click sound plays only in the branch that has just turned effects on.
            if (SoundController.sIsSEEnabled)
            {
                SoundController.PlaySE(SEClips.BUTTON_CLICK);
            }
        }
        else if (iTransform.name == "BGM")
        {
            SoundController.sIsBGMEnabled = !SoundController.sIsBGMEnabled;
            // Music starts or stops at once to match the new flag, before the setting is saved.
            if (SoundController.sIsBGMEnabled)
            {
                SoundController.PlayBGM(BGMClips.MAIN);
            }
            else
            {
                SoundController.StopBGM();
            }
            PlayerController.SaveGame();

            SetButtonState(iTransform, SoundController.sIsBGMEnabled);
        }
    }

    /// <summary>
    /// Shows frame 1 of the button's default animation when enabled and frame 0 when disabled. The
    /// transform needs both an exSprite and an exSpriteAnimation.
    /// </summary>
    void SetButtonState(Transform iTransform, bool enable)
    {
        exSprite sprite = iTransform.GetComponent<exSprite>();
        exSpriteAnimClip.FrameInfo frame = iTransform.GetComponent<exSpriteAnimation>().defaultAnimation.frameInfos[enable ? 1 : 0];
        sprite.SetSprite(frame.atlas, frame.index);
    }
    public override void OnEscape()
    {
        
    }
}
