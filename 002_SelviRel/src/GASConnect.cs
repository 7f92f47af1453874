using Android.Util;
using RalsaRex.Services;

namespace SelviRel
{
    /// <summary>
    /// App-side singleton of the analytics contract. The analytics service is outside the app, so a
    /// page view is only recorded in the log.
    /// </summary>
    public class GASConnect : IGAService
    {
        private static GASConnect _instance;

        public static GASConnect GetGASInstance()
        {
            if (_instance == null)
                _instance = new GASConnect();
            return _instance;
        }

        public void Track_App_Page(string PageNameToTrack)
        {
            Log.Info("GASConnect", "Page view: " + PageNameToTrack);
        }
    }
}
