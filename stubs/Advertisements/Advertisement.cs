// Stand-in for Unity Ads (UnityEngine.Advertisements). Not Unity's code: a plain stand-in written from the
// scripts' calls. An ad is always ready; showing one only logs it and reports it finished at once, or
// reports what a test set in ResultForTest.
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
        /// <summary>Tests only: what a shown ad reports (a skipped or failed ad).</summary>
        public static ShowResult ResultForTest = ShowResult.Finished;

        public static bool IsReady()
        {
            return true;
        }

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show()
        {
            Show(null, null);
        }

        public static void Show(string placementId)
        {
            Show(placementId, null);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement: Show " + (placementId ?? "default"));
            if (options != null && options.resultCallback != null)
                options.resultCallback(ResultForTest);
        }
    }
}
