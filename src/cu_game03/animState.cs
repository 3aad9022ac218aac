using UnityEngine;
namespace cu_game03{
	/// <summary>
	/// Animation kinds of a board cube in game 03.
	/// </summary>
	public enum animState{
		jump,
		shake,
		push
	}

}
