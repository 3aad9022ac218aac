/*
 * Animates a combo label on this sprite. ShowCombe moves it to a point and runs Animal, which
 * fades it in while it rises, holds for one second, fades it out and snaps it back; playing is
 * true for the whole run.
 */
using UnityEngine;
using System.Collections;

public class combe_01 : MonoBehaviour {
	private SpriteRenderer sr;
	public Transform t;
	public bool playing;

	private Vector3 pos;

	private void Awake(){
		sr = GetComponent<SpriteRenderer> ();
		t = transform;
		sr.color = new Color(1,1,1,0);
		playing = false;
		pos = t.position;
	}
	
	public void StopCombe(){//停止动画
		// The coroutine is started by name so that it can be stopped by name here.
		StopCoroutine ("Animal");
	}
	
	public void ShowCombe(Vector3 p){//语句动画
		pos = p;
		t.position = p;
		StartCoroutine ("Animal");
	}
	
	
	private IEnumerator Animal(){
		playing = true;
		// About ten steps of +0.1 alpha, each raising the label 0.04, so roughly 0.4 units in all.
		while(sr.color.a < 1){
			t.position += new Vector3(0,0.04f,0);
			sr.color = new Color(1,1,1,sr.color.a + 0.1f);
			yield return new WaitForSeconds(0.01f);
		}
		yield return new WaitForSeconds(1);
		while(sr.color.a > 0){
			sr.color = new Color(1,1,1,sr.color.a - 0.1f);
			yield return new WaitForSeconds(0.02f);
		}
		playing = false;
		// Goes back to the point given to ShowCombe.
		t.position = pos;
		yield return null;
	}
}
