using System;
using UnityEngine.Advertisements;

/// <summary>The game's ads over Unity Ads, placed in the boot scene: rewarded videos and the interstitial video.</summary>
public class AdsManager : ManualSingletonMono<AdsManager>
{
    public string gameId = "1234567";

    public string rewardedPlacementId = "rewardedVideo";

    public string videoPlacementId = "video";

    public void OnStart()
    {
        Advertisement.Initialize(gameId);
    }

    public bool IsCheckAdsAvailable()
    {
        return Advertisement.IsReady(rewardedPlacementId);
    }

    public void ShowRewardedVideo(Action<bool> callback)
    {
        if (!IsCheckAdsAvailable())
        {
            SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.NotAvailableAdsDialog);
            callback(false);
            return;
        }
        Advertisement.Show(rewardedPlacementId, new ShowOptions
        {
            resultCallback = result => callback(result == ShowResult.Finished)
        });
    }

    public void ShowVideo(Action<bool> callback)
    {
        if (!Advertisement.IsReady(videoPlacementId))
        {
            callback(false);
            return;
        }
        Advertisement.Show(videoPlacementId, new ShowOptions
        {
            resultCallback = result => callback(result != ShowResult.Failed)
        });
    }
}
