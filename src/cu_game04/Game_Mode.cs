using UnityEngine;
namespace cu_game04{
	/// <summary>
	/// Run states of game 04; the order differs from game 02, so the numeric values do not match.
	/// </summary>
	public enum Game_Mode{
		pause,		//暂停
		stop,		//停止
		playing,	//游戏中
	}
}
