/*
 * Declares enumerations for game state, card collections, audio clips, tween methods, parameter
 * kinds, card suits and tones, plus one delegate type.
 */
using UnityEngine;
using System.Collections;

public enum GameState
{
	MAIN,
	SOLITAIRE,
	MINE_SWEEPER	
}

public enum CollectionType
{
	Seed,
	SeedFace,
	Field,
	Stack
}

public enum BGMClips
{
	MAIN,
	SOLITAIRE,
	MINE,
}

/// <summary>
/// Members take implicit values from zero in declaration order, so inserting one shifts every later
/// value.
/// </summary>
public enum SEClips
{
	BUTTON_CLICK,
	MINE_BOMB,
	MINE_FLAG,
	MINE_LOST,
	MINE_OPEN,
	MINE_PON,
	MINE_RAT,
	CARD_FLIP,
	CARD_SHUFFLE,
	CAT_CALL1,
	CAT_CALL2,
	CAT_CALL3,
	ITEM_JARASHI,
	ITEM_BALL,
	ITEM_BIRD,
	ITEM_KARIKARI,
	ITEM_MATATABI,
	CAT_TOUCH,
	GAME_CAT,
	GAME_CLEAR,
	GAME_COMPLETE,
	REWARD_STAR,
	REWARD_STAR_START,
	COIN,
}
public enum iTweenMethod
{
	MoveTo,
	ScaleTo,
}

/// <summary>
/// Delegate that takes no arguments and returns nothing.
/// </summary>
public delegate void Task();

public enum ParameterType
{
	Single,
	Boolean,
	String,
	Vector,
	EaseType,
	LoopType
}
public enum CardSuit
{
	SPADE,
	CLUB,
	HEART,
	DIA,
}

public enum CardTone
{
	BLACK,
	RED,
}
