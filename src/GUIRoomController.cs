using UnityEngine;

public class GUIRoomController : MonoBehaviour
{
	public GUIRoomController() {}

	void Start()
	{
	}

	void OnButtonPressed( string ButtonName )
	{
		if ( ButtonName.StartsWith( "Room" ) == true )
		{
		}
	}
}
