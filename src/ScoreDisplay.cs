/*
 * Shows the saved high score on start, read from PlayerPrefs with no decimals; a missing key shows
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScoreDisplay : MonoBehaviour
{
    public Text Highscore;

    void Start()
    {
        DisplayHighScore();      
    }

    public void DisplayHighScore() // shows the stored high score
    {
        Highscore.text = (PlayerPrefs.GetFloat("HighScore")).ToString("F0");
    }
}
