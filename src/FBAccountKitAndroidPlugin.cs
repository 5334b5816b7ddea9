/*
 * Starts phone login through Android Java classes, so it needs an Android runtime. PhoneLogin
 * reads the current Unity activity and calls the bridge class's static Launch with it. It also
 * passes a proxy object that implements the Java callback interface. The Java side then calls
 * OnSuccess, OnError or OnCancel on that proxy, and each forwards to the matching C# delegate if
 * one was given.
 */
using UnityEngine;
public class FBAccountKitAndroidPlugin
{
	public const int TYPE_AUCODE = 0;
	public const int TYPE_TOKEN = 1;
	public delegate void CallbackSuccess(int type, string code);
	public delegate void CallbackError(string msg);
	public delegate void CallbackCancel();
	
	public static void PhoneLogin(CallbackSuccess success=null, CallbackError error=null, CallbackCancel cancel=null)
	{
		AndroidJavaClass  cUnityPlayer =
			new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity =
			cUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass cFbActivity =
			new AndroidJavaClass("com.fb.accountkit.plugin.BridgeActivity");
		cFbActivity.CallStatic("Launch", currentActivity, new FBAccountKitAndroidPluginCallback(success, error, cancel));
	}
}
/// <summary>
/// AndroidJavaProxy subclass; the interface name passed to base is what the Java side sees. Its
/// method names and signatures must match that interface.
/// </summary>
public class FBAccountKitAndroidPluginCallback : AndroidJavaProxy
{
	private FBAccountKitAndroidPlugin.CallbackSuccess cbSuccess;
	private FBAccountKitAndroidPlugin.CallbackError cbError;
	private FBAccountKitAndroidPlugin.CallbackCancel cbCancel;

	public FBAccountKitAndroidPluginCallback(FBAccountKitAndroidPlugin.CallbackSuccess success = null, FBAccountKitAndroidPlugin.CallbackError error = null, FBAccountKitAndroidPlugin.CallbackCancel cancel = null) : base("com.fb.accountkit.plugin.Callback")
	{
		cbSuccess = success;
		cbError = error;
		cbCancel = cancel;
	}
	/// <summary>
	/// A delegate left null is skipped, so unwanted callbacks can be omitted.
	/// </summary>
	public void OnError(string msg)
	{
		if (cbError != null)
			cbError(msg);
	}
	public void OnCancel()
	{
		if (cbCancel != null)
			cbCancel();
	}
	public void OnSuccess(int type, string code)
	{
		if (cbSuccess != null)
			cbSuccess(type, code);
	}
}
