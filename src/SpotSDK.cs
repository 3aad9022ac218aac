using UnityEngine;

/// <summary>
/// Holds the current Android activity so Java methods can be called on it.
/// </summary>
public class SpotSDK : MonoBehaviour {
	public static AndroidJavaClass mjc ;  //获取类
	public static AndroidJavaObject mjo ; //获取对象
	
	public static void InitSpot(){
		mjc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		mjo = mjc.GetStatic<AndroidJavaObject>("currentActivity");
	}
	
	/// <summary>
	/// InitSpot must have run first, or mjo is unset.
	/// </summary>
	public static void ShowSpot(){
		mjo.Call("showSpot"); 
	}
}
