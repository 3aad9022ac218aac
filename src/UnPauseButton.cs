/*
 * Clicking resumes the linked Game by calling Pause(false).
 */
using UnityEngine;

public class UnPauseButton : MonoBehaviour
{
	public Game game;
    void OnMouseUp()
    {
        game.Pause(false);
    }
}
