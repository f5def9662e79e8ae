/*
 * Static access point for panels: the first instance becomes sInstance, and panels are found by
 * GameObject name across Panels, then MineSweeperPanels, then SolitariePanels, the first match
 * winning.
 */
using UnityEngine;

public class GUIPanelManager : MonoBehaviour {
	
	public static GUIPanelManager sInstance;
	
	// List of panels
	public GUIPanel CurrentPanel;
	public GUIPanel[] Panels;
	public GUIPanel[] MineSweeperPanels;
	public GUIPanel[] SolitariePanels;
	
	void Awake()
	{
		if (sInstance == null)
		{
			sInstance = this;
		}
		else
		{
			// Later instances only pass their mini-game panel arrays on to the first instance.
			sInstance.MineSweeperPanels = MineSweeperPanels;
			sInstance.SolitariePanels = SolitariePanels;
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public static void Show(string iPanelName)
	{
		GUIPanel panel = GUIPanelManager.GetPanel(iPanelName);
		panel.Show();
		sInstance.CurrentPanel = panel;
	}
	
	public static GUIPanel GetPanel(string iPanelName)
	{
		foreach (GUIPanel panel in sInstance.Panels)
		{
			if (panel.transform.name == iPanelName)
				return panel;
		}
		foreach (GUIPanel panel in sInstance.MineSweeperPanels)
		{
			if (panel.transform.name == iPanelName)
				return panel;
		}
		foreach (GUIPanel panel in sInstance.SolitariePanels)
		{
			if (panel.transform.name == iPanelName)
				return panel;
		}
		return null;
	}
	
	public static void Hide()
	{
		if (sInstance.CurrentPanel != null)
		{
			sInstance.CurrentPanel.Hide();
			// CurrentPanel tracks only panels opened through Show; it is cleared after hiding so a
			// second Hide does nothing.
			sInstance.CurrentPanel = null;
		}
	}
}
