// Stand-in for the Unity Ads service: no ad is ever ready, and showing one reports Failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Finished }
    public class ShowOptions
    {
        public bool pause { get; set; }
        public Action<ShowResult> resultCallback { get; set; }
    }
    public static class Advertisement
    {
        public static bool IsReady() { return false; }
        public static void Show() { Show(null, null); }
        public static void Show(string placementId, ShowOptions options) { options?.resultCallback?.Invoke(ShowResult.Failed); }
    }
}
