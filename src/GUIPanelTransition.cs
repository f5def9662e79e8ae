/*
 * Declares a five-member enum: NONE plus LEFT, RIGHT, UP, DOWN.
 */
using UnityEngine;
using ExtraCoroutine;

public enum GUIPanelTransition
{
	NONE,
	LEFT,
	RIGHT,
	UP,
	DOWN
}
