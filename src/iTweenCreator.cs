/*
 * Starts one iTween on Target when the component starts. Each serialized parameter's string is
 * converted to a typed value by its Type tag and stored in a Hashtable under its Key. That table
 * is passed to MoveTo or ScaleTo, and then the component removes itself so this runs once.
 */
using UnityEngine;
using System.Collections;

public class iTweenCreator : MonoBehaviour {

	public iTweenMethod Method;
	public GameObject Target;
	
	public iTweenParameter[] Parameters;
	
	void Start ()
	{
		if(Target == null) 
		{
			Target = gameObject;
		}
		
		Hashtable hash = new Hashtable();
		for (int i=0; i< Parameters.Length; i++)
		{
			object value = Parameters[i].Value;
			switch(Parameters[i].Type)
			{
			case ParameterType.Single:
				// Invariant culture parses "1.5" the same under any system locale.
				value = System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
				break;
				
			case ParameterType.Boolean:
				value = System.Convert.ToBoolean(value);
				break;
				
			case ParameterType.EaseType:
				// Enum.Parse throws if the string names no member, and the match is
				// case-sensitive.
				value = (iTween.EaseType)System.Enum.Parse(typeof(iTween.EaseType), Parameters[i].Value);
				break;
				
			case ParameterType.LoopType:
				value = (iTween.LoopType)System.Enum.Parse(typeof(iTween.LoopType), Parameters[i].Value);
				break;
				
			case ParameterType.Vector:
				// Needs at least three comma-separated numbers, so "1,2.5,0" gives (1, 2.5, 0).
				string[] strs = Parameters[i].Value.Split(',');
				System.IFormatProvider invariant = System.Globalization.CultureInfo.InvariantCulture;
				value = new Vector3(System.Convert.ToSingle(strs[0], invariant), System.Convert.ToSingle(strs[1], invariant), System.Convert.ToSingle(strs[2], invariant));
				
				Debug.Log(value);
				break;
			}
			
			// Types with no case above keep the raw string, and a repeated Key makes Hashtable.Add
			// throw.
			hash.Add(Parameters[i].Key, value);
		}
		
		switch(Method)
		{
		case iTweenMethod.MoveTo:
			iTween.MoveTo(Target, hash);
			break;
		case iTweenMethod.ScaleTo:
			iTween.ScaleTo(Target, hash);
			break;
		}
		
		// Removes only this component; the GameObject and the started tween stay.
		Destroy(this);
	}
}
