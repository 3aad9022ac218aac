/*
 * Works like SpriteFly, but enables exactly one random Image from a list instead of setting a
 * sprite. It starts half a screen width to the right as well as one screen height down.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class SpriteFly_2 : MonoBehaviour {
	public Rigidbody2D r;
	public RectTransform t;
	public Vector3 pos;
	public List<Image> sprite;
	private float time;//时间
	
	private void Awake(){
		pos = t.localPosition + new Vector3(Screen.width/2,-Screen.height,0);
		r.isKinematic = false;
	}

	private IEnumerator Start () {
		yield return new WaitForSeconds (0.65f);
		Fly ();
	}

	private void Update(){
	}

	private void Fly(){//飞出界面
		int index = Random.Range(0,sprite.Count);
		for(int i=0; i<sprite.Count; i++){
			// Each image is enabled only when its index equals the pick, so exactly one shows.
			sprite[i].enabled = i == index;
		}

		time = 0;
		t.localPosition = pos;
		r.Sleep ();
		r.WakeUp ();
		// The x impulse is -5, -4 or -3; y is 5 to 9 times 4, so 20 to 36 in steps of 4.
		r.AddForce (new Vector2(Random.Range(-5,-2),Random.Range(5,10)*4),ForceMode2D.Impulse);
		r.angularVelocity = Random.Range(270,360);
	}
}
