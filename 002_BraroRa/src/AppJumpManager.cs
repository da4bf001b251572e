/*
 * Bridges to an Android Java plugin that checks whether a package is installed, launches another
 * app and opens a download link for it. Calls go to the object fetched once by the static
 * constructor; on other platforms nothing is called and the check returns false.
 */
using UnityEngine;

public class AppJumpManager
{
        private static AndroidJavaObject _plugin;
		
        static AppJumpManager()
        {
			if(Application.platform != RuntimePlatform.Android)
			return;
				
                using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.appjump.AppJumpActivity"))
                {
					// _plugin stays null off Android, so each public method repeats the platform
					// test before using it.
					_plugin = cls_UnityPlayer.CallStatic<AndroidJavaObject>("instance");
				}
		}//end of static AppJumpManager()
		
		//check package
        public static bool isInstalledApplication(string packageName)
        {
			if(Application.platform == RuntimePlatform.Android){
				return _plugin.Call<bool>("isInstalledApplication", packageName);
			}
			return false;
        }
		
		//move next activity
		public static void anotherAppJump(string packageName){
			if(Application.platform == RuntimePlatform.Android){
				_plugin.Call("anotherAppJump",packageName);
			}
		}
		
		//goDownloadLink
		public static void goDownloadLink(string packageName){
			if(Application.platform == RuntimePlatform.Android){
				_plugin.Call("goDownloadLink",packageName);
			}
		}
	
}
