using UnityEngine;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// An enumuerator is the platform where GameAnalytics is currently installed on.
    /// </summary>
    public enum GAPlatform
    {
        /// <summary>
        /// The SDK is initialized but not on a platform, iOS or Android.
        /// </summary>
        None = 0,

        /// <summary>
        /// iOS platform
        /// </summary>
        iOS = 1,

        /// <summary>
        /// Android platform
        /// </summary>
        Android = 2,
    }

    /// <summary>
    /// An enumuerator is the platform a user is signing up from.
    /// </summary>
    public enum GAPlatformSignUp
    {
        /// <summary>
        /// iOS platform.
        /// </summary>
        iOS,

        /// <summary>
        /// Android platform.
        /// </summary>
        Android
    }
}
