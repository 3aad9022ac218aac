/*
 * Clicking hides the help panel and starts the linked Game through Star.
 */
using UnityEngine;

public class StarButton : MonoBehaviour
{
	public Game game ;
	public GameObject help;
	void OnMouseUp()
    {
		help.SetActive(false);
		game.Star ();
    }
}
