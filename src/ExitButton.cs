/*
 * Clicking this object asks the linked Game to leave through Exit.
 */
using UnityEngine;

public class ExitButton: MonoBehaviour {
	public Game game;
	void OnMouseUp()
    {
        game.Exit();
	}
}
