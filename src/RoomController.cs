/*
 * Runs one room scene through a singleton set in Awake. It shifts the rug on iPad models, lays out
 * the room on Start (a first play gets the full-screen camera with the items hidden, later plays
 * get depth-corrected paths and furniture dropped in), and scrolls two background layers each
 * frame from averaged gyro gravity for a parallax effect. Static helpers move the camera and pick
 * a random incoming path for other code.
 */
using UnityEngine;

[System.Serializable]
public class RoomController : MonoBehaviour
{
    public static RoomController sInstance;

    public iTweenPath PathChair;
    
    public iTweenPath PathChairOut;

    public iTweenPath PathChairOutAfter;
    
    public iTweenPath PathTower;

    public iTweenPath PathTowerOut;

    public iTweenPath PathTowerOutAfter;

    public iTweenPath PathOut;

    public iTweenPath PathBed;

    public iTweenPath PathBedOut;

    public iTweenPath PathBedOutAfter;

    public GameObject BackGroundBase;

    public GameObject BackGroundOut;

    public GameObject[] RoomItemList;
    
    public float MaxYPosition = 300.0F;

    public float MinYPosition = -200.0F;

    public int SamplingCount = 10;

    /// <summary>
    /// Holds the gravity samples of the most recent frames, at most SamplingCount of them, averaged
    /// in Update.
    /// </summary>
    public System.Collections.Generic.List<Vector3> InputVelocity = new System.Collections.Generic.List<Vector3>();

    public int MaxCatLimit = 8;

    public Collision[] IgnoreNodeList;

    public iTweenPath[] IncomingPathList;

    public iTweenPath[] OutgoingPathList;

    public void SetStartLayout()
    {
    }

    /// <summary>
    /// 配置の視覚化
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        // Draws the upper and lower Y bounds as horizontal lines from x -400 to 400.
        Gizmos.DrawLine(new Vector3(-400, MaxYPosition, -1), new Vector3(400, MaxYPosition, -1));
        Gizmos.DrawLine(new Vector3(-400, MinYPosition, -1), new Vector3(400, MinYPosition, -1));
    }
    
    void Awake()
    {
        sInstance = this;

        if (SystemInfo.deviceModel.ToUpper().IndexOf("IPAD") > -1)
        {
            // The rug child is nudged right by 5 units in rooms whose GameObject name starts with
            // "Room02", and by 30 units in other rooms.
            Transform t = BackGroundBase.transform.FindChild("ItemRug");
            if (gameObject.name.StartsWith("Room02") == true)
            {
                t.localPosition += Vector3.right * 5;
            }
            else
            {
                t.localPosition += Vector3.right * 30;
            }

        }

    }

    void Start()
    {
        // On a first play the camera is placed at the full-screen position and all room items are
        // hidden. Otherwise every path node gets its z from its y so depth follows height.
        if (PlayerController.sInstance.PlayedOnce == false)
        {
           SetFullScreen();

           foreach (GameObject roomItem in RoomItemList)
           {
               roomItem.active = false;
           }
        }
        else
        {
            SetTweenPathZIndex(PathTower);            
            SetTweenPathZIndex(PathOut);
            SetTweenPathZIndex(PathChair);
            SetTweenPathZIndex(PathBed);
     
            // Furniture is only dropped in when no ending controller exists.
            if (GUIEndingController.sInstance == null)
            {
                DeployRoomItem();
            }

            foreach (iTweenPath path in IncomingPathList)
            {
                SetTweenPathZIndex(path);
            }

            foreach (iTweenPath path in OutgoingPathList)
            {
                SetTweenPathZIndex(path);
            }
        }
    }

    public void DeployRoomItem()
    {
        // Raises each item 800 units and then tweens it back down with a bounce. Because the
        // delays are staggered, the first item starts after 0.3s, the second after 0.6s, and so
        // on.
        foreach (GameObject roomItem in RoomItemList)
        {
            roomItem.active = true;
            roomItem.transform.Translate(Vector3.up * 800.0F);
        }

        int index = 1;

        foreach (GameObject roomItem in RoomItemList)
        {
            iTween.MoveBy(roomItem, iTween.Hash("amount", Vector3.down * 800.0F, "easeType", iTween.EaseType.easeOutBounce, "time", 2.0F, "delay", 0.3F * index));
            
            index++;
        }
    }

    void Update()
    {
        Vector3 velocity = Vector3.zero;

        Vector3 pos = Vector3.one;
        
        pos.x = Input.gyro.gravity.x;
        pos.y = Input.gyro.gravity.y;
        
        // The newest sample is added and the oldest dropped, so the average covers at most
        // SamplingCount frames. The list always has at least one entry here, so the division below
        // never divides by zero.
        InputVelocity.Add(pos);

        if (InputVelocity.Count > SamplingCount)
        {
            InputVelocity.RemoveAt(0);
        }

        for (int i = 0; i < InputVelocity.Count; i++)
        {
            velocity += InputVelocity[i];
        }

        velocity /= InputVelocity.Count;
        
        // Only the horizontal tilt is used, so y is zeroed, and z, which starts at 1 from
        // Vector3.one, is zeroed too.
        velocity.y = 0;
        
        velocity.z = 0;

        // Each layer moves only while it is inside its x limit in the direction of the tilt. A
        // limit stops further motion but not the step that crosses it. The outer layer moves 1.2
        // times as fast as the base and has wider limits.
        if (BackGroundBase.transform.position.x < 20.0F && velocity.x > 0)
        {
            BackGroundBase.transform.Translate(velocity);
        }

        if (BackGroundBase.transform.position.x > -20.0F && velocity.x < 0)
        {
            BackGroundBase.transform.Translate(velocity);
        }

        if (BackGroundOut.transform.position.x < 36.42857204894631f && velocity.x > 0)
        {
            BackGroundOut.transform.Translate(velocity * 1.2F);
        }

        if (BackGroundOut.transform.position.x > -36.42857204894631f && velocity.x < 0)
        {
            BackGroundOut.transform.Translate(velocity * 1.2F);
        }
    }

    public static void Hide()
    {
        sInstance.gameObject.SetActiveRecursively(false);
    }

    public static void SetFullScreen()
    {
        // Puts the camera 90 units lower than the position that ExitFullScreen tweens back to over
        // 3s.
        Camera.mainCamera.transform.position = new Vector3(0.0F, -90, -1000);
    }

    public static void ExitFullScreen()
    {
        iTween.MoveTo(Camera.mainCamera.gameObject, new Vector3(0.0F, 0.0F, -1000.0F), 3.0F);
    }

    private void SetTweenPathZIndex(iTweenPath aPath)
    {
        for (int i = 0; i < aPath.nodeCount; i++)
        {
            Vector3 point = aPath.nodes[i];

            // For example, a node at y 300 gets z 501.5.
            point.z = Utils.CalcZIndex(point);
            
            aPath.nodes[i] = point;
        }
    }

    public static iTweenPath GetIncomingPath()
    {
        // The int overload of Random.Range excludes its upper bound, so any index of the list can
        // be chosen.
        int index = Random.Range(0, sInstance.IncomingPathList.Length);
        
        return sInstance.IncomingPathList[index];
    }
}
