using UnityEngine;
namespace cu_game02{
	/// <summary>
	/// 标签状态
	/// </summary>
	public enum obj_state{
		/// <summary>
		/// States of a tag in game 02.
		/// </summary>
		single_board,
		animal,
		flyaway,
		die,
		Sense
	}

}
