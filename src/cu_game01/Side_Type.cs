using UnityEngine;

namespace cu_game01{
	/// <summary>
	/// Side a piece is placed on in game 01.
	/// </summary>
	public enum Side_Type{
		Left,//左放置
		Right//右方致
	}

}
