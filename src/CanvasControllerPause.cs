/*
 * Pause menu buttons. Each one acts only while the state is PAUSED: it hides the pause canvas,
 * then asks GameManager to resume, restart or go home.
 */
using UnityEngine;

public class CanvasControllerPause : CanvasController
{
    public void PlayButton()
    {
        if (GameManager.GameState == GameStates.PAUSED)
        {
            uIManager.SetCanvasActive(CanvasTypes.PAUSE, false);
            gameManager.ResumeGame();
        }
    }

    public void ReloadButton()
    {
        if (GameManager.GameState == GameStates.PAUSED)
        {
            uIManager.SetCanvasActive(CanvasTypes.PAUSE, false);
            // The game canvas is turned on before RestartGame is called, since the pause canvas
            // alone was showing.
            uIManager.SetCanvasActive(CanvasTypes.GAME, true);
            gameManager.RestartGame();
        }
    }

    public void HomeButton()
    {
        if (GameManager.GameState == GameStates.PAUSED)
        {
            uIManager.SetCanvasActive(CanvasTypes.PAUSE, false);
            gameManager.Home();
        }
    }
}
