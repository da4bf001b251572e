/*
 * Runs Google Mobile Ads as a singleton that survives scene loads: one interstitial, one rewarded
 * video and three banner views. Admob_Connect starts a coroutine that checks reachability every 7
 * seconds. Once the device is online, it initializes the SDK, loads the interstitial, wires and
 * loads the rewarded video, and requests the first two banners; nothing in this class requests the
 * third banner. Each ad type reloads itself from its own handlers: a closed interstitial is
 * destroyed and rebuilt, a closed video is requested again, and failed banner loads retry after 7
 * seconds. A PlayerPrefs "noad" value of 1 suppresses the interstitial and the second banner.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;

public class AdmobManager : MonoSingleton<AdmobManager>
{
    /// <summary>
    /// Passed to MobileAds.Initialize as the app identifier; the interstitial's own unit ID is set
    /// inside ResetAD.
    /// </summary>
    protected string InterstitialID = "YOUR_ADMOB_APP_ID";
    protected InterstitialAd interstitial;
    RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// True from the moment an interstitial is shown until its close handler runs.
    /// </summary>
    public bool bInterstitial;

    private void Awake()
    {
        // Keeping this object across scenes keeps the ad objects and their event handlers alive.
        DontDestroyOnLoad(this);
    }
    /// <summary>
    /// Set after the one-time SDK setup succeeds; it ends the polling loop in ADMOB_ConnectSetting.
    /// </summary>
    public bool isConnectCheck;

    public void Admob_Connect()
    {
        // The coroutine is started by name. Calling this again before a connection succeeds starts
        // a second polling loop.
        StartCoroutine("ADMOB_ConnectSetting");
    }
    IEnumerator ADMOB_ConnectSetting()
    {
        while (!isConnectCheck)
        {
            // Only reachability is tested. When it reports no network, the loop waits 7 seconds
            // and tests again.
            if(Application.internetReachability != NetworkReachability.NotReachable)
            {                              
                MobileAds.Initialize(InterstitialID);
                // ResetAD creates and loads an ad, so it runs only after MobileAds.Initialize.
                ResetAD();

				// Handlers are attached to the shared rewarded instance once, because this branch
				// runs a single time and then ends the coroutine.
				rewardBasedVideo = RewardBasedVideoAd.Instance;

				// Called when an ad request has successfully loaded.
				rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
				// Called when an ad request failed to load.
				rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
				// Called when an ad is shown.
				rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
				// Called when the ad starts to play.
				rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
				// Called when the user should be rewarded for watching a video.
				rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
				// Called when the ad is closed.
				rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
				// Called when the ad click caused the user to leave the application.
				rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

				RequestRewardBasedVideo();//동영상 보상 광고 요청.

                RequestBanner();                
                RequestBanner2();


                // Marking the connection done and breaking ends the coroutine for good; there is
                // no later reconnect.
                isConnectCheck = true;

                yield break;
            }
            else
            {
                yield return new WaitForSeconds(7f);
            }
        }
    }

    /// <summary>
    /// Builds a fresh interstitial and starts loading it. When offline it does nothing, leaving the
    /// current interstitial field as it was.
    /// </summary>
    public void ResetAD()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

            // Initialize an InterstitialAd.
            this.interstitial = new InterstitialAd(adUnitId);
            // Called when an ad request has successfully loaded.
            this.interstitial.OnAdLoaded += HandleOnInterstitialAdLoaded;
            // Called when an ad request failed to load.
            this.interstitial.OnAdFailedToLoad += HandleOnInterstitialAdFailedToLoad;
            // Called when an ad is shown.
            this.interstitial.OnAdOpening += HandleOnInterstitialAdOpened;
            // Called when the ad is closed.
            this.interstitial.OnAdClosed += HandleOnInterstitialAdClosed;
            // Called when the ad click caused the user to leave the application.
            this.interstitial.OnAdLeavingApplication += HandleOnInterstitialAdLeavingApplication;

            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();
            // Load the interstitial with the request.
            this.interstitial.LoadAd(request);
        }
    }

    #region Interstitial callback handlers

    /// <summary>
    /// The loaded, failed, opened and leaving handlers only log; the close handler is the one that
    /// changes state.
    /// </summary>
    public void HandleOnInterstitialAdLoaded(object sender, System.EventArgs args)
    {
        print("HandleAdLoaded event received");
    }

    public void HandleOnInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleOnInterstitialAdOpened(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleOnInterstitialAdClosed(object sender, System.EventArgs args)
    {
        print("HandleAdClosed event received");
        // Clears the showing flag, frees the shown ad and starts loading a replacement, so a later
        // AdmobOn can find one ready.
        bInterstitial = false;
        interstitial.Destroy();
        ResetAD();
    }

    public void HandleOnInterstitialAdLeavingApplication(object sender, System.EventArgs args)
    {
        print("HandleAdLeavingApplication event received");
    }

    #endregion

    /// <summary>
    /// Checks run in order: a "noad" value of 1 stops everything. A pending nointerstitial flag,
    /// set by UnityAdsManager.ShowAd, is consumed and skips just this call. Then, if online, a
    /// loaded ad is shown; otherwise a new load starts and nothing appears this time.
    /// </summary>
    public void AdmobOn()
    {
		if (PlayerPrefs.GetInt ("noad", 0) == 1)
		{
			return;
		}
			
            if (MonoSingleton<GameDataManager>.inst.nointerstitial)
            {
                // Resetting here means only the first interstitial chance after a Unity rewarded
                // ad is skipped.
                MonoSingleton<GameDataManager>.inst.nointerstitial = false;
                return;
            }
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    if (interstitial.IsLoaded())
                    {
                        bInterstitial = true;
                        interstitial.Show();
                    }
                    else
                    {
                        // The ad is not ready yet; a new interstitial replaces the field without
                        // destroying the old one, and nothing is shown on this call.
                        ResetAD();
                }
            }
                else
                {
                    return;
                }
    }

    public bool isLoad()
    {
        return false;
    }

    private void Interstitial_OnAdClosed(object sender, System.EventArgs e)
    {
        Debug.Log("Interstitial_OnAdCLosed");

        interstitial.Destroy();

        ResetAD();
    }

    /// <summary>
    /// Loads the next video on the shared instance; it runs once at connect and again each time a
    /// video closes.
    /// </summary>
    void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

    public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
        Debug.Log("HandleRewardBasedVideoLoaded");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
        Debug.Log("HandleRewardBasedVideoFailedToLoad");
    }

    public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
        Debug.Log("HandleRewardBasedVideoOpened");
    }

    public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
        Debug.Log("HandleRewardBasedVideoStarted");
    }

    public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        // Requesting on close keeps a video loading for the next ShowRewardBasedVideo, whether or
        // not the user earned the reward.
        RequestRewardBasedVideo();
        Debug.Log("HandleRewardBasedVideoClosed");
    }

    /// <summary>
    /// Only logs the reward type and amount; this class grants nothing itself.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {

        string type = args.Type;
        double amount = args.Amount;
        print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);

        Debug.Log("HandleRewardBasedVideoRewarded" + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
        Debug.Log("HandleRewardBasedVideoLeftApplication");
    }

    /// <summary>
    /// Only logs if the connect coroutine has not run yet or the video is still loading; the caller
    /// gets no result either way.
    /// </summary>
    public void ShowRewardBasedVideo()
    {
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        { 
            Debug.Log("ShowRewardBasedVideo not load");
        }
    }

    // 배너광고    
    BannerView bannerView;
    /// <summary>
    /// False while a fresh first banner is loading; the first successful load sets it and hides the
    /// banner.
    /// </summary>
    public bool bBannerLoad;
    /// <summary>
    /// Shared by all three banners: any banner opening sets it, and a load of banner 1 or 3 clears
    /// it.
    /// </summary>
    public bool bBanner_Click;

    int nBannerLolling;
    /// <summary>
    /// Replaces the first banner. It destroys any existing view and resets bBannerLoad so the next
    /// load hides it, then loads a medium rectangle at the fixed position (10, 55).
    /// </summary>
    public void RequestBanner()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
            

            if (bannerView != null)
            {
                bannerView.Destroy();
            }

            bBannerLoad = false;

            int nHeight = Screen.height;
            int nAdHeight = GoogleMobileAds.Api.AdSize.MediumRectangle.Height;
            // This value is only logged; the view below uses fixed coordinates. With a 1920-pixel
            // screen and the 250-high medium rectangle, the result is (960 - 250) / 2 = 355.
            int nPosition = ((nHeight / 2) - nAdHeight) / 2;
            Debug.Log("Banner Size : " + GoogleMobileAds.Api.AdSize.MediumRectangle.Width + " : " + GoogleMobileAds.Api.AdSize.MediumRectangle.Height + " : " + nHeight);
            Debug.Log("Banner position : " + nPosition);

            bannerView = new BannerView(adUnitId, AdSize.MediumRectangle, 10, 55);
                                          
            bannerView.OnAdLoaded += HandleOnAdLoaded;
            bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            bannerView.OnAdOpening += HandleOnAdOpened;
            bannerView.OnAdClosed += HandleOnAdClosed;
            bannerView.OnAdLeavingApplication += HandleOnAdLeavingApplication;

            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);
        }
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
		Debug.Log ("HandleOnAdLoaded");
       
        // Only the first load after each RequestBanner hides the banner, so it appears only
        // through Banner_Show; later loads leave its visibility alone.
        if (!bBannerLoad)
        {
            bannerView.Hide();
            bBannerLoad = true;
        }

        bBanner_Click = false;
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
		Debug.Log ("HandleOnAdFailedToLoad");
        bBannerLoad = false;
        // Retries after 7 seconds. RequestBanner destroys and recreates the view; when offline it does
        // nothing, which ends the retry chain.
        Invoke("RequestBanner", 7f);
    }

    public void HandleOnAdOpened(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
        Debug.Log("HandleOnAdOpened");
		bBanner_Click = true;
    }

    public void HandleOnAdClosed(object sender, System.EventArgs args)
    {
        print("HandleAdClosed event received");
        Debug.Log("HandleOnAdClosed");
    }

    public void HandleOnAdLeavingApplication(object sender, System.EventArgs args)
    {
        print("HandleAdLeavingApplication event received");
        Debug.Log("HandleOnAdLeavingApplication");
    }

    /// <summary>
    /// When offline the call is ignored; bannerView exists only after RequestBanner has run online
    /// at least once.
    /// </summary>
    public void Banner_Show()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            bannerView.Show();
        }
    }
   
    public void Banner_Hide()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            bannerView.Hide();
        }
    }

    /// <summary>
    /// bannerView keeps its reference after this call, so a new usable banner comes only from
    /// RequestBanner.
    /// </summary>
    public void Banner_Destoy()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }

    // 배너광고2
    BannerView bannerView2;
    public bool bBannerLoad2;    

    /// <summary>
    /// Replaces the top standard banner unless "noad" is 1, and hides it right after the load
    /// starts, so it stays hidden until Banner_Show2. Offline calls and calls with ads removed both
    /// leave any existing view untouched.
    /// </summary>
    public void RequestBanner2()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            string adUnitId = "YOUR_BANNER2_AD_UNIT_ID";

			if (PlayerPrefs.GetInt ("noad", 0) == 1)
			{
				return;
			}

            if (bannerView2 != null)
            {
                bannerView2.Destroy();
            }

            bannerView2 = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);

            bannerView2.OnAdLoaded += HandleOnAdLoaded2;
            bannerView2.OnAdFailedToLoad += HandleOnAdFailedToLoad2;
            bannerView2.OnAdOpening += HandleOnAdOpened2;
            bannerView2.OnAdClosed += HandleOnAdClosed2;
            bannerView2.OnAdLeavingApplication += HandleOnAdLeavingApplication2;

            AdRequest request = new AdRequest.Builder().Build();
            bannerView2.LoadAd(request);
            bannerView2.Hide();
        }
    }

    public void HandleOnAdLoaded2(object sender, System.EventArgs args)
    {
		Debug.Log ("HandleOnAdLoaded");        
    }

    public void HandleOnAdFailedToLoad2(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
		Debug.Log ("HandleOnAdFailedToLoad");  
        // Retries like the first banner; the chain stops once the device is offline or "noad" is
        // 1, since RequestBanner2 then returns before loading.
        Invoke("RequestBanner2", 7f);
    }

    public void HandleOnAdOpened2(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
        Debug.Log("HandleOnAdOpened");
        // Writes the click flag shared with the other two banners.
        bBanner_Click = true;
    }

    public void HandleOnAdClosed2(object sender, System.EventArgs args)
    {
        print("HandleAdClosed event received");
        Debug.Log("HandleOnAdClosed");
    }

    public void HandleOnAdLeavingApplication2(object sender, System.EventArgs args)
    {
        print("HandleAdLeavingApplication event received");
        Debug.Log("HandleOnAdLeavingApplication");
    }

    public void Banner_Show2()
    {
		// With ads removed the second banner may never have been created, so show and hide both
		// return early.
		if (PlayerPrefs.GetInt ("noad", 0) == 1)
		{
			return;
		}

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            bannerView2.Show();
        }        
    }

    public void Banner_Hide2()
    {
		if (PlayerPrefs.GetInt ("noad", 0) == 1)
		{
			return;
		}

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            bannerView2.Hide();
        }
    }


    // 배너광고3
    BannerView bannerView3;
    public bool bBannerLoad3;

    /// <summary>
    /// Same setup as RequestBanner, for another medium rectangle at the same fixed position with
    /// its own load flag and handlers.
    /// </summary>
    public void RequestBanner3()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            string adUnitId = "YOUR_BANNER3_AD_UNIT_ID";


            if (bannerView3 != null)
            {
                bannerView3.Destroy();
            }

            bBannerLoad3 = false;

            int nHeight = Screen.height;
            int nAdHeight = GoogleMobileAds.Api.AdSize.MediumRectangle.Height;
            int nPosition = ((nHeight / 2) - nAdHeight) / 2;
            Debug.Log("Banner Size : " + GoogleMobileAds.Api.AdSize.MediumRectangle.Width + " : " + GoogleMobileAds.Api.AdSize.MediumRectangle.Height + " : " + nHeight);
            Debug.Log("Banner position : " + nPosition);

            bannerView3 = new BannerView(adUnitId, AdSize.MediumRectangle, 10, 55);

            bannerView3.OnAdLoaded += HandleOnAdLoaded3;
            bannerView3.OnAdFailedToLoad += HandleOnAdFailedToLoad3;
            bannerView3.OnAdOpening += HandleOnAdOpened3;
            bannerView3.OnAdClosed += HandleOnAdClosed3;
            bannerView3.OnAdLeavingApplication += HandleOnAdLeavingApplication3;

            AdRequest request = new AdRequest.Builder().Build();
            bannerView3.LoadAd(request);
        }
    }

    public void HandleOnAdLoaded3(object sender, System.EventArgs args)
    {
        Debug.Log("HandleOnAdLoaded");

        // As with the first banner, only the first load after a request hides the view.
        if (!bBannerLoad3)
        {
            bannerView3.Hide();
            bBannerLoad3 = true;
        }

        bBanner_Click = false;        
    }

    public void HandleOnAdFailedToLoad3(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
        Debug.Log("HandleOnAdFailedToLoad");
        bBannerLoad3 = false;
        // Retries every 7 seconds while loads fail and the device is online.
        Invoke("RequestBanner3", 7f);
    }

    public void HandleOnAdOpened3(object sender, System.EventArgs args)
    {
        print("HandleAdOpened event received");
        Debug.Log("HandleOnAdOpened");
        bBanner_Click = true;
    }

    public void HandleOnAdClosed3(object sender, System.EventArgs args)
    {
        print("HandleAdClosed event received");
        Debug.Log("HandleOnAdClosed");
    }

    public void HandleOnAdLeavingApplication3(object sender, System.EventArgs args)
    {
        print("HandleAdLeavingApplication event received");
        Debug.Log("HandleOnAdLeavingApplication");
    }
}
