/*
 * Loops a scale punch of 1.1 on this object every second, starting after one second.
 */
using UnityEngine;

public class NewIcon : MonoBehaviour
{


  void Start()
  {
    iTween.PunchScale(
        gameObject,
        iTween.Hash(
          "amount" , Vector3.one * 1.1f,
          "time" , 1.0f,
          "delay" , 1.0f,
          "looptype" , iTween.LoopType.loop
          )
        );

  }
}
