using UnityEngine;
namespace cu_game01{
	/// <summary>
	/// Values are set explicitly, so reordering keeps the numbers.
	/// </summary>
	public enum Click_Type{
		Normal		 = 0,	//静止状态
		UnMovable 	 = 1,	//不可移动状态
		Fly_Left 	 = 2,	//飞左状态
		Fly_Right	 = 3, 	//飞右状态
		die			 = 4   	//消亡状态 进行物理运动
	}	
}
