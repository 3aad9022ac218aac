/*
 * Kinds 0 to 5 index PYE_Game's six sprite sets; Null is 6 and falls outside them.
 */
using UnityEngine;

namespace game_pye {
	public enum CubeType{
		vanilla,
		taro,
		redbean,
		original,
		mango,
		chocolates,
		Null
	}
}
