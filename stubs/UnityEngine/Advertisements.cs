// Stand-in for Unity Ads. A rewarded video unlocks items, so it is treated like a purchase: no ad is
// ever ready, and only a test's own call (MakeReady) may make a placement ready and choose the result.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        const string DefaultPlacement = "video";
        static readonly Dictionary<string, ShowResult> ready = new Dictionary<string, ShowResult>();

        internal static void MakeReady(string placementId, ShowResult result) => ready[placementId] = result;

        internal static void Reset() => ready.Clear();

        public static bool IsReady() => IsReady(DefaultPlacement);

        public static bool IsReady(string placementId) => ready.ContainsKey(placementId);

        public static void Show() => Show(DefaultPlacement);

        public static void Show(string placementId) => Show(placementId, null);

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = ready.TryGetValue(placementId, out var chosen) ? chosen : ShowResult.Failed;
            Debug.Log("Unity Ads: placement " + placementId + " shown: " + result);
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
