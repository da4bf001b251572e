// Stand-in for the Tapjoy Unity plug-in (TapjoyUnity.Tapjoy): it sends nothing and only records what it
// was given, one line a call ("TrackEvent:category|name|..."), in Tapjoy.Calls.
using System.Collections.Generic;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        static readonly List<string> calls = new List<string>();

        public static IReadOnlyList<string> Calls
        {
            get { return calls; }
        }

        /// <summary>
        /// Every call ends here as one appended line; the real Tapjoy plug-in reports events,
        /// purchases and user levels to Tapjoy's service instead.
        /// </summary>
        static void Record(string method, params object[] args)
        {
            calls.Add(method + ":" + string.Join("|", args));
        }

        public static void TrackEvent(string category, string name, long value)
        {
            Record("TrackEvent", category, name, value);
        }

        public static void TrackEvent(string category, string name, string parameter1)
        {
            Record("TrackEvent", category, name, parameter1);
        }

        public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
        {
            Record("TrackEvent", category, name, parameter1, parameter2, value);
        }

        public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1name, long value1, string value2name, long value2, string value3name, long value3)
        {
            Record("TrackEvent", category, name, parameter1, parameter2, value1name, value1, value2name, value2, value3name, value3);
        }

        public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId = null)
        {
            Record("TrackPurchase", productId, currencyCode, productPrice, campaignId);
        }

        public static void SetUserLevel(int userLevel)
        {
            Record("SetUserLevel", userLevel);
        }
    }
}
