/*
 * Pages through a four-page help strip by sliding the Pages object sideways, and hides Back or
 * Next at either end. When Close hides the panel it destroys itself, first returning to HelpPanel
 * when one is set.
 */
using UnityEngine;

public class GUIMineSweeperHelpPanel : GUIPanel
{
    public GUIRoomSubMenuHelpPanel  HelpPanel = null;
    public int		                CurrentPage = 0;
	public exSpriteFont             PageNumber;
	public exSprite		            Back;
	public exSprite		            Next;
	public GameObject	            Pages;
	public int			            PageWidth = 400;

	public override void	OnPreShow()
	{
		base.OnPreShow();
		Back.gameObject.active = false;
        if( this.HelpPanel != null )
        {
            // When opened from HelpPanel, this panel shows no background of its own.
            this.Background.gameObject.active = false;
        }
	}

	public override void OnButtonPressed( Transform iTransform )
	{
		if( iTransform.name == "Next" )
		{
			ChangePage( 1 );
		}
		else if( iTransform.name == "Back" )
		{
			ChangePage( -1 );
		}
        else if( iTransform.name == "Close" )
        {
            Hide();
        }
	}

    public void ChangePage( int page )
    {
        this.CurrentPage += page;
        // Page n sits at x = -n * PageWidth, so page 2 with a width of 400 moves to x -800.
        iTween.MoveTo( Pages.gameObject, iTween.Hash( "x", this.CurrentPage * ( -this.PageWidth ) , "time", 0.5, "easetype", iTween.EaseType.easeOutBack ) );
        if( this.CurrentPage == 0 )
        {
            this.Back.gameObject.active = false;
        }
        else if( this.CurrentPage == 3 )
        {
            this.Next.gameObject.active = false;
        }
        else
        {
            Back.gameObject.active = true;
            Next.gameObject.active = true;
        }
        // Shown 1-based: CurrentPage 0 reads 1/4.
        this.PageNumber.text = "" + ( this.CurrentPage + 1 ) + "/" + "4";
    }

	public override void	OnPostHide()
	{
        if( this.HelpPanel != null )
        {
            this.HelpPanel.Back();
        }
		GameObject.Destroy( this.gameObject );
	}
}
