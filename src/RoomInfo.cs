/*
 * Controls one room entry in the room menu. Its three display states, in use, usable or
 * obtainable, set the Setting and Buy flags and pick a frame for the shared use button. The room
 * name and message strings are looked up from keys built from this GameObject's name.
 */
using UnityEngine;

public class RoomInfo : MonoBehaviour
{
    [System.NonSerialized]
    public int Index;

    public int Price;

    public GUIRoomRoomPanel GUIRoomRoomPanel;

    public GameObject Image;

    public GameObject Lock;

    public bool Setting;

    public bool Buy;

    public void ShowUse()
    {
        Setting = false;

        Buy = true;

        // Frame 0 means bought but not in use. The button stays clickable.
        ChangeImage(0);
    }

    public void ShowGet(bool enable)
    {
        Setting = false;

        Buy = false;

        // Frame 1 is shown when the room can be obtained and frame 3 when it cannot. Frame 3 also
        // disables the button.
        ChangeImage(enable == true ? 1 : 3);
    }

    public void ShowUsing()
    {
        Setting = true;

        Buy = true;

        ChangeImage(2);

        // Moves the speech balloon horizontally over this entry and keeps its y and z.
        GUIRoomRoomPanel.Fukidashi.position = new Vector3(transform.position.x, GUIRoomRoomPanel.Fukidashi.position.y, GUIRoomRoomPanel.Fukidashi.position.z);
    }

    private void ChangeImage(int index)
    {
        exSprite sprite = GUIRoomRoomPanel.ButtonRoomUse.GetComponent<exSprite>();

        exSpriteAnimation anime = GUIRoomRoomPanel.ButtonRoomUse.GetComponent<exSpriteAnimation>();

        // The frame is taken from the default animation's frame list by index instead of playing
        // the animation.
        sprite.SetSprite(anime.defaultAnimation.frameInfos[index].atlas, anime.defaultAnimation.frameInfos[index].index);

        // Frames 2 (in use) and 3 (unavailable) turn off the button's collider so it cannot be
        // pressed.
        GUIRoomRoomPanel.ButtonRoomUse.collider.enabled = (index != 2 && index != 3);

        UpdateContents();

        Image.gameObject.active = true;
    }

    public void UpdateContents()
    {
        // Keys use the upper-cased object name, so an object named "Room02" reads
        // "ROOM_NAME_ROOM02" and "ROOM_MESSAGE_ROOM02".
        GUIRoomRoomPanel.Name.text = GameString.GetString("ROOM_NAME_" + this.name.ToUpper());

        exSpriteFont firstMessage = GUIRoomRoomPanel.Message[0];

        string message = GameString.GetString("ROOM_MESSAGE_" + this.name.ToUpper());

        // Both message fields get the same localized text.
        GUIRoomRoomPanel.Message[1].text = message;

        firstMessage.text = message;

        GUIRoomRoomPanel.Pt.text = Price.ToString() + "pt";
    }
}
