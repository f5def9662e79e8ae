/*
 * Plays background music and sound effects through static methods that use the instance stored in
 * Awake, so nothing may call them before that Awake has run. Each kind of sound can be switched
 * off globally. An effect is skipped when it is the same effect as the previous one and was
 * started within SEPlayDeltaTime, and vibration is limited to once per 0.3s.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public AudioSource BGMPlayer;

    public AudioSource CATPlayer;

    public AudioClip BGMClip;

    public AudioClip[] SEList;

    private static SoundController sInstance;

    // SECLip の連続再生防止
    private static float mLastPlayedTime = 0.0F;
    /// <summary>
    /// The last effect played by either PlaySE overload. The two overloads share this and the time
    /// above.
    /// </summary>
    private static SEClips previousSE;

    public static float mVibeTime = 0.0F;

    public float SEPlayDeltaTime = 0.5F;

    //SEの有効無効
    public static bool sIsSEEnabled = true;

    //	BGMの有効無効
    public static bool sIsBGMEnabled = true;

    void Awake()
    {
        sInstance = this;
    }

    void Start()
    {
        PlayBGM(BGMClips.MAIN);

        // sInstance.audio is the AudioSource on this GameObject, which PlaySE without a pitch
        // uses.
        sInstance.audio.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
    }
    public static void SetAudioConfig(bool iSEEnabled, bool iBGMEnabled)
    {
        SoundController.sIsSEEnabled = iSEEnabled;
        SoundController.sIsBGMEnabled = iBGMEnabled;
    }

    public static void Vibe()
    {
        // Calls closer than 0.3s apart are ignored.
        if ((Time.time - mVibeTime) > 0.3F)
        {
            Handheld.Vibrate();
            mVibeTime = Time.time;
        }
    }

    public static void PlayBGM(BGMClips clipIndex)
    {
        if (sIsBGMEnabled == false) {
            return;
        }

        // The previous clip is stopped and unloaded before the new one loads from Resources at
        // "Sound/" plus the enum name.
        sInstance.BGMPlayer.Stop();

        if (sInstance.BGMClip != null)
        {
            Resources.UnloadAsset(sInstance.BGMClip);
        }

        sInstance.BGMClip = (AudioClip)Resources.Load("Sound/" + clipIndex.ToString());

        sInstance.BGMPlayer.clip = sInstance.BGMClip;

        sInstance.BGMPlayer.Play();
    }

    public static void PlayStageBGM()
    {
    }

    public static void StopBGM()
    {
        sInstance.BGMPlayer.Stop();
    }

    public static void PlaySE(SEClips index)
    {
        if (sIsSEEnabled == false) {
            return;
        }

        // The same effect within SEPlayDeltaTime (0.5s by default) is skipped, while a different
        // effect always plays.
        if (previousSE == index && ((Time.time - mLastPlayedTime) < sInstance.SEPlayDeltaTime))
        {
            return;
        }

        // Resets the pitch, because this source is shared by all effects played here.
        sInstance.audio.pitch = 1;

        mLastPlayedTime = Time.time;
        previousSE = index;

        sInstance.audio.PlayOneShot(sInstance.SEList[(int)index]);
    }

    public static void PlaySE(SEClips index,float Pitch)
    {
        if (sIsSEEnabled == false) {
            return;
        }

        if (previousSE == index && ((Time.time - mLastPlayedTime) < sInstance.SEPlayDeltaTime))
        {
            return;
        }


        // The effect plays on CATPlayer at the given pitch, separate from the main effect source.
        sInstance.CATPlayer.pitch = Pitch;

        mLastPlayedTime = Time.time;
        previousSE = index;

        sInstance.CATPlayer.PlayOneShot(sInstance.SEList[(int)index]);
    }
}
