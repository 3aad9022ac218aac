/*
 * Four overall game states, used by game scripts such as PYE_Game.
 */
using UnityEngine;

public enum GameState{
	Begin,
	Play,
	Pause,
	Stop
}
