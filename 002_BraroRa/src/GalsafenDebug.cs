/*
 * Log takes any object and returns without output in either branch.
 */
using UnityEngine;

class GalsafenDebug
{
	public static void Log( object sStr )
	{
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			return;
		}
	}
}
