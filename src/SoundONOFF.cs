/*
 * Keeps a sound button's sprite and an AudioSource's volume in step with the stored
 * background-music flag. SetSound toggles the flag through StaticData and then refreshes both.
 */
using UnityEngine;

public class SoundONOFF : MonoBehaviour {
	public Sprite s_on;
	public Sprite s_off;
	public AudioSource audio_s;
	public UnityEngine.UI.Image sound;

	private void Awake(){
		sound.sprite = StaticData.GetData ().Bgm ? s_on : s_off;
		audio_s.volume = StaticData.GetData ().Bgm ? 1 : 0;
	}
	public void SetSound(){
		StaticData.GetData ().SetSound ();
		sound.sprite = StaticData.GetData ().Bgm ? s_on : s_off;
		audio_s.volume = StaticData.GetData ().Bgm ? 1 : 0;
	}
}
