/*
 * Title screen. After one second it starts pulsing an image and prepares the Android activity
 * handle; from then on, any key loads scene 1 asynchronously. Escape quits at any time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class StaticStart : MonoBehaviour {
	
	private StaticData data;

	private bool showoff;
	public Image pasa;

	private void Awake(){
		// Fetching the data here makes StaticData load PlayerPrefs when the game starts.
		data = StaticData.GetData ();
		pasa.enabled = false;
	}

	private IEnumerator Start () {
		yield return new WaitForSeconds (1f);//延时
		showoff = true;
		pasa.enabled = true;
		SpotSDK.InitSpot ();
	}

	private void Update () {
		if (showoff) {
			// Alpha is |sin(2t)|, which runs from 0 to 1 and back every π/2 ≈ 1.57 seconds.
			pasa.color = new Color (1,1,1,Mathf.Abs(Mathf.Sin(Time.time*2)));			
			if (Input.anyKeyDown) {
				Application.LoadLevelAsync(1);
			}
		}
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit();
		}
	}

}
