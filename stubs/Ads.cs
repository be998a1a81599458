// Stand-in for the ad services (ads are not rebuilt): ready once initialized, a shown ad reports that
// it was watched to the end, banners only log.
namespace UnityEngine.Monetization
{
    public enum ShowResult { Failed, Skipped, Finished }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public class PlacementContent
    {
        public string placementId { get; internal set; }
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(ShowAdFinishCallback finishCallback)
        {
            Debug.Log("ad shown: " + placementId);
            // The callback runs at once, inside Show, before it returns. In Unity it comes later,
            // after the ad is closed, and can carry Skipped or Failed.
            finishCallback(ShowResult.Finished);
        }
    }

    public static class Monetization
    {
        internal static bool initialized;

        public static bool isSupported { get { return true; } }
        public static void Initialize(string gameId, bool testMode) { initialized = true; }
        public static bool IsReady(string placementId) { return initialized; }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return initialized ? new ShowAdPlacementContent { placementId = placementId } : null;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string gameId, bool testMode) { Monetization.Monetization.initialized = true; }
        public static bool IsReady(string placementId) { return Monetization.Monetization.initialized; }

        public static class Banner
        {
            public static void Show(string placementId) { Debug.Log("banner shown: " + placementId); }
            public static void Hide(bool destroy) { Debug.Log("banner hidden"); }
        }
    }
}
