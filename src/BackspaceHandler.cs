/*
 * Maps the Escape key to the close or back action of whichever screen matches the current
 * GameManager.GameState. Where no screen applies, it falls back to opening the exit prompt through
 * UIManager. Overlay screens are closed by calling their own X or confirm button handlers, so
 * Escape runs the same code as a tap.
 */
using UnityEngine;

public class BackspaceHandler : MonoBehaviour
{
    private UIManager uiManager;
    private AudioManager audioManager;

    /// <summary>
    /// Held directly instead of being looked up like the other screens; used when the exit prompt
    /// itself is open, so Escape there returns to the state saved when the prompt opened.
    /// </summary>
    [SerializeField] private CanvasControllerExitApplication canvasControllerExitApplication;

    // Use this for initialization
    void Start()
    {
        uiManager = UIManager.Instance;
        audioManager = AudioManager.Instance;
    }

    /// <summary>
    /// Not a Unity message: it only runs when another component calls it, and GetKeyDown is true
    /// only on the frame the key goes down.
    /// </summary>
    public void UpdateTick()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (GameManager.GameState)
            {
                case GameStates.EXIT_APPLICATION:
                    canvasControllerExitApplication.CloseAndReturnToPreviousGameState();
                    break;
                case GameStates.LEADERBOARD:
                    // FindObjectOfType searches the scene on each press for an active object of
                    // that controller type.
                    FindObjectOfType<CanvasControllerLeaderboard>().XButton();
                    break;
                case GameStates.KEEP_GOING:
                    FindObjectOfType<CanvasControllerKeepGoing>().XButton();
                    break;
                case GameStates.SETTINGS_MENU:
                    FindObjectOfType<CanvasControllerSettings>().XButton();
                    break;
                case GameStates.INFO:
                    FindObjectOfType<CanvasControllerInfo>().XButton();
                    break;
                case GameStates.SHOP:
                    FindObjectOfType<CanvasControllerShop>().XButton();
                    break;
                case GameStates.MISSIONS:
                    FindObjectOfType<CanvasControllerMissionsList>().XButton();
                    break;
                case GameStates.RUNNING:
                    // While running, sounds flagged ShouldPauseOnGamePause are paused before the
                    // prompt is shown.
                    audioManager.PauseOrResumeAllSounds(true);
                    PromptExitApplication();
                    break;
                case GameStates.TITLE_SCREEN:
                    PromptExitApplication();
                    break;
                case GameStates.PAUSED:
                    // Escape on the pause screen runs the same handler as that screen's play
                    // button.
                    FindObjectOfType<CanvasControllerPause>().PlayButton();
                    break;
                case GameStates.COUNTDOWN:
                    PromptExitApplication();
                    break;
                case GameStates.GAME_OVER:
                    PromptExitApplication();
                    break;
                case GameStates.PREFS_ERROR:
                    // Escape here runs the error screen's reset-and-exit handler.
                    FindObjectOfType<CanvasControllerPrefsError>().ButtonResetAndExit();
                    break;
                case GameStates.USER_MESSAGE:
                    FindObjectOfType<CanvasControllerUserMessage>().ButtonX();
                    break;
                default:
                    // Any state not listed above opens the exit prompt, as the countdown and game
                    // over cases do.
                    PromptExitApplication();
                    break;
            }
        }
    }

    private void PromptExitApplication()
    {
        // Every prompt opened from this handler targets quitting the application.
        uiManager.ExitApplicationPrompt(ExitTargets.EXIT_APPLICATION);
    }
}
