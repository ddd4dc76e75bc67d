/*
 * Runs the game: Start sets every player running, and PlayerDies marks a lane dead and counts down
 * the players still running. When the last one is down the game is over: the scores and coins are
 * shown and stored, one failure is counted and the ad manager may play a rewarded ad.
 */
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    [HideInInspector]
    public bool gameActive;
    [HideInInspector]
    public int deathCount = 3; // Players still running.
    [HideInInspector]
    public bool topPlayerDead;
    [HideInInspector]
    public bool centerPlayerDead;
    [HideInInspector]
    public bool bottomPlayerDead;

    // Set References
    private PlayerManager playerManager;
    private ScoreManager scoreManager;
    private AdManager adManager;

    void Start()
    {
        playerManager = FindObjectOfType<PlayerManager>();
        scoreManager = FindObjectOfType<ScoreManager>();
        adManager = FindObjectOfType<AdManager>();

        // Start the run for every player
        playerManager.topPlayerController.animatedCharacter.SetBool("RunActive", true);
        playerManager.centerPlayerController.animatedCharacter.SetBool("RunActive", true);
        playerManager.bottomPlayerController.animatedCharacter.SetBool("RunActive", true);
        gameActive = true;
    }

    public IEnumerator PlayerDies(int activePlayer) // Lane 0 top, 1 center, 2 bottom.
    {
        switch (activePlayer)
        {
            case 0:
                topPlayerDead = true;
                break;
            case 1:
                centerPlayerDead = true;
                break;
            case 2:
                bottomPlayerDead = true;
                break;
        }
        deathCount--;
        StartCoroutine(scoreManager.UpdateMultiplier());
        playerManager.KillPlayerTrack();

        // Game over when no player is left
        if (deathCount == 0)
        {
            gameActive = false;
            scoreManager.ResetCountdown();
            scoreManager.DisplayRunScore();
            scoreManager.DisplayHighScore();
            StartCoroutine(scoreManager.StoreCollectedCoins());

            PlayerPrefs.SetInt("FailCount", PlayerPrefs.GetInt("FailCount") - 1); // Counts one failure.
            adManager.ShowAd();
        }
        yield return null;
    }
}
