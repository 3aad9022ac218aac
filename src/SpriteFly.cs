/*
 * Waits 0.65 seconds after start, then shows one random sprite. It launches this body from one
 * screen height below its start position, with a random up-and-left impulse and a spin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SpriteFly : MonoBehaviour {
	public Rigidbody2D r;
	public RectTransform t;
	public Vector3 pos;
	public List<Sprite> res_sprite;
	public Image sprite;

	private float time;//时间

	private void Awake(){
		pos = t.localPosition + new Vector3(0,-Screen.height,0);

		r.isKinematic = false;
	}
	
	private IEnumerator Start () {
		yield return new WaitForSeconds (0.65f);
		Fly ();
	}
	
	private void Update(){
	}
	
	private void Fly(){//飞出界面
		// Integer Random.Range excludes the upper bound, so any index from 0 to Count-1 can be
		// drawn.
		sprite.sprite = res_sprite[Random.Range(0,res_sprite.Count)];
		sprite.enabled = true;

		time = 0;
		t.localPosition = pos;
		r.Sleep ();
		r.WakeUp ();
		// The x impulse is an int from -10 to -6; y is Random.Range(5,10) tripled, so one of 15,
		// 18, 21, 24 or 27.
		r.AddForce (new Vector2(Random.Range(-10,-5),Random.Range(5,10)*3),ForceMode2D.Impulse);
		r.angularVelocity = Random.Range(270,360);
	}
}
