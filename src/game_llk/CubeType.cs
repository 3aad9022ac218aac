/*
 * Seven llk tile kinds; Null is the last value, 6.
 */
using UnityEngine;

namespace game_llk {
	public enum CubeType{
		Glass,
		Steel,
		Cheese,
		Brick,
		Snow,
		Leaf,
		Null
	}
}
