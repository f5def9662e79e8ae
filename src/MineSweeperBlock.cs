/*
 * Represents one cell of a minesweeper grid as a Unity component: it holds the cell's mine, flag,
 * opened and neighbour-count state, and turns changes to that state into sprites, iTween
 * animations and sounds. The grid owner sets Index, IsMine and MineCount, then calls Open, SetFlag
 * or OpenFailed. Initializ returns the cell to a hidden default so it can be reused. Open on a
 * cell whose MineCount is 0 asks MineSweeperController.sInstance to open each neighbour inside the
 * grid. Flags are spawned prefabs held in mFlag and are destroyed through OnComplete.
 */
using UnityEngine;
using System.Collections;

public class MineSweeperBlock : MonoBehaviour {
 public GameObject PrefabMouse;
 public GameObject PrefabFlag;

 /// <summary>
 /// Digit sprite found under the child named Number; it stays hidden until ShowNumber picks a frame
 /// for MineCount.
 /// </summary>
 exSpriteAnimation mNumber;

 public bool IsOpened;
 public bool IsMine;
 /// <summary>
 /// Row-major grid position, where col = Index % Width and row = Index / Width; Initializ sets it
 /// to -1.
 /// </summary>
 public int Index;
 public int MineCount;

 /// <summary>
 /// Current flag instance, or null. Its first child stays hidden until OpenFailed shows it on a
 /// flagged block that holds no mine.
 /// </summary>
 exSpriteAnimation mFlag;
 /// <summary>
 /// Mouse instance, created lazily by Open or OpenFailed and reused on later calls.
 /// </summary>
 GameObject mMouse;

 public GameObject Ana;
 public bool IsFlagged;
 public bool IsDisabled;

 void Awake () {
  mNumber = transform.Find ("Number").GetComponentInChildren<exSpriteAnimation> ();
  mNumber.gameObject.active = false;
 }

 /// <summary>
 /// 初期化
 /// </summary>
 public void Initializ () {
  // Deactivates the whole hierarchy, then resets every state field so the next setup starts from
  // defaults.
  gameObject.SetActiveRecursively (false);
  IsOpened = false;
  IsFlagged = false;
  IsMine = false;
  IsDisabled = true;
  Index = -1;
  MineCount = 0;
  mNumber.gameObject.active = false;
  // Removes any flag at once, without the falling animation.
  if (mFlag != null) Destroy (mFlag.gameObject);
  Destroy (mMouse);
  Destroy (Ana);
  collider.enabled = true;
 }

 /// <summary>
 /// フラグを立てる
 /// </summary>
 /// <param name="iFlag">I flag.</param>
 public void SetFlag (bool iFlag, bool playAnimation = true, float left = 0) {
  if (iFlag) {
   // Punches the controller's MouseIcon upward whenever a flag is placed.
   iTween.PunchPosition (MineSweeperController.sInstance.MouseIcon, Vector3.up * 10, 0.5f);
   // Any existing flag is destroyed before mFlag is replaced, so only one flag instance stays
   // attached.
   if (mFlag != null) {
    OnComplete ();
   }

   IsFlagged = iFlag;
   mFlag = ((GameObject)Instantiate (PrefabFlag)).GetComponent<exSpriteAnimation> ();
   mFlag.transform.GetChild (0).gameObject.active = false;
   mFlag.transform.parent = transform;
   mFlag.transform.localPosition = Vector3.back;
   mFlag.Play ("Flag");
   SoundController.PlaySE (SEClips.MINE_PON);
  } else if (mFlag != null) {
   IsFlagged = iFlag;
   Vector3[] paths = new Vector3[3];
   int tempRandom = Random.Range (0, 2);
   // The sign of left picks the side the flag flies toward. The path pulls the flag 200 units
   // toward the camera, arcs it up 40 to 60 units, then drops it 800 units.
   if (left < 0) {
    paths [0] = mFlag.transform.position;
    paths [0].z -= 200;
    mFlag.transform.position = paths [0];
    paths [1] = paths [0];
    paths [1].x += Random.Range (40, 100);
    paths [1].y += Random.Range (40, 60);
    paths [2] = paths [1];
    paths [2].x += Random.Range (40, 110);
    paths [2].y -= 800;
   } else {
    paths [0] = mFlag.transform.position;
    paths [0].z -= 200;
    mFlag.transform.position = paths [0];
    paths [1] = paths [0];
    paths [1].x += Random.Range (-40, -100);
    paths [1].y += Random.Range (40, 60);
    paths [2] = paths [1];
    paths [2].x += Random.Range (-40, -110);
    paths [2].y -= 800;
   }

   iTween.RotateBy (mFlag.gameObject, Vector3.forward * 5, 5);
   // When the one-second move ends, iTween calls OnComplete on this block, which destroys the
   // flag.
   iTween.MoveTo (mFlag.gameObject, iTween.Hash ("easetype", iTween.EaseType.linear,
                      "islocal", false,
                      "path", paths,
                      "time", 1f,
                      "oncomplete", "OnComplete",
                      "oncompletetarget", gameObject));
   SoundController.PlaySE (SEClips.MINE_FLAG);
  }
 }

 public void UpdateCoror (Color color) {

 }

 /// <summary>
 /// Also called directly by SetFlag to drop an existing flag; it expects mFlag to be set.
 /// </summary>
 public void OnComplete () {
  Destroy (mFlag.gameObject);
 }

 /// <summary>
 /// 鍵を開けるのに失敗する
 /// </summary>
 public void OpenFailed () {
  // Already-opened blocks are skipped, so each block is revealed at most once here.
  if (!IsOpened) {
   IsOpened = true;
   if (IsMine) {
    // A flagged mine keeps its flag and spawns no mouse.
    if (!IsFlagged) {
     if (mMouse == null) {
      mMouse = (GameObject)Instantiate (PrefabMouse);
     }
     mMouse.transform.parent = transform;
     mMouse.transform.localPosition = Vector3.zero + Vector3.back * 20;
     mMouse.gameObject.SetActiveRecursively (true);
     mMouse.GetComponent<Mouse> ().Show ("MouseOuting");
     gameObject.active = false;
    }
   } else {
    // On a block with no mine, a flag shows its hidden first child.
    if (IsFlagged) {
     mFlag.transform.GetChild (0).gameObject.active = true;
    } else {
     ShowNumber ();
    }
   }
  }
 }

 void ShowNumber () {
  // MineCount values 0 and 9 show no digit. Any other value uses frame MineCount - 1 of the
  // default clip, so MineCount 3 takes frame 2.
  if (MineCount != 0 && MineCount != 9) {
   mNumber.gameObject.active = true;
   exSpriteAnimClip.FrameInfo frame = mNumber.defaultAnimation.frameInfos [MineCount - 1];
   mNumber.GetComponent<exSprite> ().SetSprite (frame.atlas, frame.index);
  }
  gameObject.active = false;
 }

 /// <summary>
 /// 鍵を開ける
 /// </summary>
 public void Open () {
  // Flagged blocks cannot be opened; the flag has to be cleared first.
  if (IsFlagged) {
   return;
  }

  IsOpened = true;
  ShowNumber ();
  if (IsMine) {
   if (mMouse == null) {
    mMouse = (GameObject)Instantiate (PrefabMouse);
   }
   mMouse.transform.parent = transform;
   mMouse.gameObject.SetActiveRecursively (true);
   mMouse.GetComponent<Mouse> ().Show ("MouseOut");
   mMouse.transform.localPosition = Vector3.zero + Vector3.back * 200;
   // Opening a mine shakes the main camera for one second and plays the bomb sound.
   iTween.ShakePosition (Camera.mainCamera.gameObject, new Vector3 (5, 5, 0), 1f);
   SoundController.PlaySE (SEClips.MINE_BOMB);
  } else {
   SoundController.PlaySE (SEClips.MINE_OPEN);
  }

  Hashtable tempArg = new Hashtable ();
  tempArg ["amount"] = 1.1f * Vector3.one;
  tempArg ["time"] = 0.2f;
  iTween.PunchScale (gameObject, tempArg);

  // An empty cell requests each of its neighbours through the controller, with Size.x as width and
  // Size.y as height.
  if (MineCount == 0) {
   int Width = (int)MineSweeperController.sInstance.CurrentLevel.Size.x;
   int Height = (int)MineSweeperController.sInstance.CurrentLevel.Size.y;
   int col = Index % Width;
   int row = Index / Width;
   // Interior column. For example, with Width 10 and Index 23 (col 3, row 2), the requested blocks
   // are 12, 13, 14, 22, 24, 32, 33 and 34.
   if (col > 0 && col < Width - 1) {
    if (row > 0 && row < Height - 1) {
     MineSweeperController.sInstance.BlockOpen (Index - Width - 1);
     MineSweeperController.sInstance.BlockOpen (Index - Width);
     MineSweeperController.sInstance.BlockOpen (Index - Width + 1);
     MineSweeperController.sInstance.BlockOpen (Index - 1);
     MineSweeperController.sInstance.BlockOpen (Index + 1);
     MineSweeperController.sInstance.BlockOpen (Index + Width - 1);
     MineSweeperController.sInstance.BlockOpen (Index + Width);
     MineSweeperController.sInstance.BlockOpen (Index + Width + 1);
    } else if (row == 0) {
     MineSweeperController.sInstance.BlockOpen (Index - 1);
     MineSweeperController.sInstance.BlockOpen (Index + 1);
     MineSweeperController.sInstance.BlockOpen (Index + Width - 1);
     MineSweeperController.sInstance.BlockOpen (Index + Width);
     MineSweeperController.sInstance.BlockOpen (Index + Width + 1);
    } else if (row == Height - 1) {
     MineSweeperController.sInstance.BlockOpen (Index - 1);
     MineSweeperController.sInstance.BlockOpen (Index + 1);
     MineSweeperController.sInstance.BlockOpen (Index - Width - 1);
     MineSweeperController.sInstance.BlockOpen (Index - Width);
     MineSweeperController.sInstance.BlockOpen (Index - Width + 1);
    }
   } else if (col == 0) {
    if (row == 0) {
     MineSweeperController.sInstance.BlockOpen (Index + Width + 1);
     MineSweeperController.sInstance.BlockOpen (Index + Width);
    } else if (row == Height - 1) {
     MineSweeperController.sInstance.BlockOpen (Index - Width + 1);
     MineSweeperController.sInstance.BlockOpen (Index - Width);
    } else {
     MineSweeperController.sInstance.BlockOpen (Index + Width + 1);
     MineSweeperController.sInstance.BlockOpen (Index + Width);
     MineSweeperController.sInstance.BlockOpen (Index - Width + 1);
     MineSweeperController.sInstance.BlockOpen (Index - Width);
    }
    MineSweeperController.sInstance.BlockOpen (Index + 1);
   } else if (col == Width - 1) {
    if (row == 0) {
     MineSweeperController.sInstance.BlockOpen (Index + Width - 1);
     MineSweeperController.sInstance.BlockOpen (Index + Width);
    } else if (row == Height - 1) {
     MineSweeperController.sInstance.BlockOpen (Index - Width - 1);
     MineSweeperController.sInstance.BlockOpen (Index - Width);
    } else {
     MineSweeperController.sInstance.BlockOpen (Index + Width - 1);
     MineSweeperController.sInstance.BlockOpen (Index + Width);
     MineSweeperController.sInstance.BlockOpen (Index - Width - 1);
     MineSweeperController.sInstance.BlockOpen (Index - Width);
    }
    MineSweeperController.sInstance.BlockOpen (Index - 1);
   }
  }
 }
}
