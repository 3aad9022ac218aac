/*
 * Six ppl tile kinds followed by Null as value 6.
 */
using UnityEngine;

namespace game_ppl {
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
