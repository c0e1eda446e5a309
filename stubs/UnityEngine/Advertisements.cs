// Part of the stand-in for the Unity engine: the ad service (UnityEngine.Advertisements). An ad is logged and counts
// as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// How an ad ended.
    /// </summary>
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    /// <summary>
    /// Options of Advertisement.Show.
    /// </summary>
    public class ShowOptions
    {
        /// <summary>
        /// Called with how the ad ended.
        /// </summary>
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>
    /// The ad service.
    /// </summary>
    public static class Advertisement
    {
        /// <summary>
        /// Shows the ad of the placement: logs it, then reports it finished.
        /// </summary>
        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement shown: " + placementId);
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Finished);
            }
        }
    }
}
