/*
 * Plays a reward-star animation that ends by adding the number shown in Score to the player's
 * points. Each step starts the next through an iTween "oncomplete" callback given by method name:
 * AnimationStart, Started, ToMove, ToSlide, ToPunchScale, ToVanish, then ToDestroy. Renaming any
 * of these methods silently breaks the chain. Score.text must hold an integer, because ToVanish
 * and ToDestroy both parse it.
 */
using UnityEngine;

public class RewardStar : MonoBehaviour
{
    public exSpriteFont Score;

    public ParticleEmitter particle1;

    public ParticleEmitter particle2;

    void Start()
    {
    }
    
    public void AnimationStart()
    {
        // Starts almost invisible rather than at zero scale, then grows to full size in 0.3s.
        transform.localScale = Vector3.one * 0.001F;
        
        // 大きくする
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3F, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "Started"));
    }

    public void Started()
    {
        // The ping-pong punch keeps looping alongside the later moves until ToPunchScale stops
        // every tween on this object.
        iTween.PunchPosition(gameObject, iTween.Hash("amount", Vector3.up * 50.0F, "time", 1, "looptype", iTween.LoopType.pingPong));

         ToMove();
    }

    public void ToMove()
    {
        // Targets the point counter's height, with x set to 0 and z set to -10 so the star draws
        // in front of the scene.
        Vector3 point = GUIRoomFacePanel.sInstance.TextPoint.gameObject.transform.position;

        point.x = 0.0F;
        point.z = -10.0F;

        // キラリさん、どっかいっちゃいなー
        iTween.MoveTo(gameObject, iTween.Hash("position", point, "movetopath", false, "delay", 0.5F, "time", 1.0F, "easetype", iTween.EaseType.easeInBack, "oncomplete", "ToSlide"));

        SoundController.PlaySE(SEClips.REWARD_STAR_START);
    }

    public void ToSlide()
    {
        // The slide target is 80 units to the right of the point counter. The star shrinks to zero
        // while it moves there.
        Vector3 point = GUIRoomFacePanel.sInstance.TextPoint.gameObject.transform.position;

        point.x += 80.0F;
        point.z = -10.0F;

        iTween.PunchScale(gameObject, iTween.Hash("amount", 1.0F * Vector3.one, "time", 0.2F));

        // キラリさんどっかいっちゃいなー
        iTween.MoveTo(gameObject, iTween.Hash("position", point, "movetopath", false, "time", 0.5F, "easetype", iTween.EaseType.easeInBack, "oncomplete", "ToPunchScale"));

        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5F, "easetype", iTween.EaseType.easeInBack));

        SoundController.PlaySE(SEClips.REWARD_STAR);
    }

    public void ToPunchScale()
    {
        particle1.emit = false;
        particle2.emit = false;

        // Cancels the looping punch and any tween still running before the star grows back, so the
        // tweens do not fight each other.
        iTween.Stop(gameObject);
        
        iTween.ScaleTo(gameObject, iTween.Hash("scale", 1.0F * Vector3.one, "time", 1.0F, "delay", 0.3F, "oncomplete", "ToVanish", "easetype", iTween.EaseType.easeOutBack));
    }

    public void ToVanish()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5F, "easetype", iTween.EaseType.easeInBack));

        // The target total is the current points plus the star's score. For example, Point 100 and
        // Score "30" make the counter run from 100 to 130 over 1s through UpdateScore.
        int value = PlayerController.sInstance.Point + int.Parse(Score.text);

        iTween.ValueTo(gameObject, iTween.Hash("onupdate", "UpdateScore", "from", PlayerController.sInstance.Point, "to", value, "time", 1.0F, "oncomplete", "ToDestroy"));
    }

    public void UpdateScore(int value)
    {
        GUIRoomFacePanel.sInstance.TextPoint.text = value.ToString();
    }

    public void ScoreUpdate()
    {
    }

    public void ToDestroy()
    {
        // The displayed count only animates. The real points are added here, after the count-up
        // has finished.
        PlayerController.AddPoint(int.Parse(Score.text));
        Destroy(gameObject);
    }
}
