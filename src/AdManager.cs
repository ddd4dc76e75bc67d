/*
 * Sets up Unity Ads in test mode at startup and keeps a saved fail counter and a purchase flag in
 * PlayerPrefs. Depending on the flag, it starts a banner that waits until it is ready or hides the
 * banner. ShowAd is the public entry point; it reads the saved counter rather than the failCount
 * field and hands off to the rewarded-video coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    public int failCount = 3; // Amount of obstacle or enemy failures before ad player.

    void Start()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);
        // The inspector value only sets the key the first time; after that the saved value
        // replaces the field.
        if (!PlayerPrefs.HasKey("FailCount")) // Saves int to game and allows game to acknowledge where the player is over a session.
        {
            PlayerPrefs.SetInt("FailCount", failCount);
        }
        else
        {
            failCount = PlayerPrefs.GetInt("FailCount"); // Saves new value if player has already been saved.
        }

        // On the very first run the key is only created as 0, so the banner does not appear until
        // the next launch.
        if (!PlayerPrefs.HasKey("PaidApp")) // Remove Ads option.
        {
            PlayerPrefs.SetInt("PaidApp", 0);
        }
        else if (PlayerPrefs.GetInt("PaidApp") == 0) // Plays Banner Ad inside a coroutine.
        {
            StartCoroutine(ShowBannerWhenReady());
        }
        else if (PlayerPrefs.GetInt("PaidApp") == 1) // Hides the banner ad if a pruchase is made.
        {
            Advertisement.Banner.Hide(true);
        }
    }

    public void ShowAd()
    {
        if(PlayerPrefs.GetInt("FailCount") <= 0) // If the player fails 3 times then an ad is played.
        {
            StartCoroutine(ShowRewardedAd());
            // The reset runs as soon as the coroutine starts, before its one-second wait, so the
            // counter is reset even when no video turns out to be ready.
            PlayerPrefs.SetInt("FailCount", 2); // Resets FailCount.
        }
    }

    public IEnumerator ShowRewardedAd()
    {
        yield return new WaitForSeconds(1);

        if (Advertisement.IsReady("rewardedVideo")) 
        {
            var showOptions = new ShowOptions { resultCallback = HandleShowResult }; // Displays the result of the ad video.
            Advertisement.Show("rewardedVideo", showOptions);
        }
    }

    public IEnumerator ShowBannerWhenReady() // Play the banner ad as a coroutine after the ad is ready and waiting 0.5 seconds between trying.
    {
        // Checks every half second with no limit, so the coroutine ends only when the banner
        // placement is ready or this component stops running.
        while (!Advertisement.IsReady("banner"))
        {
            yield return new WaitForSeconds(0.5f);
        }
        Advertisement.Banner.Show("banner");
    }

    void HandleShowResult(ShowResult result) // Test results that display which state the add is in.
    {
        switch (result)
        {
            case ShowResult.Finished:
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
