/*
 * Wraps Unity Ads for the rewarded video: it reports whether the ad can play, shows it, and
 * restarts the run through GameManager once a result comes back.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour
{
    private GameManager gameManager;

    private void Start()
    {
        gameManager = GameManager.Instance;
    }

    public bool IsRewardAdReady()
    {
        if (!Advertisement.isSupported)
        {
            return false;
        }

        if (Advertisement.IsReady("rewardedVideo"))
        {
            return true;
        }

        return false;
    }

    public bool ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            return true;
        }

        return false;
    }

    private void HandleShowResult(ShowResult result)
    {
        // The result is not checked, so a skipped or failed ad also continues the run.
        gameManager.KeepGoingRestart();
    }
}
