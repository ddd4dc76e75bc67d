using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class ScoreManager : MonoBehaviour
{
    // score text resources
    public Text gameTimer;
    public Animator multiplier;
    public Text playerScore;
    public Text highScore;
    public Text coinDisplay; // displays in game coin count during the game
    public Text coinTotalDisplay; // displays coin total on main menu
    // coin variables
    [HideInInspector]
    public int coinTotal = 0;
    private int coinCount;
    // score variables
    [HideInInspector]
    public float clockSpeed = 1.0f; 
    private float scoreCount = 0.0f; // current score cycle value
    private float scoreTotal = 0.0f; // current player score
    private float firstDeathCount = 0.0f;
    private float secondDeathCount = 0.0f;
    private float thirdDeathCount = 0.0f;
    // end of game score update
    private float gameOverHighScore;
    private float gameOverLevelScore;
  
    private GameManager gameManager;

    public void Start()
    {    
        gameOverHighScore = PlayerPrefs.GetFloat("HighScore"); // high score sotrage during platform game mode
        coinTotal = PlayerPrefs.GetInt("Coins"); // coin value store for shop
        gameManager = FindObjectOfType<GameManager>();
    }

    void Update()
    {
        if (gameManager.gameActive)
        {
            DisplayCountdown();
        }
        else
        {
            UpdatedScore();
        }
               
       
    }

    private void FixedUpdate() // reserve fixed update for smooth score count down
    {
        Countdown();       
    }

    // count up timer while player is alive
    public void DisplayCountdown() // score timer during play mode
    {
       gameTimer.transform.gameObject.SetActive(true); // reactivates after game start
        gameTimer.text = scoreTotal.ToString("F0");
 
    }

    public void Countdown() // score calculator from passed time and kills
    {
        if(scoreCount < 1) // fixed score multiplier cycle
        {
            scoreCount += clockSpeed * Time.deltaTime;
        }   
        else // when cycle finished, add kills and reset cycle value
        {
            scoreTotal += gameManager.deathCount;
            scoreCount = 0;
        }
    }

    public void ResetCountdown() // sets score display to off
    {
        gameTimer.transform.parent.gameObject.SetActive(false);       
    }


    // counts up - through animation events - how long it took to kill the required enemies to increases death number
    public IEnumerator UpdateMultiplier() // tracks duration of death cycle between each sequital death to achieve combo count
    {
        switch (gameManager.deathCount)
        {
            case 2: // count down 2 kills
                firstDeathCount = scoreCount; // carry forward last death value
                multiplier.SetTrigger("FirstDeath");
                break;

            case 1:
                secondDeathCount = scoreCount - firstDeathCount;
                multiplier.SetTrigger("SecondDeath");
                break;

            case 0: // no kills left on counter
                thirdDeathCount = scoreCount - secondDeathCount - firstDeathCount;
                
                // Record custom values
                Analytics.CustomEvent("Deaths", new Dictionary<string, object>
                {
                    { "FirstDeath", firstDeathCount },
                    { "SecondDeath", secondDeathCount },
                    { "ThirdDeath", thirdDeathCount },
                    
                });
                break;
        }
        yield return null;
    }

    public void UpdatedScore() // high score recorded and stored during score screen if valid, stored in playerprefs
    {
        if (scoreTotal >= PlayerPrefs.GetFloat("HighScore")) // returning users working high score, confirmed at end of game
        {
            PlayerPrefs.SetFloat("HighScore", scoreTotal);
        }      
    }

    public void DisplayHighScore() // after player has died set high score - compares working high score with last run score - displays at end of game
    {
         if (gameOverLevelScore > gameOverHighScore) // new high score?
            {
                gameOverHighScore = gameOverLevelScore;
                PlayerPrefs.SetFloat("HighScore", gameOverHighScore);
                highScore.text = gameOverHighScore.ToString("F0");
            }
            else
            {
                highScore.text = gameOverHighScore.ToString("F0");
            }  
    }

    public void DisplayRunScore() // displays the last run score at end of game
    {
        gameOverLevelScore = scoreTotal;
        playerScore.text = gameOverLevelScore.ToString("F0");
    }

    public IEnumerator SimpleCoinPickup(int coinValue) // works in game to display the coin total currently collected during run
    {
        coinCount += coinValue;
        coinDisplay.text = coinCount.ToString("F0") + " Coins";
        yield return null;
    }

    public IEnumerator StoreCollectedCoins() // store collected coins when player has died
    {
        coinTotal += coinCount; // adds to player coin total
        coinTotalDisplay.text = coinTotal.ToString() + " Total Coins"; // to be displayed of main menu
        PlayerPrefs.SetInt("Coins", coinTotal); // stores new coin total
        yield return null;
    } 
}
