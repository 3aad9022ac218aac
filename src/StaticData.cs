/*
 * Lazily created singleton that holds the music and effect flags and six per-game high scores,
 * mirrored in PlayerPrefs under background_music, sound_effect and game0 to game5. The constructor
 * loads everything. The property setters, SetSound and SetHighscore write through at once, while
 * SaveData rewrites all the keys together. gameindex picks which score CurHighScore and
 * SetHighscore use.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticData {
	public static StaticData data;

	private bool bgm;//背景音乐
	private bool se;//音效
	public List<int> score;//所有游戏的分数
	public int gameindex;//游戏序号   当前记录保存的分数所对应游戏的序号

	public StaticData(){
		score = new List<int>();
		gameindex = 0;
		LoadData ();
	}

	//单例模式
	public static StaticData GetData(){
		if(data == null){
			data = new StaticData();
		}
		return data;
	}

	//保存数据
	public void SaveData(){
		PlayerPrefs.SetInt ("background_music",bgm?1:0);
		PlayerPrefs.SetInt ("sound_effect",se?1:0);
		// Needs at least six scores, which the constructor's LoadData provides.
		for(int i=0; i<6; i++){
			PlayerPrefs.SetInt("game"+i,score[i]);
		}
	}

	//读取数据
	public void LoadData(){
		bgm = PlayerPrefs.GetInt ("background_music", 1) == 1;
		se = PlayerPrefs.GetInt ("sound_effect", 1) == 1;

		// Appends on the first load and overwrites on later ones, so reloading never lengthens the
		// list. Missing score keys read as 0, and missing flags read as 1, so both sounds start
		// on.
		for (int i=0; i<6; i++) {
			if(score.Count < i+1){
				score.Add(PlayerPrefs.GetInt("game"+i,0));
			}else{
				score[i] = PlayerPrefs.GetInt("game"+i,0);
			}
		}
	}

	//取得当前谋游戏记录的分数
	public int CurHighScore(){
		// gameindex must be 0 to 5 to hit a loaded score.
		return score [gameindex];
	}

	public bool Bgm{
		get{ 
			return bgm;
		}
		set{
			bgm = value;
			PlayerPrefs.SetInt ("background_music",bgm?1:0);
		}
	}
	public bool Se{
		get{ 
			return se;
		}
		set{
			se = value;
			PlayerPrefs.SetInt ("sound_effect",se?1:0);
		}
	}

	//设置音乐音效
	public void SetSound(){
		// Both flags flip together, so if they ever differ they stay different.
		bgm = !bgm;
		se = !se;
		PlayerPrefs.SetInt ("background_music",bgm?1:0);
		PlayerPrefs.SetInt ("sound_effect",se?1:0);
	}

	//更新当前游戏最高分
	public void SetHighscore(int newhigh){
		// A score above 100000 is stored as 99999. The entry is overwritten without comparing it
		// with the old value.
		if (newhigh > 100000) {
			newhigh = 99999;
		}
		score [gameindex] = newhigh;
		PlayerPrefs.SetInt("game"+gameindex,score[gameindex]);
	}
}
