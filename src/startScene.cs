/*
 * Loads a numbered level when an object named Level01 to Level04 is clicked, and loads "start"
 * after quick repeated clicks.
 */
using UnityEngine;
using System.Collections.Generic;

public class startScene : MonoBehaviour {
	static Dictionary<string, int> av;

	int count;
	float t = 2;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		t += Time.deltaTime;
	}

	void OnMouseDown () {


		switch (gameObject.name) {
		case "Level01":
			Application.LoadLevel ("01");
			break;
		case "Level02":
			Application.LoadLevel("02");
			break;
		case "Level03":
			Application.LoadLevel("03");
			break;
		case "Level04":
			Application.LoadLevel("04");
			break;
		}
		 
		// t starts at 2, so the first click resets count; a third click, each within 2 s of the
		// last, reaches count 2.
		if (t < 2) {
			count++;
			Debug.Log (t);	
			t = 0;
		} else {
			count = 0;
		}

		if (count == 0) {
			t = 0;
		} else if (count >= 2) {
			Application.LoadLevel ("start");
		}
	}
}
