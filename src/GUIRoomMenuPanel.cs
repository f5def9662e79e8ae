/*
 * Room menu with sub-screens for help, settings, sharing, the shop and a footprint list. Opening a
 * sub-screen slides Foreground up and then deactivates it. Closing reactivates Foreground, slides
 * it back, and clears per-visit content on completion. CurrentSubMenu records the open sub-screen
 * for OnEscape, and sInstance is published from Awake until the panel finishes hiding.
 */
using UnityEngine;

public class GUIRoomMenuPanel :  GUIPanel
{
	public static GUIRoomMenuPanel sInstance;
	public GameObject SubMenu;
	public GameObject Help;
	public GameObject Setting;
	public GameObject Share;
	public GameObject Shop;
	public GameObject Ashiato;
    public GameObject CurrentSubMenu;
    public void Awake()
	{
		sInstance = this;
	}
	public override void OnPreShow()
	{
		SubMenu.SetActiveRecursively(false);
		base.OnPreShow();
		ItemController.sInstance.gameObject.active = false;
        // Shop is parked 760 units down and its first child is reset to zero. This resets any
        // placement made elsewhere, such as GUIRoomItemPanel moving the shop to the origin.
        Shop.transform.localPosition = new Vector3(0, -760, -1);
         Shop.transform.GetChild(0).transform.localPosition =Vector3.zero ;
	}
	public override void OnPreHide()
	{
        base.OnPreHide();
		ItemController.sInstance.gameObject.active = true;
	}
	public override void OnPostHide()
	{
		base.OnPostHide();
        Native.SetShopMenuButton(false);
		// sInstance is cleared before the object is destroyed, so it never points at a destroyed
		// panel.
		sInstance = null;
		Destroy(gameObject);
	}

    public override void CloseColorComplete()
    {
        // Sub-menu tweens move Foreground, so it is put back at its rest position before the base
        // close step.
        Foreground.transform.localPosition = new Vector3(0, 55, -300);
        base.CloseColorComplete();
    }
	public override void OnButtonPressed( Transform iTransform )
	{
        if (iTransform.name == "Help")
        {
            // Help is instantiated from Resources under SubMenu on each open and destroyed in
            // CloseSubMenuComplete.
            Help = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Help"));
            Help.transform.parent = SubMenu.transform;
            Help.transform.localPosition = new Vector3(0, -760, 0);
            ShowSubMenu(Help);
        }
		else if( iTransform.name == "Setting" )
		{
			ShowSubMenu(Setting);
		}
		else if( iTransform.name == "Share" )
		{
			ShowSubMenu(Share);
		}
		else if( iTransform.name == "Shop" )
		{
			ShowSubMenu(Shop);
		}
        
        else if (iTransform.name == "More")
        {
            Native.goDeveloperSite();
        }
		else if( iTransform.name == "Ashiato" )
		{
			Ashiato.GetComponent<GUIRoomAshiatoPanel>().CreateList();
			ShowSubMenu(Ashiato);
		}
		else if( iTransform.name == "CloseHelp" )
		{
			CloseSubMenu(Help);
		}
		else if( iTransform.name == "CloseSetting" )
		{
			CloseSubMenu(Setting);
		}
		else if( iTransform.name == "CloseShare" )
		{
			CloseSubMenu(Share);
		}
		else if( iTransform.name == "CloseShop" )
		{
			CloseSubMenu(Shop);
		}
		else if( iTransform.name == "CloseAshiato" )
		{
			CloseSubMenu(Ashiato);
		}
        if (iTransform.name == "Close")
        {
            Hide();
        }
	}
	public void ShowSubMenu( GameObject subMenu )
	{
        // IsClosed stays true from here until CloseSubMenuComplete. After the 0.5 s slide, iTween
        // calls ShowSubMenuComplete with the same sub-screen.
        IsClosed = true;
		subMenu.SetActiveRecursively(true);
        CurrentSubMenu = subMenu;
        iTween.MoveTo(Foreground.gameObject, iTween.Hash("y", 800, "islocal", true, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "ShowSubMenuComplete", "oncompleteparams", subMenu,"easeType",iTween.EaseType.easeOutBack));
	}
	public void ShowSubMenuComplete( GameObject subMenu )
	{
		Foreground.gameObject.SetActiveRecursively(false);
		subMenu.SetActiveRecursively(true);
        
	}
	public void CloseSubMenu( GameObject subMenu )
	{
        // Foreground must be active again before it can slide back. The SubMenu container is
        // deactivated, while this sub-screen is kept visible for the slide.
        CurrentSubMenu = null;
        Foreground.SetActiveRecursively(true);
		SubMenu.gameObject.SetActiveRecursively(false);
		subMenu.SetActiveRecursively(true);
		iTween.MoveTo(Foreground.gameObject, iTween.Hash("y", 0, "islocal", true, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "CloseSubMenuComplete", "oncompleteparams", subMenu,"easeType",iTween.EaseType.easeOutBack));
	}
	public void CloseSubMenuComplete( GameObject subMenu )
	{
      
            IsClosed = false;
        subMenu.SetActiveRecursively(false);
		// Help was instantiated on open, so it is destroyed on every close. Footprint rows under
		// ScrollViewContent are destroyed so that CreateList builds a new list on the next open.
		Destroy(Help);
		Native.SetShopMenuButton(false);
		GUIRoomAshiatoPanel panel = subMenu.GetComponent<GUIRoomAshiatoPanel>();
		if( panel != null )
		{
			for( int i = 0; i < panel.ScrollViewContent.transform.childCount; i++ )
			{
				Destroy(panel.ScrollViewContent.transform.GetChild(i).gameObject);
			}
		}
	}
    public override void OnEscape()
    {
       
        // With no sub-screen open, escape closes the whole menu. In help, escape does nothing
        // while its SubPanel is open.
        if (CurrentSubMenu == null)
        {
            base.OnEscape();
        }
        else
        {
            GUIRoomSubMenuHelpPanel helpPanel = CurrentSubMenu.GetComponent<GUIRoomSubMenuHelpPanel>();
            if (helpPanel != null)
            {
                if (helpPanel.SubPanel == null)
                {
                    CloseSubMenu(CurrentSubMenu);
                }
            }
            else
            {
                CloseSubMenu(CurrentSubMenu);
            }
        }
    }
}
