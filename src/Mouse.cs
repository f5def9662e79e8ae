/*
 * The mouse (the minesweeper's mine) that MineSweeperBlock instantiates from PrefabMouse when a
 * block with a mouse is opened or revealed. Show plays the named clip of its sprite animation.
 */
using UnityEngine;

public class Mouse : MonoBehaviour {
 public void Show (string clip) {
  GetComponent<exSpriteAnimation> ().Play (clip);
 }
}
