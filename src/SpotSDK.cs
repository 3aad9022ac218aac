/*
 * Gets the current Android activity through UnityPlayer and calls its Java method showSpot.
 * ShowSpot fetches the activity itself on first use if InitSpot was not called.
 */
using UnityEngine;

public class SpotSDK : MonoBehaviour {
	public static AndroidJavaClass mjc ;  //获取类
	public static AndroidJavaObject mjo ; //获取对象
	
	public static void InitSpot(){
		mjc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		mjo = mjc.GetStatic<AndroidJavaObject>("currentActivity");
	}
	
	public static void ShowSpot(){
		if (mjo == null) InitSpot();
		mjo.Call("showSpot"); 
	}
}
