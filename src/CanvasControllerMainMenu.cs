/*
 * Routes the title-screen buttons. Start hides the menu, shows the game HUD and begins a run,
 * while the other buttons open the missions list, settings, info, leaderboard or shop.
 */
using UnityEngine;

public class CanvasControllerMainMenu : CanvasController
{
    [SerializeField] private CanvasControllerMissionsList missionsListCanvas;

    //Button Functions
    public void MissionsButton()
    {
        // Menu buttons work only in TITLE_SCREEN, so taps during a run or while another menu owns
        // the state are ignored.
        if (GameManager.GameState == GameStates.TITLE_SCREEN)
        {
            missionsListCanvas.ButtonPushForMissionList();
        }
    }

    public void StartButton()
    {
        if (GameManager.GameState == GameStates.TITLE_SCREEN)
        {
            // The menu is swapped for the HUD before StartGame runs, so the run begins with its
            // own canvas up.
            uIManager.SetCanvasActive(CanvasTypes.MAIN_MENU, false);
            uIManager.SetCanvasActive(CanvasTypes.GAME, true);
            gameManager.StartGame();
        }
    }

    public void SettingsButton()
    {
        if (GameManager.GameState == GameStates.TITLE_SCREEN)
        {
            // Settings, info, leaderboard and shop open without hiding the main menu, unlike
            // Start, which swaps canvases.
            uIManager.SetCanvasActive(CanvasTypes.SETTINGS, true);
        }
    }

    public void InfoButton()
    {
        if (GameManager.GameState == GameStates.TITLE_SCREEN)
        {
            uIManager.SetCanvasActive(CanvasTypes.INFO, true);
        }
    }

    public void LeaderboardButton()
    {
        if (GameManager.GameState == GameStates.TITLE_SCREEN)
        {
            uIManager.SetCanvasActive(CanvasTypes.LEADERBOARD, true);
        }
    }

    public void ShopButton()
    {
        if (GameManager.GameState == GameStates.TITLE_SCREEN)
        {
            uIManager.SetCanvasActive(CanvasTypes.SHOP, true);
        }
    }
}
