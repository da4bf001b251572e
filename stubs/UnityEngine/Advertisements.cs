// Stand-in for Unity Ads (UnityEngine.Advertisements): ads are supported and ready; Show reports
// ShowResult.Finished to the options' callback on the next frame. Show prints "[ad] video shown: <placement>".
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
        }

        public static bool IsReady()
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            StandIn.Output.WriteLine("[ad] video shown: " + placementId);
            if (showOptions != null && showOptions.resultCallback != null)
                StandIn.NextFrame(() => showOptions.resultCallback(ShowResult.Finished));
        }
    }
}
