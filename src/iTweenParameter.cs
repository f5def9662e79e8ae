/*
 * One tween argument stored as a key, a type tag and a string value.
 */
using UnityEngine;

[ System.Serializable ]
public class iTweenParameter 
{
	public string Key;
	public ParameterType Type;
	public string Value;
}
