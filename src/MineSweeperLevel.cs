/*
 * Serializable settings for one level: a name, the grid Size in columns and rows, and a mine
 * count.
 */
using UnityEngine;

[System.Serializable]
public class MineSweeperLevel {
	public string LevelName;
	public Vector2 Size;
	public int Mine;
}
