/*
 * Lets the player pick a minesweeper difficulty and starts MineSweeperController's new game with
 * level 0 for Baby through 4 for Monster, then hides the panel a frame later.
 */
using UnityEngine;
using System.Collections;

public class GUIMineSweeperNewGamePanel : GUIPanel
{
	public GameObject	HUD;

    public override void OnButtonPressed( Transform iTransform )
    {
		if( iTransform.name == "Baby" )
		{
			MineSweeperController.sInstance.NewGame( 0 );
			StartCoroutine( this.DisableWindow() );
		}
		else if( iTransform.name == "Easy" )
		{
			MineSweeperController.sInstance.NewGame( 1 );
			StartCoroutine( this.DisableWindow() );
		}
		else if( iTransform.name == "Normal" )
		{
			MineSweeperController.sInstance.NewGame( 2 );
			StartCoroutine( this.DisableWindow() );
		}
        else if( iTransform.name == "Hard" )
		{
			MineSweeperController.sInstance.NewGame( 3 );
			StartCoroutine( this.DisableWindow() );
		}
        else if( iTransform.name == "Monster" )
		{
			MineSweeperController.sInstance.NewGame( 4 );
			StartCoroutine( this.DisableWindow() );
		}
    }

	private void OnEnable()
	{
		// While the panel is shown, the HUD's children are hidden but the HUD root stays active.
		this.HUD.SetActiveRecursively( false );
		this.HUD.active = true;
	}

	private void OnDisable()
	{
		// On close, the clock label reads 00:00:00 and the whole HUD is shown again.
		MineSweeperController.sInstance.ShowTime.text = "00:00:00";
		this.HUD.SetActiveRecursively( true );
	}

    private IEnumerator DisableWindow()
    {
        // Waits one frame before Hide.
        yield return null;
		Hide();
    }

    public override void OnEscape()
    {
    }
}
