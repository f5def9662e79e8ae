/*
 * Handles the buttons and the Escape key of the minesweeper face panel. Start opens a coin dialog;
 * its callback shows the new-game panel and restarts the controller when the player picks Yes and
 * a coin is removed. Room and Escape go back through MineSweeperController.Back, Help loads the
 * help panel prefab, and Next moves from a failed game to its result. DisableButtons and
 * EnableButtons dim or restore the face buttons, either all of them or only the one named.
 */
using UnityEngine;

public class GUIMineSweeperFace : GUIPanel
{
    public CoinRequestDialog    UseCoin;
	public MineSweeperController	MineSweeperController;
	public GameObject				Menu;
	public GameObject[]				Buttons;
    public GameObject[]             HiddenAtInitialize;
    /// <summary>
    /// Set when Help creates a panel; OnEscape stays blocked while it is non-null, and Unity's null
    /// check turns true once that panel has been destroyed.
    /// </summary>
    public GUIMineSweeperHelpPanel  HelpPanel;

    // Use this for initialization
    void		Start()
	{
        // Entries may be null; those are skipped.
        foreach( GameObject obj in this.HiddenAtInitialize )
        {
            if( obj != null )
            {
                obj.SetActiveRecursively( false );
            }
        }
	}

	public override void	OnButtonPressed( Transform iTransform )
	{
		if( iTransform.name == "Start" )
		{
            this.UseCoin.ShowPlayMineSweeperInGame();
            // The callback is assigned after the dialog is shown. It hides the dialog on any
            // button, but a new game starts only on Yes when RemoveCoin( 1 ) returns true, so a
            // failed coin payment leaves the current game untouched.
            this.UseCoin.Callback = delegate( GUIDialog dialog, GUIDialog.GUIDialogButton button )
		    {
			    if( button == GUIDialog.GUIDialogButton.Yes )
			    {
                    if( PlayerController.RemoveCoin( 1 ) == true )
                    {
                        GUIPanelManager.Show( "MineSweeperNewGame" );
                        this.MineSweeperController.IsGameOver = true;
                        this.MineSweeperController.GameStart();
                    }
                }
			    this.UseCoin.gameObject.SetActiveRecursively( false );
		    };
            this.MoveMenu();
		}
		else if( iTransform.name == "Room" )
		{
			this.MineSweeperController.Back( false );
		}
		else if( iTransform.name == "Menu" )
		{
			this.MoveMenu();
		}
        else if( iTransform.name == "Help" )
        {
            // A new help panel is instantiated on every press; that panel destroys itself when it
            // is hidden.
            this.HelpPanel = ( Instantiate( Resources.Load( "Prefab/GUIMineSweeperHelpPanel" ) ) as GameObject ).GetComponent< GUIMineSweeperHelpPanel >();
            this.HelpPanel.Show();
            this.MoveMenu();
        }
        else if( iTransform.name == "Next" )
        {
            // Hides the object holding the Next button before the failed result is shown and the
            // controller's Mouse object is destroyed.
            iTransform.parent.gameObject.SetActiveRecursively( false );
            this.MineSweeperController.ShowFailedGameResult();
            Destroy( this.MineSweeperController.Mouse );
        }
	}

	private void	MoveMenu()
	{
	}

	public override	void	OnEscape()
	{
		// Back runs only when nothing else is open: not the new-game panel, the ticket or coin
		// dialog, the clear or game-over message, any of the four result labels, the shop panel or
		// the help panel. It also never runs during the tutorial.
		if( GUIPanelManager.GetPanel( "MineSweeperNewGame" ).gameObject.active == false &&
			this.MineSweeperController.IsTutorial == false && 
			GUIRoomFacePanel.sInstance.UseTicket.gameObject.active == false &&
            this.UseCoin.gameObject.active == false &&
            this.MineSweeperController.ClearMessage.active == false &&
			GUIRoomSubMenuShopPanel.sInstance == null &&
            this.MineSweeperController.GameOverMessage.active == false &&
            this.MineSweeperController.ResultL.gameObject.active == false &&
            this.MineSweeperController.ResultDL.gameObject.active == false &&
            this.MineSweeperController.ResultW.gameObject.active == false &&
            this.MineSweeperController.ResultDW.gameObject.active == false &&
            this.HelpPanel == null )
		{
			this.MineSweeperController.Back( false );
		}
	}

    /// <summary>
    /// A null or empty name affects every button; otherwise only buttons whose GameObject name
    /// matches are changed. Each button needs a collider and a child named Icon with an exSprite.
    /// </summary>
    public void DisableButtons( string name = null )
    {
        foreach( GameObject b in this.Buttons )
        {
            if( string.IsNullOrEmpty( name ) )
            {
                // Disabling the collider stops taps, and the icon and label text drop to half
                // alpha while the text keeps its dark brown 45/23/15 colour.
                b.collider.enabled = false;
                b.transform.Find( "Icon" ).GetComponent< exSprite >().color = new Color( 1.0f, 1.0f, 1.0f, 0.5f );
                exSpriteFont[] fonts = b.transform.GetComponentsInChildren< exSpriteFont >();
                foreach( exSpriteFont f in fonts )
                {
                    f.topColor = new Color( 45.0f / 255.0f, 23.0f / 255.0f, 15.0f / 255.0f, 0.5f );
                    f.botColor = new Color( 45.0f / 255.0f, 23.0f / 255.0f, 15.0f / 255.0f, 0.5f );
                }
            }
            else if( name == b.name )
            {
                b.collider.enabled = false;
                b.transform.Find( "Icon" ).GetComponent< exSprite >().color = new Color( 1.0f, 1.0f, 1.0f, 0.5f );
                exSpriteFont[] fonts = b.transform.GetComponentsInChildren< exSpriteFont >();
                foreach( exSpriteFont f in fonts )
                {
                    f.topColor = new Color( 45.0f / 255.0f, 23.0f / 255.0f, 15.0f / 255.0f, 0.5f );
                    f.botColor = new Color( 45.0f / 255.0f, 23.0f / 255.0f, 15.0f / 255.0f, 0.5f );
                }
            }
        }
    }

    /// <summary>
    /// Mirror of DisableButtons: turns the colliders back on and sets icon and text alpha back to
    /// 1.
    /// </summary>
    public void EnableButtons( string name = null )
    {
        foreach( GameObject b in this.Buttons )
        {
            if( string.IsNullOrEmpty( name ) )
            {
                b.collider.enabled = true;
                b.transform.Find( "Icon" ).GetComponent< exSprite >().color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
                exSpriteFont[] fonts = b.transform.GetComponentsInChildren< exSpriteFont >();
                foreach( exSpriteFont f in fonts )
                {
                    f.topColor = new Color( 45.0f / 255.0f, 23.0f / 255.0f, 15.0f / 255.0f, 1.0f );
                    f.botColor = new Color( 45.0f / 255.0f, 23.0f / 255.0f, 15.0f / 255.0f, 1.0f );
                }
            }
            else if( name == b.name )
            {
                b.collider.enabled = true;
                b.transform.Find( "Icon" ).GetComponent< exSprite >().color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
                exSpriteFont[] fonts = b.transform.GetComponentsInChildren< exSpriteFont >();
                foreach( exSpriteFont f in fonts )
                {
                    f.topColor = new Color( 45.0f / 255.0f, 23.0f / 255.0f, 15.0f / 255.0f, 1.0f );
                    f.botColor = new Color( 45.0f / 255.0f, 23.0f / 255.0f, 15.0f / 255.0f, 1.0f );
                }
            }
        }
    }
}
