using UnityEngine;
namespace cu_game02{
	/// <summary>
	/// 标签状态
	/// States of a tag in game 02.
	/// </summary>
	public enum obj_state{
		single_board,
		animal,
		flyaway,
		die,
		Sense
	}

}
