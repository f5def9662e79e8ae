/*
 * Runs the two-step Solitaire tutorial overlay. Start hides the finger, shows the first message
 * and loops the border's alpha between 1 and 0.4 every 0.5 s. The first press of the Next button
 * shows the second message and bobs the finger. A second press initializes and starts a new game,
 * destroys the overlay and records that the tutorial is done.
 */
using UnityEngine;

public class GUISolitaireTutoPanel : GUIPanel
{
  public exSpriteBorder Border;
  public exSpriteFont BorderText;
  public exSpriteBorder BorderButton;
  public exSprite BorderButtonBack;

  public GameObject Finger;
  public exSpriteFont Message;
  public CardGenerator CardGenerator;

    void Start()
    {
        Finger.gameObject.active = false;
        Message.text = GameString.GetString("SOLITARIE_TUTO1");
        iTween.ValueTo(gameObject, iTween.Hash(
            "onUpdate", "UpdateColor",
            "from", 1,
            "to", 0.4,
            "looptype", iTween.LoopType.pingPong,
            "easetype",iTween.EaseType.linear,
            "time", 0.5
        ));
    }

    /// <summary>
    /// Receives the ping-pong tween value as alpha and keeps the border's RGB unchanged.
    /// </summary>
    void UpdateColor(float color)
    {
        Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, color);
    }

    public override void OnButtonPressed(Transform iTransform)
    {
        if (iTransform.name == "Next")
        {
            Message.text = GameString.GetString("SOLITARIE_TUTO2");
            // Renaming the pressed transform makes the same button take the Start branch on its
            // next press.
            iTransform.name = "Start";
            Finger.gameObject.active = true;
            iTween.MoveTo(Finger, iTween.Hash(
               "y", 30,
               "time", 0.5,
               "looptype", iTween.LoopType.pingPong,
               "easetype", iTween.EaseType.linear,
                "islocal",true
            ));
        }
        else if (iTransform.name == "Start")
        {
            
            CardGenerator.GameInit();
            // Unity's Destroy takes effect after the current frame, so the lines below still run.
            Destroy(gameObject);
            // Stores that the tutorial has been seen and clears the game's tutorial mode before
            // the new game starts.
            PlayerPrefs.SetInt("SolitarieTutorial", 1);
            CardGenerator.IsTutorial = false;
            CardGenerator.ResultNewGame();
        }
    }

    public override void OnEscape()
  {

  }
}
