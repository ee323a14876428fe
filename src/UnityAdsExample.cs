/*
 * Shows Unity Ads: a plain ad when one is ready, and a rewarded video whose result callback grants
 * the reward through GamePlayUI only when the video was watched to the end.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Debug = UnityEngine.Debug;

public class UnityAdsExample : MonoBehaviour
{
    public GamePlayUI gamePlayUI;

    public void ShowAd()
    {
        if (Advertisement.IsReady()) // verifie si l'ad est valide
        {
            Advertisement.Show();
        }
    }

    public void ShowRewardedAd()
    {
        // If no rewarded video is ready nothing is shown, so no result callback runs and no reward
        // is given.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    // si les adds sont suivis jusqu'a la fin --> SUCCESS | si l'user skip --> SKIPPED
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                gamePlayUI.SuccessfullyAddShown(); // gere la reward
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            // A failed show is logged as an error and grants nothing.
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
