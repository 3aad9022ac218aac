using UnityEngine;

namespace cu_game02{
	/// <summary>
	/// Run states of game 02.
	/// </summary>
	public enum Game_Mode{
		stop,		//停止
		playing,	//游戏中
		pause		//暂停
	}

}
