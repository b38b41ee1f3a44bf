/*
 * Acts as the central switch for showing and hiding the game's UI canvases by CanvasTypes value.
 * Besides toggling canvases, several cases hide the in-game canvas, move the camera, set
 * GameManager's state and send a screen-visit packet to analytics. The leaderboard, shop and user
 * message screens remember the state they were opened from and restore it on close, while settings
 * and info always return to the title screen. References to other managers are cached in Start, so
 * SetCanvasActive calls that touch them need Start to have run.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    [SerializeField]
    private CanvasControllerSettings settingsCanvas;
    [SerializeField]
    private CanvasController mainMenuCanvas;
    [SerializeField]
    private CanvasControllerPause pauseCanvas;
    [SerializeField]
    private CanvasControllerGameOver gameOverCanvas;
    [SerializeField]
    private CanvasControllerInfo infoCanvas;
    [SerializeField]
    private CanvasControllerLeaderboard leaderboardCanvas;
    [SerializeField]
    private CanvasControllerShop shopCanvas;
    [SerializeField]
    private CanvasControllerGame gameCanvas;
    [SerializeField]
    private CanvasControllerScore scoreCanvas;
    [SerializeField]
    private CanvasControllerMissionsGame missionGameCanvas;
    [SerializeField]
    private CanvasControllerMissionsList missionListCanvas;
    [SerializeField]
    private CanvasControllerPowerups powerupsCanvas;
    [SerializeField]
    private CanvasControllerKeepGoing keepGoingCanvas;
    [SerializeField]
    private CanvasControllerCheats cheatsCanvas;
    [SerializeField]
    private CanvasControllerExitApplication exitApplicationCanvas;
    [SerializeField]
    private CanvasControllerPrefsError prefsErrorCanvas;
    [SerializeField]
    private CanvasControllerTokenDisplay tokenDisplayCanvas;
    [SerializeField]
    private CanvasControllerUserMessage userMessageCanvas;
    [SerializeField]
    private CanvasControllerTutorial tutorialCanvas;

    private GameManager gameManager;
    private CameraManager cameraManager;
    /// <summary>
    /// Each overlay keeps its own saved state, so closing one restores its own entry state and not
    /// one written by another overlay.
    /// </summary>
    private GameStates previousGameStateForLeaderboard;
    private GameStates previousGameStateForShop;
    private GameStates previousGameStateForUserMessage;

    private UnityAnalyticsManager unityAnalyticsManager;

    public static UIManager Instance;

    private void Awake()
    {
        Instance = this;
        // The main menu canvas is shown at once, without the scale-in animation.
        mainMenuCanvas.EnableCanvas(false);
        // This is the return state if the leaderboard is closed without first having been shown
        // through SetCanvasActive.
        previousGameStateForLeaderboard = GameStates.TITLE_SCREEN;
    }

    private void Start()
    {
        gameManager = GameManager.Instance;
        cameraManager = CameraManager.Instance;
        unityAnalyticsManager = UnityAnalyticsManager.Instance;
    }

    public void ResetForNewGame()
    {
        // Clears the in-game mission and game canvases and turns off the mission list's
        // all-completed display for a new run.
        missionGameCanvas.ResetForNewGame();
        missionListCanvas.MissionAllCompletedActive(false);
        gameCanvas.ResetForNewGame();
    }

    public void ExitApplicationPrompt(ExitTargets onYesResponseTarget)
    {
        // The target is set before the prompt is shown, so the prompt's yes response acts on this
        // request.
        exitApplicationCanvas.SetExitTarget(onYesResponseTarget);
        SetCanvasActive(CanvasTypes.EXIT_APPLICATION_PROMPT,  true);
    }

    public void SetCanvasActive(CanvasTypes inCanvasType, bool activeOrFalse)
    {
        switch (inCanvasType)
        {
            // The game and score canvases always toggle together.
            case CanvasTypes.GAME:
                gameCanvas.SimpleEnableDisableCanvas(activeOrFalse);
                scoreCanvas.SimpleEnableDisableCanvas(activeOrFalse);
                break;
            // Token display, missions game, powerup, tutorial and cheats only toggle their canvas
            // and leave the game state alone.
            case CanvasTypes.TOKEN_DISPLAY:
                tokenDisplayCanvas.SimpleEnableDisableCanvas(activeOrFalse);
                break;
            case CanvasTypes.MAIN_MENU:
                // Showing the main menu hides the game canvas first, while hiding the menu leaves
                // the game canvas as it is.
                if (activeOrFalse)
                {
                    gameCanvas.SimpleEnableDisableCanvas(false);
                    mainMenuCanvas.SimpleEnableDisableCanvas(true);
                }
                else 
                {
                    mainMenuCanvas.SimpleEnableDisableCanvas(false);
                }
                break;
            case CanvasTypes.SETTINGS:
                if (activeOrFalse)
                {
                    // Closing settings sets TITLE_SCREEN whatever state it was opened from, and a
                    // screen-visit packet is sent only on opening.
                    settingsCanvas.EnableCanvas(true);
                    gameManager.SetGameState(GameStates.SETTINGS_MENU);
                    unityAnalyticsManager.SendScreenVisitPacket("Settings");
                }
                else
                {
                    settingsCanvas.DisableCanvas(true);
                    gameManager.SetGameState(GameStates.TITLE_SCREEN);
                }
                break;
            case CanvasTypes.MISSIONS_GAME:
                missionGameCanvas.SimpleEnableDisableCanvas(activeOrFalse);
                break;
            case CanvasTypes.KEEP_GOING:
                // Keep-going and game over both hide the game canvas when shown but do not show it
                // again when hidden. Keep-going passes false to EnableCanvas and DisableCanvas
                // where most screens pass true.
                if (activeOrFalse)
                {
                    gameCanvas.SimpleEnableDisableCanvas(false);
                    keepGoingCanvas.EnableCanvas(false);
                }
                else
                {
                    keepGoingCanvas.DisableCanvas(false);
                }
                break;
            case CanvasTypes.GAME_OVER:
                if (activeOrFalse)
                {
                    // Any mission canvas still running is stopped before the game-over screen
                    // appears.
                    missionGameCanvas.StopAnyActiveMissionCanvas();
                    gameCanvas.SimpleEnableDisableCanvas(false);
                    gameOverCanvas.EnableCanvas(true);
                }
                else
                {
                    gameOverCanvas.DisableCanvas(true);
                }
                break;
            case CanvasTypes.INFO:
                if (activeOrFalse)
                {
                    infoCanvas.EnableCanvas(true);
                    gameManager.SetGameState(GameStates.INFO);
                }
                else
                {
                    infoCanvas.DisableCanvas(true);
                    gameManager.SetGameState(GameStates.TITLE_SCREEN);
                }
                break;
            case CanvasTypes.LEADERBOARD:
                if (activeOrFalse)
                {
                    leaderboardCanvas.EnableCanvas(true);
                    // The state is read before SetGameState changes it; in the other order
                    // LEADERBOARD itself would be saved as the return state.
                    previousGameStateForLeaderboard = GameManager.GameState;
                    gameManager.SetGameState(GameStates.LEADERBOARD);
                    unityAnalyticsManager.SendScreenVisitPacket("Leaderboard");
                }
                else
                {
                    leaderboardCanvas.DisableCanvas(true);
                    // Closing goes back to whatever state was active when the leaderboard was
                    // shown, e.g. TITLE_SCREEN or GAME_OVER.
                    gameManager.SetGameState(previousGameStateForLeaderboard);
                }
                break;
            case CanvasTypes.SHOP:
                if (activeOrFalse)
                {
                    // The front-facing player camera is switched on before the shop opens and off
                    // after it closes, then the saved state is restored.
                    cameraManager.SetCameraViewPlayerFrontActive(true);
                    shopCanvas.EnableCanvas(true);
                    previousGameStateForShop = GameManager.GameState;
                    gameManager.SetGameState(GameStates.SHOP);
                    unityAnalyticsManager.SendScreenVisitPacket("Shop");
                }
                else
                {
                    shopCanvas.DisableCanvas(true);
                    cameraManager.SetCameraViewPlayerFrontActive(false);
                    gameManager.SetGameState(previousGameStateForShop);
                }
                break;
            case CanvasTypes.USER_MESSAGE:
                if (activeOrFalse)
                {
                    userMessageCanvas.SimpleEnableDisableCanvas(true);
                    // A second show while a message is already up must not record USER_MESSAGE as
                    // the return state, or closing would leave the state at USER_MESSAGE with no
                    // message shown. Example: from GAME_OVER, two shows then one hide return to
                    // GAME_OVER.
                    if (GameManager.GameState != GameStates.USER_MESSAGE)
                    {
                        previousGameStateForUserMessage = GameManager.GameState;
                    }
                    gameManager.SetGameState(GameStates.USER_MESSAGE);
                }
                else
                {
                    userMessageCanvas.SimpleEnableDisableCanvas(false);
                    // One hide restores the saved state even if several shows came before it.
                    gameManager.SetGameState(previousGameStateForUserMessage);
                }
                break;
            case CanvasTypes.MISSIONS_LIST:
                if (activeOrFalse)
                {
                    missionListCanvas.EnableCanvas(true);
                }
                else
                {
                    missionListCanvas.DisableCanvas(true);
                }
                break;
            case CanvasTypes.PAUSE:
                if (activeOrFalse)
                {
                    // Pause and the missions list only toggle their canvases, and the game state
                    // is left to the caller.
                    pauseCanvas.EnableCanvas(true);
                }
                else
                {
                    pauseCanvas.DisableCanvas(true);
                }
                break;
            case CanvasTypes.POWERUP:
                powerupsCanvas.SimpleEnableDisableCanvas(activeOrFalse);
                break;
            case CanvasTypes.EXIT_APPLICATION_PROMPT:
                exitApplicationCanvas.SimpleEnableDisableCanvas(activeOrFalse);
                // Only showing the prompt sets EXIT_APPLICATION; hiding it leaves the state to the
                // prompt's controller, which returns to the state it was opened from.
                if (activeOrFalse)
                {
                    gameManager.SetGameState(GameStates.EXIT_APPLICATION);
                }
                break;
            case CanvasTypes.TUTORIAL:
                tutorialCanvas.SimpleEnableDisableCanvas(activeOrFalse);
                break;
            case CanvasTypes.CHEATS:
                cheatsCanvas.SimpleEnableDisableCanvas(activeOrFalse);
                break;
            case CanvasTypes.PREFS_ERROR:
                // This case ignores activeOrFalse: it always sets PREFS_ERROR and shows the
                // canvas, and nothing here hides it.
                gameManager.SetGameState(GameStates.PREFS_ERROR);
                prefsErrorCanvas.SimpleEnableDisableCanvas(true);
                break;
        }
    }
}
