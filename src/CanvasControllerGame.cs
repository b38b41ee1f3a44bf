/*
 * Drives the in-run HUD, which has a countdown label and a distance readout that other code shows,
 * hides and fills through the public setters, plus a pause button. The countdown starts hidden
 * after the base setup runs, and ResetForNewGame hides both elements again between runs.
 */
using TMPro;
using UnityEngine;

public class CanvasControllerGame : CanvasController
{
    [SerializeField] private GameObject distanceDisplayGo;
    [SerializeField] private TMP_Text distanceDisplayText;
    [SerializeField] private TMP_Text countDownText;

    protected override void Start()
    {
        base.Start();
        countDownText.enabled = false;
    }

    //Special Case 'Reset for new game', don't call base
    public void ResetForNewGame()
    {
        countDownText.enabled = false;
        DistanceDisplayActive(false);
    }

    public void SetCountDownText(string textValue)
    {
        countDownText.text = textValue;
    }

    public void CountDownTextEnabled(bool enabledOrNo)
    {
        countDownText.enabled = enabledOrNo;
    }

    public void DistanceDisplayActive(bool activeOrFalse)
    {
        distanceDisplayGo.SetActive(activeOrFalse);
    }

    public void SetDistanceDisplayText(string inText)
    {
        distanceDisplayText.text = inText;
    }

    //Button
    public void PauseButton()
    {
        // A tap while already paused does nothing, and pausing is allowed only from RUNNING or
        // TUTORIAL, so any other state, such as game over, ignores the button.
        if (GameManager.GameState == GameStates.PAUSED)
        {
            return;
        }
        else if (GameManager.GameState == GameStates.RUNNING || GameManager.GameState == GameStates.TUTORIAL)
        {
            gameManager.PauseGame();
        }
    }
    
}
