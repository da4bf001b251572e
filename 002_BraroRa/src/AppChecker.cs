/*
 * Asks an Android Java plugin whether the named application is a play application, and returns
 * false on every other platform without touching the plugin.
 */
using UnityEngine;

public class AppChecker
{
	static AndroidJavaObject _plugin;

	static AppChecker(){
		if (Application.platform != RuntimePlatform.Android ) {
			return;
		}

		using (AndroidJavaClass obj = new AndroidJavaClass ("com.appchecker.AppCheckActivity")) {
			_plugin = obj.CallStatic<AndroidJavaObject>("instance");
		}
	}

	public static bool isPlayApplication(string name){
		if (Application.platform == RuntimePlatform.Android ) {
			return _plugin.Call<bool>("isPlayApplication", name);
		}	

		return false;
	}
}
