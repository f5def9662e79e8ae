/*
 * Receives button names by message and checks whether a name starts with "Room".
 */
using UnityEngine;

public class GUIRoomController : MonoBehaviour
{
	void Start()
	{
	}

	/// <summary>
	/// Called by message with the pressed button's name; the "Room" prefix test is the only check
	/// made.
	/// </summary>
	void OnButtonPressed( string ButtonName )
	{
		if ( ButtonName.StartsWith( "Room" ) == true )
		{
		}
	}
}
