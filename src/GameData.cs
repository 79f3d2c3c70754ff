/// <summary>
/// Game data module.
/// Used to code all the game data, such as game state, coin mode
/// player status etc.
/// </summary>
using UnityEngine;
/// <summary>
/// Shared enum declarations. Only the spline enums eWrapMode, eEndPointsMode and eOrientationMode
/// fix their integer values explicitly.
/// </summary>
public enum GameState
{
	GameStart,
	Running,
	Pause,
	GameOver,
	Guide
}

public enum CoinMode
{
	NONE,
	Normal,
	Jump,
	Sin,
	Fixed
}

public enum MapMode
{
	Normal,
	Glide,
	Coast,
	Fall,
	JumpDown,
	Swim,
	Horizontal,
	SwimFlip
}

public enum eWrapMode
{
	ONCE		= 0, 
	LOOP		= 1
};

public enum eEndPointsMode
{
	AUTO		  = 0,	// Generate 2 default points.
	AUTOCLOSED	  = 1,	// Generate 1 default point that closes the loop
	EXPLICIT	  = 2	// Use the points in the point array
};

 public enum eOrientationMode
 {
 	NODE          = 0,
 	TANGENT         = 1
 };

public enum TurnMode
{
	Straight,
	Right,
	Left,
	TRoad,
	Jump,
	Down,
	StoG,
	GtoS,
	LeftHalf,
	RightHalf
}

public enum PlayerStatus
{
	Run,
	Jump,
	SpringBrd,
	Glide,
	Slide,
	Coast,
	Fall,
	Die,
	JumpDown
}

public enum TurnType
{
	none,
	left,
	right,
	both,
	turned
}
/// <summary>
/// define gesture.
/// </summary>
public enum Gesture
{
	none,
	up,
	down,
	left,
	right,
	click,
}

/// <summary>
/// all the player state is defined in this enumerate type.
/// </summary>
public enum PlayerState
{
	initing,		// setting the role in start.
	normal,			// normally play.
	idle,			// stop and wait state.
	dead,			// die state.
	pause
}
public enum PropType{
	Coin,
	Treasure,
	Magnet,
	Accel,
	Invisible,
	Skate,
	Parachute
}
/// <summary>
/// Selects what a PlayerAction trigger does when the player enters it. Every value except Run has a
/// case in PlayerAction.OnTriggerEnter.
/// </summary>
public enum Action{
	Jump,
	Run,
	Slide,
	OpenParachute,
	JumpIntoSky,
	StopCameraFollow,
	EndFly,
	StopCameraSpline,
	InitEnemyFish,
	EndEnemyFish,
	EndRunGuide,
	ScreenFlash,
	DisablePropEffect,
	DestroyEnemyFish
}
