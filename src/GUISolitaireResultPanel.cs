/*
 * Shows the end-of-game result for Solitaire, counting each stat label up from zero with iTween
 * value tweens whose onupdate callbacks write the text. Each Show overload first calls Initializ,
 * then starts staggered tweens and stores a CountUp closure that a tap on the background uses to
 * jump every label to its final value. When the double-point flag is on, the point label first
 * counts to half the score and OnCountUped then raises it to the full score. The ResultRoom button
 * starts a new game, plays the reward animation before returning, or returns at once, depending on
 * IsNewGame and mPoint. Show must run before any Background press, because that press calls
 * CountUp.
 */
using UnityEngine;
using System;

public class GUISolitaireResultPanel : GUIPanel
{
  public exSpriteFont GameTime;
  public exSpriteFont CardDrop;
  public exSpriteFont Hint;
  public exSpriteFont Bonus;
  public exSpriteFont Total;
  public exSpriteFont Point;
  public exSprite PointBackground;

  public CardGenerator CardGenerator;
  public bool IsNewGame;

  public GameObject DoublePoint;

  /// <summary>
  /// Assigned by each Show overload. It stops the running tweens and writes the final values, so a
  /// background tap skips the count-up.
  /// </summary>
  System.Action CountUp;
  /// <summary>
  /// Set by AnimateResult and cleared by Initializ, so each result spawns the reward star at most
  /// once.
  /// </summary>
  bool mIssuedResult = false;

  /// <summary>
  /// The full, undoubled score from the last Show; a value above zero makes ResultRoom play the
  /// reward animation.
  /// </summary>
  public int mPoint;

  /// <summary>
  /// Snapshot of CardGenerator.DoublePoint taken in Initializ; when true the first count-up target
  /// is halved.
  /// </summary>
  bool mDoublePoint;

  /// <summary>
  /// Set once OnCountUped has run, whether counting ended on its own or was skipped, so later
  /// background taps do nothing.
  /// </summary>
  bool mCountCuted;

  void Start()
  {
  }

  /// <summary>
  /// Reactivates the whole panel, zeroes every label, hides the double-point badge and resets the
  /// per-result flags; both Show overloads call it first.
  /// </summary>
  void Initializ()
  {
    gameObject.SetActiveRecursively(true);
    mIssuedResult = false;
    GameTime.text = "0";
    CardDrop.text = "0";
    Bonus.text = "0";
    Total.text = "0";
    Point.text = "0";
    Hint.text = "0";
    GameTime.gameObject.SetActiveRecursively(true);
    CardDrop.gameObject.SetActiveRecursively(true);
    Bonus.gameObject.SetActiveRecursively(true);
    Hint.gameObject.SetActiveRecursively(true);

    Total.gameObject.SetActiveRecursively(true);
    Point.gameObject.SetActiveRecursively(true);
    mPoint = 0;
    DoublePoint.gameObject.SetActiveRecursively(false);

    // The flag is copied here so that a change to CardGenerator.DoublePoint during the count-up
    // does not alter the halving.
    if (CardGenerator.DoublePoint)
    {
      mDoublePoint = true;
    }
    else
    {
      mDoublePoint = false;
    }

    mCountCuted = false;
  }

  public override void OnButtonPressed(Transform iTransform)
  {
    // Buttons are told apart only by their transform names.
    if (iTransform.name == "ResultStart")
    {
      CardGenerator.Reset();
    }
    else if (iTransform.name == "ResultRoom")
    {
      // Set when a coin-paid rule change asks for a restart. Clearing the flag on this panel and
      // on both result panels makes the next ResultRoom press on any of them go back to normal
      // handling.
      if (IsNewGame)
      {
        IsNewGame = false;
        global::CardGenerator.sInstance.ResultDL.IsNewGame = false;
        global::CardGenerator.sInstance.ResultL.IsNewGame = false;

        CardGenerator.ResultNewGame();
        gameObject.SetActiveRecursively(false);
      }
      else if (mPoint > 0)
      {
        // Repeated presses while the reward animation runs are ignored.
        if (mIssuedResult) { return; }
        AnimateResult();
      }
      else
      {
        // A zero or negative score skips the reward animation and returns at once.
        CardGenerator.ResultBack();
      }
    }
    else if (iTransform.name == "Close")
    {
      gameObject.SetActiveRecursively(false);
    }
    else if (iTransform.name == "Background")
    {
      // A tap on the background finishes the count-up immediately through the closure stored by
      // Show.
      CountUp();
    }
  }


  /// <summary>
  /// Spawns the RewardStar prefab one unit in front of the point label's grandparent, shows mPoint
  /// on it, then shrinks PointBackground's x scale to 0 over 0.5 s. The panel returns through
  /// AnimateResultFinish only when that tween completes.
  /// </summary>
  public void AnimateResult()
  {
    mIssuedResult = true;
    GameObject go = (GameObject)UnityEngine.Object.Instantiate(
        Resources.Load("Prefab/RewardStar"),
        Point.transform.parent.parent.position + Vector3.back,
        Quaternion.identity
        );

    go.GetComponent<RewardStar>().Score.text = mPoint.ToString();
    go.GetComponent<RewardStar>().AnimationStart();

    iTween.ScaleTo(PointBackground.gameObject, iTween.Hash(
        "scale", new Vector3(0, 1, 1),
        "time", 0.5f,
        "oncompletetarget", gameObject,
        "oncomplete", "AnimateResultFinish"
        ));
  }

  public void AnimateResultFinish()
  {
    CardGenerator.ResultBack();
  }

  /// <summary>
  /// Stagger with time 1 and delay 0.5: game time runs from 0 to 1 s, drops from 0.5 to 1.5 s,
  /// hints from 1.0 to 2.0 s and bonus from 1.5 to 2.5 s. Total and point run 4·1 − 3·0.5 = 2.5 s,
  /// so they finish together with the bonus.
  /// </summary>
  public void Show(float gameTime, int drop, int hint, int bonus, int point)
  {
    Initializ();
    float time = 1f;
    float moveCountDelay = 0.5f;
    iTween.ValueTo(gameObject, iTween.Hash(
        "onupdate", "UpdateGameTime",
        "from", 0,
        "to", gameTime,
        "time", time
    ));

    iTween.ValueTo(gameObject, iTween.Hash(
        "onupdate", "UpdateMoveCount",
        "from", 0,
        "to", drop,
        "time", time,
        "delay", moveCountDelay
    ));

    iTween.ValueTo(gameObject, iTween.Hash(
        "onupdate", "UpdateHint",
        "from", 0,
        "to", hint,
        "time", time,
        "delay", moveCountDelay * 2
    ));

    iTween.ValueTo(gameObject, iTween.Hash(
        "onupdate", "UpdateBonus",
        "from", 0,
        "to", bonus,
        "time", time,
        "delay", moveCountDelay * 3
    ));

    iTween.ValueTo(gameObject, iTween.Hash(
        "onupdate", "UpdateTotal",
        "from", 0,
        "to", drop + hint + bonus,
        "time", time * 4 - moveCountDelay * 3
    ));

    // Integer division: with double points, a score of 101 first counts to 50, and OnCountUped
    // later jumps it to 101. OnCountUped receives the full point value through oncompleteparams.
    iTween.ValueTo(gameObject, iTween.Hash(
        "onupdate", "UpdatePoint",
        "from", 0,
        "to", point / (mDoublePoint ? 2 : 1),
        "time", time * 4 - moveCountDelay * 3,
        "oncomplete", "OnCountUped",
        "oncompleteparams", point
    ));
    // The full score is stored, not the halved display value.
    mPoint = point;

    // The closure captures this call's arguments. iTween.Stop cancels the point tween's
    // oncomplete, so OnCountUped is called here by hand to finish the sequence.
    CountUp = delegate
      {
        if (!mCountCuted)
        {
          iTween.Stop(gameObject);
          UpdateGameTime(gameTime);
          UpdateMoveCount(drop);
          UpdateHint(hint);
          UpdateBonus(bonus);
          UpdateTotal(drop + hint + bonus);
          UpdatePoint(point / (mDoublePoint ? 2 : 1));
          OnCountUped(point);
        }
      };

    if (DoublePoint.active)
    {
      iTween.ScaleFrom(DoublePoint.gameObject, Vector3.one * 2f, 1);
    }
  }

  /// <summary>
  /// Shorter layout without hint and bonus. Total equals drop, and total and point run 2·1 − 0.5 =
  /// 1.5 s, ending with the drop tween (0.5 s delay plus 1 s).
  /// </summary>
  public void Show(float gameTime, int drop, int point)
  {
    Initializ();
    float time = 1f;
    float moveCountDelay = 0.5f;
    iTween.ValueTo(gameObject, iTween.Hash(
        "onupdate", "UpdateGameTime",
        "from", 0,
        "to", gameTime,
        "time", time
    ));

    iTween.ValueTo(gameObject, iTween.Hash(
        "onupdate", "UpdateMoveCount",
        "from", 0,
        "to", drop,
        "time", time,
        "delay", moveCountDelay
    ));

    iTween.ValueTo(gameObject, iTween.Hash(
        "onupdate", "UpdateTotal",
        "from", 0,
        "to", drop,
        "time", time * 2 - moveCountDelay * 1
    ));

    iTween.ValueTo(gameObject, iTween.Hash(
        "onupdate", "UpdatePoint",
        "from", 0,
        "to", point / (mDoublePoint ? 2 : 1),
        "time", time * 2 - moveCountDelay * 1,
        "oncomplete", "OnCountUped",
        "oncompleteparams", point
    ));

    // These rows come back on the next Initializ, because it reactivates the whole panel
    // recursively.
    Bonus.transform.parent.gameObject.SetActiveRecursively(false);
    Hint.transform.parent.gameObject.SetActiveRecursively(false);
    mPoint = point;

    CountUp = delegate
      {
        if (!mCountCuted)
        {
          iTween.Stop(gameObject);
          UpdateGameTime(gameTime);
          UpdateMoveCount(drop);
          UpdateTotal(drop);
          UpdatePoint(point / (mDoublePoint ? 2 : 1));
          OnCountUped(point);
        }
      };

    if (DoublePoint.active)
    {
      iTween.ScaleFrom(DoublePoint.gameObject, Vector3.one * 2f, 1);
    }
  }

  /// <summary>
  /// With double points, the badge appears after 0.5 s and scales down from 5× over 0.5 s. After 1
  /// s the point label jumps from half to full (time 0) and gets a scale punch. Integer halving
  /// means 101 jumps from 50 to 101.
  /// </summary>
  void OnCountUped(int point)
  {
    if (mDoublePoint)
    {
      Invoke("OnShowDoublePoint", 0.5f);

      iTween.ScaleFrom(
            DoublePoint.gameObject,
            iTween.Hash(
              "scale", Vector3.one * 5f,
              "time", 0.5f
            )
            );


      iTween.ValueTo(gameObject, iTween.Hash(
          "onupdate", "UpdatePoint",
          "from", point / 2,
          "to", point,
          "time", 0,
          "delay", 1
      ));

      iTween.PunchScale(Point.gameObject, iTween.Hash(
          "amount", Vector3.one * 2,
          "time", 1,
          "delay", 1
      ));
    }
    // Set on both paths, so CountUp becomes a no-op after this.
    mCountCuted = true;
  }

  /// <summary>
  /// Runs through Invoke 0.5 s later; the panel may have been closed by then, so the badge is shown
  /// only while the panel is active.
  /// </summary>
  void OnShowDoublePoint()
  {
    if (gameObject.active)
    {
      DoublePoint.gameObject.SetActiveRecursively(true);
    }
  }

  void UpdateGameTime(float value)
  {
    // Time formatting is shared with CardGenerator's static helper.
    GameTime.text = global::CardGenerator.FormatTime(value);
  }

  void UpdateMoveCount(int value)
  {
    UpdateText(CardDrop, value);
  }
  void UpdateHint(int value)
  {
    UpdateText(Hint, value);
  }

  void UpdateBonus(int value)
  {
    UpdateText(Bonus, value);
  }

  void UpdateTotal(int value)
  {
    UpdateText(Total, value);
  }

  void UpdatePoint(int value)
  {
    UpdateText(Point, value);
  }

  /// <summary>
  /// Shared by all integer counters; the tweened value arrives through the onupdate callbacks.
  /// </summary>
  void UpdateText(exSpriteFont sprite, int value)
  {
    sprite.text = value.ToString();
  }

  public override void OnEscape()
  {

  }
}
