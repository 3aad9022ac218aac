/*
 * Four animation phases for game 03, with birth as value 0.
 */
using UnityEngine;
namespace cu_game03{
	public enum animState{
		birth,
		jump,
		shake,
		push
	}

}
