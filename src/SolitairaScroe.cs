/*
 * Serializable holder of numeric scoring settings, each a public field with a default value that
 * can be overridden.
 */
using System;
[System.Serializable]
public class SolitairaScroe {
	public int ToField = 5;
	public int ToStack = 10;
	public int OnVictory = 700000;
	public float TimeBonus = 30.0f;
	public int Hint = 10000;
	public int Drop = 100;
	public int DropPointRate = 10;
	public int PointRate = 2000;
}
