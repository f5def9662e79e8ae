using UnityEngine;
using System.Collections;

public class GameString : MonoBehaviour
{

    public float[] characterSpacings;
    public float[] lineSpacings;
    public String[] Strings;

    private static int sIndex = 0;

    // 문자열 저장소
    private static Hashtable sStringMap = null;

  public static void SetIndex( int iIndex )
  {
    sIndex = iIndex;
  }

  public static int GetIndex()
  {
    return sIndex;
  }

  public static string GetString( string iID )
  {
    try
    {
      if ( null == sStringMap ) return string.Empty;
      return (string)sStringMap[ iID ];
    }
    catch ( System.Exception e )
    {
      Debug.LogError( "String ID is Missing: " + iID + e.Message );
      return null;
    }
  }
#if UNITY_EDITOR
  void OnDrawGizmos()
  {
  }
#endif

  void Start()
  {
    sStringMap = new Hashtable();
    foreach ( String item in Strings )
    {
      sStringMap[item.ID] = item.Strings[sIndex];
    }
  }
  [System.Serializable]
  public class String
  {
    public string ID;
    public string[] Strings;
  }
}
