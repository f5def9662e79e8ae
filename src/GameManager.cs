/*
 * Holds the scene-wide singleton that moves play between the main room and the two mini-games.
 * Opening a game pauses the cats, instantiates its prefab and slides it up from y −775 over 0.5 s
 * while the tapped button follows it. When the slide ends, the game starts and the main room is
 * suspended. The game's OnBack delegate resumes the main room, slides the prefab back down and
 * destroys it when that slide ends. The class also replaces the current room prefab, and restores
 * or keeps audio muted after the app is paused.
 */
using UnityEngine;
public class GameManager : MonoBehaviour
{
  //=========================================================================================
  // 정적 멤버
  //=========================================================================================
  public static GameManager sInstance;

  //=========================================================================================
  // 프레팹
  //=========================================================================================
  public GameObject Solitaire;
  public GameObject MineSweeper;

  /// <summary>
  /// Set to SOLITAIRE or MINE_SWEEPER when a game opens and back to MAIN by ResumeMainGame.
  /// </summary>
  public GameState State;
  /// <summary>
  /// Prefab references are held only while a game is open and are cleared after it is destroyed.
  /// </summary>
  private GameObject mSolitairePrefab;
  private GameObject mMineSweeperPrefab;

  public GameObject GameMain;

  public int PlaySolitaireCoin = 1;
  public int PlayMineSweeperCoin = 1;

  public bool SoritarieTutorial;
  public bool MineSweeperTutorial;

  /// <summary>
  /// Set by OnApplicationPause; Update keeps polling the native sound flag while it is true.
  /// </summary>
  bool mAppPause;

  void Awake()
  {
    // Set in Awake so the static helpers work from other objects' Start methods. The frame rate is
    // capped at 30.
    sInstance = this;
    Application.targetFrameRate = 30;
  }

  void Start()
  {
    SoundController.PlayBGM( BGMClips.MAIN );
    // Each room marked 1 in RoomUse is loaded, named with two digits (index 0 gives "Room01").
    // Every SwitchRoom replaces the previous room, so the last marked room stays.
    for ( int i = 0; i < PlayerController.sInstance.RoomUse.Length; i++ )
    {
      if ( PlayerController.sInstance.RoomUse[i] == 1 )
      {
        if ( PlayerController.sInstance.PlayedOnce == true ) GameManager.SwitchRoom( string.Format( "Room{0:00}", i + 1 ) );
      }
    }

    if ( PlayerController.sInstance.PlayedOnce == true ) Native.RequestInviteCheck();

    FacebookAndroid.init("YOUR_FACEBOOK_APP_ID");

  }

  void Update()
  {
    // The app stays muted after a pause until the native sound flag reads 0; then sound is
    // restored and polling stops.
    if ( true == mAppPause )
    {
      if (Native.getSoundResume() == 0) {
        AudioListener.pause = false;
        AudioListener.volume = 1.0f;
        mAppPause = false;
      }
      else {
        AudioListener.pause = true;
        AudioListener.volume = 0.0f;
        mAppPause = true;
      }
    }
  }

  void OnApplicationPause( bool Paused )
  {
    // Only the pause is handled here; resuming is left to Update.
    if (Paused == true) {
      mAppPause = true; 
    }
  }

  //=========================================================================================
  // 솔리테어 관련 메소드
  //=========================================================================================

  public static void ShowSolitaire( Transform iTransform )
  {
    GameManager.sInstance.mShowSolitaire( iTransform );
  }

  private void mShowSolitaire( Transform iTransform )
  {
    // Unused assets are unloaded before the game prefab loads, to free memory.
    CatGenerator.PauseAllCats();

    Resources.UnloadUnusedAssets();
    mSolitairePrefab = ( GameObject )Resources.Load( "Prefab/Solitaire" );
    SoundController.PlayBGM(BGMClips.SOLITAIRE);

    Solitaire = ( GameObject )Object.Instantiate( mSolitairePrefab );
    // The room face panel's coin dialog is shared with the Solitaire face, where the rule panel
    // uses it.
    Solitaire.GetComponent<CardGenerator>().Face.UseCoin = GUIRoomFacePanel.sInstance.UseCoin;

    // MoveFrom starts the prefab at y −775 and moves it to its placed position. Every frame
    // GameSolitaireIning repositions the tapped button, and on completion GameSolitaireInComplete
    // starts the game.
    iTween.MoveFrom(
      Solitaire,
      iTween.Hash(
        "y", -775,
        "time", 0.5f,
        "oncomplete", "GameSolitaireInComplete",
        "oncompletetarget", gameObject,
        "easeType", iTween.EaseType.linear,
        "onupdate", "GameSolitaireIning",
        "onupdatetarget", gameObject,
        "onupdateparams", iTransform
      )
    );

    // Deleting SolitaireSave on exit means the next opening does not load a saved game. The button
    // transform is passed on so the out-completion callback can reset it.
    Solitaire.GetComponent<CardGenerator>().OnBack = delegate()
      {
        PlayerPrefs.DeleteKey( "SolitaireSave" );
          ResumeMainGame();
          SoundController.PlayBGM( BGMClips.MAIN );

          iTween.MoveTo(
          Solitaire,
          iTween.Hash(
            "y", -775,
            "time", 0.5f,
            "oncomplete", "GameSolitaireOutComplete",
            "oncompletetarget", gameObject,
            "oncompleteparams", iTransform,
            "easeType", iTween.EaseType.linear,
            "onupdate", "GameSolitaireIning",
            "onupdatetarget", gameObject,
            "onupdateparams", iTransform
          )
        );
      };


    // The state is set before SaveGame so the saved data reflects the open game.
    State = GameState.SOLITAIRE;
    PlayerController.SaveGame();

  }

  public void GameSolitaireInComplete()
  {
    Solitaire.SendMessage( "GameStart" );

    // The main room is hidden only after the slide-in, so it stays visible behind the moving
    // panel.
    SuspendMainGame();
  }

  public void GameSolitaireOutComplete( System.Object pa )
  {
    // The parameter is the button transform passed as oncompleteparams.
    Transform iTransform = ( Transform )pa;
    UnityEngine.Object.Destroy( Solitaire );
    Resources.UnloadUnusedAssets();
    Solitaire = null;
    mSolitairePrefab = null;
    // Puts the button back at its resting local y of −58 after the panel is gone.
    iTransform.localPosition = new Vector3( iTransform.localPosition.x, -58, iTransform.localPosition.z );
  }

  public void GameSolitaireIning( System.Object pa )
  {
    Transform iTransform = ( Transform )pa;
    // Keeps the button 440 units above the panel in world space. Once its local y falls below −30,
    // it snaps to −58 and stays at rest.
    iTransform.position = new Vector3( iTransform.position.x, ( 440 + Solitaire.transform.position.y ), iTransform.position.z );
    if ( iTransform.localPosition.y < -30 ) iTransform.localPosition = new Vector3( iTransform.localPosition.x, -58, iTransform.localPosition.z );
  }


  //=========================================================================================
  // 지뢰찾기 관련 메소드
  //=========================================================================================

  public static void ShowMineSweeper( Transform iTransform )
  {
    GameManager.sInstance.mShowMineSweeper( iTransform );
  }

  private void mShowMineSweeper( Transform iTransform )
  {
    CatGenerator.PauseAllCats();

    mMineSweeperPrefab = ( GameObject )Resources.Load( "Prefab/MineSweeper" );
      SoundController.PlayBGM(BGMClips.MINE);

      MineSweeper = ( GameObject )Object.Instantiate( mMineSweeperPrefab );
	  // A saved game loads directly and hides the new-game panel. A first run, or the tutorial
	  // flag, hides that panel and starts the tutorial. Otherwise the new-game panel stays
	  // visible.
	  if (PlayerPrefs.GetInt("MineSweeperSave", 0) == 1) {
		  MineSweeper.transform.Find("GUIPanelManager/MineSweeperNewGame").gameObject.SetActiveRecursively(false);
		  MineSweeper.transform.Find("Border/MineSweeper").SendMessage("GameLoadRun");
	  }
    else if ( 0 == PlayerPrefs.GetInt( "MineSweeperTutorial", 0 ) || true == MineSweeperTutorial )
    {
      MineSweeper.transform.Find( "GUIPanelManager/MineSweeperNewGame" ).gameObject.SetActiveRecursively( false );
      MineSweeper.transform.Find( "Border/MineSweeper" ).SendMessage( "InitTutorial" );
    }

    // Looks up the face panel by name in the panel manager and gives it the shared coin dialog.
    GUIMineSweeperFace face = ((GUIMineSweeperFace)GUIPanelManager.GetPanel("MineSweeperFace"));

    face.UseCoin = GUIRoomFacePanel.sInstance.UseCoin;

    iTween.MoveFrom(
      MineSweeper,
      iTween.Hash(
        "y", -775,
        "time", 0.5f,
        "oncomplete", "GameMineSweeperInComplete",
        "oncompletetarget", gameObject,
        "easeType", iTween.EaseType.linear,
        "onupdate", "GameMineSweeperIning",
        "onupdatetarget", gameObject,
        "onupdateparams", iTransform
      )
    );


    // Deleting MineSweeperSave on exit means the next opening starts fresh.
    MineSweeper.GetComponentInChildren<MineSweeperController>().OnBack = delegate()
    {
        PlayerPrefs.DeleteKey("MineSweeperSave");
        ResumeMainGame();
      SoundController.PlayBGM( BGMClips.MAIN );

      iTween.MoveTo(
      MineSweeper,
          iTween.Hash(
            "y", -775,
            "time", 0.5f,
            "oncomplete", "GameMineSweeperOutComplete",
            "oncompletetarget", gameObject,
            "oncompleteparams", iTransform,
            "easeType", iTween.EaseType.linear,
            "onupdate", "GameMineSweeperIning",
            "onupdatetarget", gameObject,
            "onupdateparams", iTransform
          )
        );
    };
    State = GameState.MINE_SWEEPER;
    PlayerController.SaveGame();

  }

  public void GameMineSweeperIning( System.Object pa )
  {
    Transform iTransform = ( Transform )pa;

    // Same follow logic as Solitaire, with an offset of 430 and a resting local y of −60.
    iTransform.position = new Vector3( iTransform.position.x, ( 430 + MineSweeper.transform.position.y ), iTransform.position.z );
    if ( iTransform.localPosition.y < -30 ) iTransform.localPosition = new Vector3( iTransform.localPosition.x, -60, iTransform.localPosition.z );
  }

  private void GameMineSweeperInComplete()
  {
	  // When a saved game was loaded at opening, GameStart is skipped so the loaded board is kept.
	  if (PlayerPrefs.GetInt("MineSweeperSave", 0) != 1) {
		  MineSweeper.transform.Find("Border/MineSweeper").SendMessage("GameStart");
	  }
    SuspendMainGame();
  }

  private void GameMineSweeperOutComplete( System.Object pa )
  {
    Transform iTransform = ( Transform )pa;
    // The game object is destroyed before unloading, so its assets can count as unused.
    UnityEngine.Object.Destroy( MineSweeper );
    MineSweeper = null;
    Resources.UnloadUnusedAssets();
    mMineSweeperPrefab = null;
    iTransform.localPosition = new Vector3( iTransform.localPosition.x, -60, iTransform.localPosition.z );
  }

	//=========================================================================================
	// 메인 게임 화면 복구/종료
	//=========================================================================================

  public static void ResumeMainGame()
  {
    // Undoes SuspendMainGame: clears items, forces a GC, reactivates the main room, cats and face
    // panel, and sets the state to MAIN. It also reruns the face panel's Start and lets the cat
    // generator spawn after a game.
    ItemController.sInstance.ClearItems();
    System.GC.Collect();
    GameManager.sInstance.GameMain.SetActiveRecursively( true );
    CatGenerator.ResumeAllCats();
    GUIPanelManager.GetPanel( "GUIRoomFacePanel" ).gameObject.SetActiveRecursively( true );
    GameManager.sInstance.State = GameState.MAIN;
    GUIRoomFacePanel.sInstance.Start();

    CatGenerator.sInstance.GenerateAfterGame();

    // With no item selected (index −1), the item icon and its speech bubble are hidden.
    if ( null != PlayerController.sInstance && -1 == PlayerController.sInstance.SelectedItemIndex )
    {
      ItemController.sInstance.ItemIcon.transform.gameObject.active = false;
      ItemController.sInstance.Fukidashi.transform.gameObject.active = false;
    }
  }

  public static void SuspendMainGame()
  {
    // Hides the main room and face panel while a mini-game covers the screen.
    ItemController.sInstance.ClearItems();
    GameManager.sInstance.GameMain.SetActiveRecursively( false );
    GUIPanelManager.GetPanel( "GUIRoomFacePanel" ).gameObject.SetActiveRecursively( false );
  }

  public static void SwitchRoom( string RoomName )
  {
    // Cat generation is stopped and every cat cleared before the room is swapped. Registered
    // iTween paths are cleared so the next room starts without the old room's paths.
    CatGenerator.sInstance.IsRoomChangedNow = true;
    CatGenerator.sInstance.enabled = false;
    CatGenerator.ClearAllCat();

    iTweenPath.paths.Clear();

    Destroy( RoomController.sInstance.gameObject );
    // Loads the room from Resources/Rooms and attaches it to GameMain at local origin.
    GameObject go = ( GameObject )Instantiate( Resources.Load( "Rooms/" + RoomName ) );
    go.transform.parent = GameManager.sInstance.GameMain.transform;
    go.transform.localPosition = Vector3.zero;

    // The generator is re-enabled only when no ending screen is present.
    if ( null == GUIEndingController.sInstance ) CatGenerator.sInstance.enabled = true;
  }

  /// <summary>
  /// HideGUI and ShowGUI form a pair: hide the face panel and enter full screen, then reverse both.
  /// </summary>
  public static void HideGUI()
  {
    GUIRoomFacePanel.sInstance.Hide();
    RoomController.SetFullScreen();
  }

  public static void ShowGUI()
  {
    GUIRoomFacePanel.sInstance.Show();
    RoomController.ExitFullScreen();
  }
}
