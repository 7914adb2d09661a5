/*
 * Drives the menu scene. It shows the last game's end score when a text field is assigned, and
 * offers buttons to load the game scene or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class MainMenu : MonoBehaviour
{
    public TMP_Text highscoreText;

    private void Start()
    {
        if (highscoreText)
        {
            highscoreText.text = GameInfo.endScore.ToString();
        }
    }

    public void Play()
    {
        SceneManager.LoadScene("GameScene");
    }

    public void Quit()
    {
        Application.Quit();
    }
}
