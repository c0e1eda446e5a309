using System;
using UnityEngine.Advertisements;

/// <summary>
/// Shows the ads the player chooses to watch.
/// </summary>
public class AdvertisementManager : Singleton<AdvertisementManager>
{
    private const string RewardedPlacement = "rewardedVideo";

    /// <summary>
    /// Shows a rewarded ad; onComplete is called only when it was watched to the end.
    /// </summary>
    public void DisplayVoluntaryAd(Action onComplete)
    {
        Advertisement.Show(RewardedPlacement, new ShowOptions
        {
            resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    onComplete();
                }
            }
        });
    }
}
