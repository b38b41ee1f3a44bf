/*
 * Drives the per-frame work of the game's subsystems from one place. In each of Unity's three
 * loops it reads the shared static GameManager.GameState to decide which tick methods to call.
 * FixedUpdate advances the parkway and player on the fixed step. Update runs gameplay, UI, sky,
 * world-bend, camera and traffic ticks. LateUpdate moves the main camera after those ticks, and
 * states that are absent from a switch or that return get nothing from that loop.
 */
using UnityEngine;

public class UpdateManager : MonoBehaviour
{
    [SerializeField] private CanvasControllerMissionsGame missionGameCanvas;
    [SerializeField] private CanvasControllerKeepGoing keepGoingCanvas;
    [SerializeField] private CanvasControllerMissionsList missionListCanvas;
    [SerializeField] private BackspaceHandler backspaceHandler;
    [SerializeField] private MainCameraController mainCameraController;
    [SerializeField] private MissionManager missionManager;
    [SerializeField] private ParkwayManager parkwayManager;
    [SerializeField] private Player player;
    [SerializeField] private PowerupManager powerupManager;
    [SerializeField] private SkyManager skyManager;
    [SerializeField] private WorldCurveManager worldCurveManager;

    [SerializeField] private CameraManager cameraManager;
    [SerializeField] private TutorialManager tutorialManager;
    [SerializeField] private VehicleManager vehicleManager;

    private GameManager gameManager;
    /// <summary>
    /// Cached once in Start, so the fixed ticks keep receiving the step size in effect at start,
    /// even if Time.fixedDeltaTime changes later.
    /// </summary>
    private float fixedDeltaTime;

    private void Start()
    {
        // The instance calls below go through this reference, while each state switch reads the
        // static GameManager.GameState afresh every frame.
        gameManager = GameManager.Instance;
        fixedDeltaTime = Time.fixedDeltaTime;
    }

    private void FixedUpdate()
    {
        // Only RUNNING ticks the powerup manager on the fixed step. The start and tutorial states
        // drive the parkway with FixedTutorialUpdateTick instead. COUNTDOWN, KEEP_GOING and
        // GAME_OVER leave the parkway and player still.
        switch (GameManager.GameState)
        {
            case GameStates.RUNNING:
                // The parkway is ticked before the player in each fixed step, so the player's tick
                // runs against a parkway already advanced for that step.
                parkwayManager.FixedUpdateTick(fixedDeltaTime);
                player.FixedUpdateTick(fixedDeltaTime);
                powerupManager.FixedUpdateTick();
                break;
            case GameStates.COUNTDOWN:
                return;
            case GameStates.KEEP_GOING:
                return;
            case GameStates.STARTING_RUN:
                parkwayManager.FixedTutorialUpdateTick(fixedDeltaTime);
                player.FixedUpdateTick(fixedDeltaTime);
                break;
            case GameStates.GAME_OVER:
                return;
            case GameStates.TUTORIAL_STARTING_RUN:
                parkwayManager.FixedTutorialUpdateTick(fixedDeltaTime);
                player.FixedUpdateTick(fixedDeltaTime);
                break;
            case GameStates.TUTORIAL:
                parkwayManager.FixedTutorialUpdateTick(fixedDeltaTime);
                player.FixedUpdateTick(fixedDeltaTime);
                break;
        }
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        GameStates gameState = GameManager.GameState;

        // Runs before the state switch and in every state, including those that return early, so
        // back-button handling does not depend on the current state.
        backspaceHandler.UpdateTick();

        switch (gameState)
        {
            case GameStates.TITLE_SCREEN:
                player.IdleTick(deltaTime);
                break;
            case GameStates.RUNNING:
                // RUNNING is the only state that ticks missions, powerups, world bend and traffic.
                // The game manager's tick comes first, ahead of input and the other subsystems for
                // the frame.
                gameManager.UpdateTick(deltaTime);
                player.Inputs();
                missionManager.UpdateTick();
                missionGameCanvas.HandleMissionAlerts();
                powerupManager.UpdateTick();
                skyManager.UpdateTick(deltaTime);
                worldCurveManager.UpdateTick(deltaTime);
                cameraManager.UpdateTick(deltaTime);
                vehicleManager.UpdateTick(deltaTime);
                break;
            case GameStates.COUNTDOWN:
                // During the countdown only the countdown timer advances; the camera manager and
                // every other subsystem are held.
                gameManager.HandleCountDown(deltaTime);
                break;
            case GameStates.KEEP_GOING:
                keepGoingCanvas.HandleKeepGoingTimer(deltaTime);
                cameraManager.UpdateTick(deltaTime);
                break;
            case GameStates.MISSIONS:
                missionListCanvas.HandleMissionAnimations();
                cameraManager.UpdateTick(deltaTime);
                break;
            case GameStates.STARTING_RUN:
                // cameraManager gets no tick in the start-of-run states; the camera is moved by
                // mainCameraController.StartingRunTick in LateUpdate instead.
                gameManager.StartRunningTick(deltaTime);
                skyManager.UpdateTick(deltaTime);
                break;
            case GameStates.GAME_OVER:
                cameraManager.UpdateTick(deltaTime);
                break;
            case GameStates.TUTORIAL_STARTING_RUN:
                gameManager.TutorialStartingRunTick(deltaTime);
                skyManager.UpdateTick(deltaTime);
                break;
            case GameStates.TUTORIAL:
                gameManager.TutorialUpdateTick(deltaTime);
                player.Inputs();
                tutorialManager.UpdateTick(deltaTime);
                cameraManager.UpdateTick(deltaTime);
                skyManager.UpdateTick(deltaTime);
                break;
            case GameStates.SETTINGS_MENU:
                return;
            case GameStates.PAUSED:
                return;
            case GameStates.INFO:
                return;
            case GameStates.LEADERBOARD:
                return;
            case GameStates.SHOP:
                // The shop uses the same idle player tick as the title screen, with no other
                // subsystem ticked.
                player.IdleTick(deltaTime);
                break;
            case GameStates.EXIT_APPLICATION:
                return;
            case GameStates.PREFS_ERROR:
                return;
            case GameStates.USER_MESSAGE:
                return;
            case GameStates.WATCHING_AD:
                return;
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update of the frame, so the camera reads positions already moved
    /// by this frame's ticks.
    /// </summary>
    private void LateUpdate()
    {
        float deltaTime = Time.deltaTime;
        GameStates gameState = GameManager.GameState;

        // The start-of-run states use StartingRunTick and the playing states use LateUpdateTick;
        // any other state leaves the main camera where it is.
        switch (gameState)
        {
            case GameStates.RUNNING:
                mainCameraController.LateUpdateTick(deltaTime);
                break;
            case GameStates.STARTING_RUN:
                mainCameraController.StartingRunTick(deltaTime);
                break;
            case GameStates.TUTORIAL_STARTING_RUN:
                mainCameraController.StartingRunTick(deltaTime);
                break;
            case GameStates.TUTORIAL:
                mainCameraController.LateUpdateTick(deltaTime);
                break;
        }
    }
}
