/*
 * Wraps Unity Ads in static methods. It initializes on first use and shows the rewarded placement.
 * When the ad ends, it tells a single stored callback whether the viewer finished it, then clears
 * that callback.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using ADUtils;

namespace ADUtils
{
	public class UnityAdsManager : MonoBehaviour
	{
		static string gameID = "YOUR_UNITY_ADS_GAME_ID";
		public static string placementId = "rewardedVideo";
		static bool bInitialized_ = false;
		static ADCallback cCallback_ = null;

		public static void Initialize()
		{
			if(Advertisement.isSupported)
			{
				Advertisement.Initialize (gameID, false);
				bInitialized_ = true;
			}
		}

		public static bool IsReady()
		{
			if(!bInitialized_)
			{
				Debug.Log("UnityAds is not initialized");
				// This starts initialization but still reports not ready, so the first call after
				// launch returns false.
				Initialize();
				return false;
			}

			return Advertisement.IsReady ();
		}

		public static void ShowAd(ADCallback cCallback = null)
		{
			if(!bInitialized_)
			{
				Debug.Log("UnityAds is not initialized");
				Initialize();
			}
			if(Advertisement.IsReady()) 
			{
				// Setting this flag makes the next AdmobManager.AdmobOn call skip its
				// interstitial.
				MonoSingleton<GameDataManager>.inst.nointerstitial = true;
				cCallback_ = cCallback;
				Advertisement.Show (placementId, new ShowOptions {resultCallback = FinishAd});
			}
		}

		public static void FinishAd(ShowResult cResult)
		{
			if(cCallback_ != null)
			{
					cCallback_ (cResult == ShowResult.Finished);
					cCallback_ = null;
			}
		}
	}
}
