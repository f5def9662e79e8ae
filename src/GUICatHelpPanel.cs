/*
 * A four-page help panel that slides Pages sideways by PageWidth per page and shows or hides the
 * Back and Next arrows. When it is opened from a HelpPanel, it hides its own background, returns
 * to that panel when hidden, and then destroys itself.
 */
using UnityEngine;

public class GUICatHelpPanel : GUIPanel 
{	
	public GUIRoomSubMenuHelpPanel HelpPanel;
	public int PageWidth = 400;
	public int CurrentPage;
	public exSpriteFont PageNumber;
	public exSprite Back;
	public exSprite Next;
	public GameObject Pages;
	public override void OnPreShow ()
	{
		base.OnPreShow ();
		Back.gameObject.active = false;
		if(HelpPanel != null)
		{
			Background.gameObject.active = false;
		}
	}
	
	public override void OnButtonPressed (Transform iTransform)
	{
		if(iTransform.name == "Next")
		{
			ChangePage(1);
		}
		else if(iTransform.name == "Back")
		{
			ChangePage(-1);
			
		}
		else if(iTransform.name == "Close")
		{
			Hide();
		}
	}
	
	public void ChangePage(int page)
	{
		CurrentPage += page;
		
		// Page p sits at x = -p × PageWidth; with the default 400, page 2 is at -800.
		iTween.MoveTo(Pages.gameObject, iTween.Hash("x", CurrentPage * - PageWidth, "time", 0.5, "easetype", iTween.EaseType.easeOutBack));

		// Pages run from 0 to 3. At either end only that end's arrow is hidden and the other keeps
		// its last state; middle pages show both.
		if(CurrentPage == 0)
		{
			Back.gameObject.active = false;
		}
		else if(CurrentPage == 3)
		{
			Next.gameObject.active = false;
		}
		else
		{
			Back.gameObject.active = true;
			Next.gameObject.active = true;
		}
		// The display is 1-based: CurrentPage 2 shows 3/4.
		PageNumber.text = string.Empty + (CurrentPage + 1) + "/4";
	}
	
	public override void OnPostHide ()
	{
		if(HelpPanel != null)
		{
			HelpPanel.Back();
		}
		Destroy(gameObject);
	}
}
