// Stand-in for the Google Mobile Ads (AdMob) Unity plug-in, namespace GoogleMobileAds.Api.
// Every ad loads: LoadAd raises OnAdLoaded on the next frame and IsLoaded is then true. Show raises
// OnAdOpening at once and, on the next frame, OnAdClosed (a rewarded video raises OnAdStarted and
// OnAdRewarded with a Reward of 1 "reward" before it closes); a shown ad is no longer loaded.
// Banners keep only their size. InterstitialAd.Shown counts the interstitials shown (for tests).
// A shown ad and a banner's Show and Hide print a line to StandIn.Output ("[ad] interstitial shown").
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);

        public int Width { get; private set; }
        public int Height { get; private set; }

        AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; internal set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; internal set; }
        public double Amount { get; internal set; }
    }

    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    /// <summary>What the three ad kinds share: their events and their loaded state.</summary>
    public abstract class AdEvents
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected bool loaded;

        protected void Load()
        {
            StandIn.NextFrame(() =>
            {
                loaded = true;
                if (OnAdLoaded != null)
                    OnAdLoaded(this, EventArgs.Empty);
            });
        }

        /// <summary>Opens a loaded ad (false when none is loaded).</summary>
        protected bool Open()
        {
            if (!loaded)
                return false;
            loaded = false;
            if (OnAdOpening != null)
                OnAdOpening(this, EventArgs.Empty);
            return true;
        }

        protected void Close()
        {
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }
    }

    public class BannerView : AdEvents
    {
        readonly string size;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            size = adSize.Width + "x" + adSize.Height;
        }

        public BannerView(string adUnitId, AdSize adSize, int x, int y)
        {
            size = adSize.Width + "x" + adSize.Height;
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            StandIn.Output.WriteLine("[ad] banner " + size + " shown");
        }

        public void Hide()
        {
            StandIn.Output.WriteLine("[ad] banner " + size + " hidden");
        }

        public void Destroy()
        {
        }
    }

    public class InterstitialAd : AdEvents
    {
        internal static int Shown;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!Open())
                return;
            Shown++;
            StandIn.Output.WriteLine("[ad] interstitial shown");
            StandIn.NextFrame(Close);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class RewardBasedVideoAd : AdEvents
    {
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!Open())
                return;
            StandIn.Output.WriteLine("[ad] rewarded video shown");
            StandIn.NextFrame(() =>
            {
                if (OnAdStarted != null)
                    OnAdStarted(this, EventArgs.Empty);
                if (OnAdRewarded != null)
                    OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
                Close();
            });
        }
    }
}
