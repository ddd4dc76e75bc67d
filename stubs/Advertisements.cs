// Stand-in for Unity's Ads package: an ad service that plays its test ads at once to the end and
// keeps whether the banner shows. It reaches no ad network.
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
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
            Console.WriteLine($"Ads: initialized {gameId}" + (testMode ? " in test mode" : ""));
        }

        public static bool IsReady(string placementId) => initialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine($"Ads: the test ad {placementId} plays to its end");
            showOptions.resultCallback?.Invoke(ShowResult.Finished);
        }

        public static class Banner
        {
            public static bool isShowing { get; private set; }

            public static void Show(string placementId)
            {
                isShowing = true;
                Console.WriteLine($"Ads: banner {placementId} shows");
            }

            public static void Hide(bool destroy)
            {
                isShowing = false;
                Console.WriteLine("Ads: banner hidden");
            }
        }
    }
}
