/*
 * Clicking pauses the linked Game, but only while it is playing.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
	public Game game;
    void OnMouseUp()
    {
        if(game.gamestate == GameState.Play)
        {
            game.Pause(true);
        }      
    }
}
