using System.Collections;
using UnityEngine;

/// <summary>
/// Owns the game state and the run: score, tokens, distance, speed and run time, and the flow
/// between title, tutorial, run, keep-going, game over, pause and restart. UpdateManager calls the
/// ticks for the current state.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public static GameStates GameState { get; private set; }

    [SerializeField] private Player player;
    [SerializeField] private MainCameraController mainCameraController;
    [SerializeField] private SkyManager skyManager;
    [SerializeField] private WorldCurveManager worldCurveManager;
    [SerializeField] private VehicleManager vehicleManager;
    [SerializeField] private StatsManager statsManager;
    [SerializeField] private SocialManager socialManager;
    [SerializeField] private LeaderboardManager leaderboardManager;
    [SerializeField] private CanvasControllerGame gameCanvas;
    [SerializeField] private CanvasControllerScore scoreCanvas;
    [SerializeField] private CanvasControllerKeepGoing keepGoingCanvas;
    [SerializeField] private CanvasControllerGameOver gameOverCanvas;
    [SerializeField] private CanvasControllerMissionsList missionsListCanvas;
    [SerializeField] private CanvasControllerTokenDisplay tokenDisplayCanvas;

    [SerializeField] private float minSpeed = 20f;
    [SerializeField] private float maxSpeed = 40f;
    /// <summary>
    /// Speed gained per second of running, up to maxSpeed.
    /// </summary>
    [SerializeField] private float speedIncreasePerSecond = 0.2f;
    /// <summary>
    /// Seconds of the keep-going countdown, shown one whole second at a time (3, 2, 1).
    /// </summary>
    [SerializeField] private float countDownTime = 3f;

    private PersistenceManager persistenceManager;
    private UIManager uiManager;
    private AudioManager audioManager;
    private CameraManager cameraManager;
    private MissionManager missionManager;
    private PowerupManager powerupManager;
    private SpawnManager spawnManager;
    private ParkwayManager parkwayManager;
    private TutorialManager tutorialManager;
    private UnityAnalyticsManager unityAnalyticsManager;

    private int score;
    private int tokens;
    private int numRestarts;
    private float countDownRemaining;

    /// <summary>
    /// The state ResumeGame returns to. The exit prompt resumes a run without PauseGame, so it
    /// falls back to RUNNING after each resume.
    /// </summary>
    private GameStates pausedFromState = GameStates.RUNNING;

    public float Distance { get; private set; }
    public float CurrentSpeed { get; private set; }
    /// <summary>
    /// 0 at minSpeed, 1 at maxSpeed.
    /// </summary>
    public float SpeedRatio { get; private set; }
    public float RunTime { get; private set; }

    public delegate void PauserDelegate();
    public event PauserDelegate PauserListeners = delegate { };

    public delegate void ResumeDelegate();
    public event ResumeDelegate ResumeListeners = delegate { };

    /// <summary>
    /// PersistenceManager wakes first, and SpawnManager asks HasCompletedTutorial in its Awake.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        GameState = GameStates.NOT_ACTIVE;
        persistenceManager = PersistenceManager.Instance;
    }

    private void Start()
    {
        uiManager = UIManager.Instance;
        audioManager = AudioManager.Instance;
        cameraManager = CameraManager.Instance;
        missionManager = MissionManager.Instance;
        powerupManager = PowerupManager.Instance;
        spawnManager = SpawnManager.Instance;
        parkwayManager = ParkwayManager.Instance;
        tutorialManager = TutorialManager.Instance;
        unityAnalyticsManager = UnityAnalyticsManager.Instance;

        tokens = persistenceManager.LoadTokens();
        SetSpeed(minSpeed);

        SetGameState(GameStates.TITLE_SCREEN);
        uiManager.SetCanvasActive(CanvasTypes.MAIN_MENU, true);
        uiManager.SetCanvasActive(CanvasTypes.TOKEN_DISPLAY, true);
    }

    #region state and getters
    public void SetGameState(GameStates newState)
    {
        GameState = newState;
    }

    public bool HasCompletedTutorial()
    {
        return persistenceManager.LoadTutorialCompleted();
    }

    public int GetScore()
    {
        return score;
    }

    public int GetDistance()
    {
        return (int)Distance;
    }

    public float GetRunTime()
    {
        return RunTime;
    }

    public int GetTokens()
    {
        return tokens;
    }

    public int GetNumRestarts()
    {
        return numRestarts;
    }

    public float GetMinSpeed()
    {
        return minSpeed;
    }

    public float GetMaxSpeed()
    {
        return maxSpeed;
    }
    #endregion

    #region score, tokens and speed
    public void AddToScore(int amount)
    {
        score += amount * powerupManager.MultiplierValue;
        scoreCanvas.UpdateScore(score);
    }

    /// <summary>
    /// Tokens are staged for saving at once; commitNow also writes them to storage.
    /// </summary>
    public void AddTokens(int amount, bool commitNow)
    {
        tokens += amount;
        SaveTokens(commitNow);
    }

    public void RemoveTokens(int amount, bool commitNow)
    {
        tokens -= amount;
        SaveTokens(commitNow);
    }

    private void SaveTokens(bool commitNow)
    {
        persistenceManager.SaveTokens(tokens);
        if (commitNow)
        {
            persistenceManager.CommitPrefs();
        }

        tokenDisplayCanvas.RefreshTokenAmountText();
    }

    /// <summary>
    /// Adds the amount (negative slows down) within the speed range and hands the new speed on.
    /// </summary>
    public void SpeedChangeFromPowerup(int amount)
    {
        SetSpeed(CurrentSpeed + amount);
        HandOnSpeed();
        vehicleManager.ParkwaySpeedUpdate(CurrentSpeed);
        missionManager.ReceiveMissionEvent(MissionEvents.SPEED_POWERUP_USED);
    }

    private void SetSpeed(float speed)
    {
        CurrentSpeed = Mathf.Clamp(speed, minSpeed, maxSpeed);
        SpeedRatio = (CurrentSpeed - minSpeed) / (maxSpeed - minSpeed);
    }

    /// <summary>
    /// Parkways and clouds take every change; traffic is told at a run's start, after a keep-going
    /// and on speed powerups, so its own random speeds hold in between.
    /// </summary>
    private void HandOnSpeed()
    {
        parkwayManager.SetParkwaysSpeed(CurrentSpeed);
        skyManager.SetCloudMoveSpeed(CurrentSpeed);
    }
    #endregion

    #region ticks
    /// <summary>
    /// RUNNING: run time, speed growth, distance and the distance text.
    /// </summary>
    public void UpdateTick(float deltaTime)
    {
        RunTime += deltaTime;

        if (CurrentSpeed < maxSpeed)
        {
            SetSpeed(CurrentSpeed + speedIncreasePerSecond * deltaTime);
            HandOnSpeed();
        }

        Distance += CurrentSpeed * deltaTime;
        gameCanvas.SetDistanceDisplayText(GetDistance() + "m");
    }

    /// <summary>
    /// STARTING_RUN: the runner already moves while the camera comes in; then the run begins.
    /// </summary>
    public void StartRunningTick(float deltaTime)
    {
        Distance += CurrentSpeed * deltaTime;

        if (mainCameraController.IsInRunView)
        {
            SetGameState(GameStates.RUNNING);
            gameCanvas.DistanceDisplayActive(true);
            uiManager.SetCanvasActive(CanvasTypes.POWERUP, true);
            uiManager.SetCanvasActive(CanvasTypes.MISSIONS_GAME, true);
            missionManager.ReceiveMissionEvent(MissionEvents.RUN_STARTED);
        }
    }

    /// <summary>
    /// TUTORIAL_STARTING_RUN: as StartRunningTick, then the tutorial's first step.
    /// </summary>
    public void TutorialStartingRunTick(float deltaTime)
    {
        Distance += CurrentSpeed * deltaTime;

        if (mainCameraController.IsInRunView)
        {
            SetGameState(GameStates.TUTORIAL);
            uiManager.SetCanvasActive(CanvasTypes.TUTORIAL, true);
            tutorialManager.ResetForNewGame();
        }
    }

    /// <summary>
    /// TUTORIAL: distance for jumps and slides, and run time for the obstacles' hit cooldown; the
    /// speed stays at the minimum.
    /// </summary>
    public void TutorialUpdateTick(float deltaTime)
    {
        RunTime += deltaTime;
        Distance += CurrentSpeed * deltaTime;
    }

    /// <summary>
    /// COUNTDOWN after a keep-going: shows 3, 2, 1 on the game canvas, then running resumes.
    /// </summary>
    public void HandleCountDown(float deltaTime)
    {
        countDownRemaining -= deltaTime;

        if (countDownRemaining > 0f)
        {
            gameCanvas.SetCountDownText(Mathf.CeilToInt(countDownRemaining).ToString());
        }
        else
        {
            gameCanvas.CountDownTextEnabled(false);
            HandOnSpeed();
            vehicleManager.ParkwaySpeedUpdate(CurrentSpeed);
            SetGameState(GameStates.RUNNING);
        }
    }
    #endregion

    #region flow
    /// <summary>
    /// From the title, or after a reset: the tutorial until it is completed, else a run.
    /// </summary>
    public void StartGame()
    {
        player.StartRunning();
        HandOnSpeed();
        vehicleManager.ParkwaySpeedUpdate(CurrentSpeed);
        SetGameState(HasCompletedTutorial() ? GameStates.STARTING_RUN : GameStates.TUTORIAL_STARTING_RUN);
    }

    public void HitSomething(int parkwayNumber, string parkwayName, string itemName)
    {
        cameraManager.ShakeCameras();

        if (GameState == GameStates.TUTORIAL)
        {
            tutorialManager.SetHitSomethingThisStep();
            return;
        }

        // A second obstacle in the same physics step finds the run already stopped.
        if (GameState != GameStates.RUNNING)
        {
            return;
        }

        if (powerupManager.IsActiveShield)
        {
            powerupManager.RemoveShieldFromHit();
            missionManager.ReceiveMissionEvent(MissionEvents.SHIELD_USED);
            return;
        }

        AnalyticsHitSomethingInfo hitInfo = new AnalyticsHitSomethingInfo
        {
            ParkwaysProcessed = parkwayNumber,
            CurrentScore = score,
            CurrentDistance = GetDistance(),
            CurrentRunTime = (int)RunTime,
            ParkwayName = parkwayName,
            HitItemName = itemName
        };
        unityAnalyticsManager.SendHitSomethingPacket(hitInfo);

        // The runner freezes; KeepGoingRestartRunning and StartRunning enable the animator again.
        player.AnimatorActiveOrFalse(false);

        if (!keepGoingCanvas.OpenKeepGoingIfElibigle())
        {
            GameOver();
        }
    }

    /// <summary>
    /// After a keep-going paid with tokens or an ad: the runner, the stretches (the first two left
    /// empty, with a slow-down pickup) and the world bend are reset, then the countdown runs.
    /// </summary>
    public void KeepGoingRestart()
    {
        numRestarts++;
        missionManager.ReceiveMissionEvent(MissionEvents.KEEP_GOING_USED);

        audioManager.PauseOrResumeAllSounds(false);
        player.KeepGoingRestartRunning();
        mainCameraController.SetTargetLane(0);
        spawnManager.ResetForKeepGoing();
        parkwayManager.ResetParkways();
        worldCurveManager.ResetForNewGameOrContine();

        uiManager.SetCanvasActive(CanvasTypes.GAME, true);
        countDownRemaining = countDownTime;
        gameCanvas.SetCountDownText(Mathf.CeilToInt(countDownRemaining).ToString());
        gameCanvas.CountDownTextEnabled(true);
        SetGameState(GameStates.COUNTDOWN);
    }

    /// <summary>
    /// While some missions are complete the missions list opens instead, and closing it calls
    /// GameOver again. Then: missions paid and saved, totals, badges, leaderboard place and
    /// preview, online scores and the game over screen.
    /// </summary>
    public void GameOver()
    {
        if (missionManager.SomeMissionsComplete())
        {
            missionsListCanvas.MissionsListFromButton = false;
            uiManager.SetCanvasActive(CanvasTypes.MISSIONS_LIST, true);
            missionsListCanvas.PopulateMissionCanvas();
            return;
        }

        SetGameState(GameStates.GAME_OVER);
        missionManager.GameOver();

        int distance = GetDistance();
        statsManager.TotalGames++;
        statsManager.TotalTime += (int)RunTime;
        statsManager.TotalDistance += distance;
        bool newHighScore = score > statsManager.HighScore;
        if (newHighScore)
        {
            statsManager.HighScore = score;
        }

        bool newMaxDistance = distance > statsManager.MaxDistance;
        if (newMaxDistance)
        {
            statsManager.MaxDistance = distance;
        }

        statsManager.PersistIfNecessary();

        int place = leaderboardManager.PlaceScore(score);
        persistenceManager.CommitPrefs();

        socialManager.AddScoreToLeaderBoard(score);
        socialManager.AddDistanceToLeaderBoard(distance);

        uiManager.SetCanvasActive(CanvasTypes.GAME_OVER, true);
        if (newHighScore)
        {
            gameOverCanvas.NewHighScore();
        }

        if (newMaxDistance)
        {
            gameOverCanvas.NewMaxDistance();
        }

        if (place != -1)
        {
            gameOverCanvas.PopulateLeaderBoardPreview(place);
        }
    }

    /// <summary>
    /// Time.timeScale is left alone, since the pause canvas animates on scaled time.
    /// </summary>
    public void PauseGame()
    {
        pausedFromState = GameState;
        SetGameState(GameStates.PAUSED);
        audioManager.PauseOrResumeAllSounds(true);
        PauserListeners();
        uiManager.SetCanvasActive(CanvasTypes.PAUSE, true);
    }

    public void ResumeGame()
    {
        SetGameState(pausedFromState);
        pausedFromState = GameStates.RUNNING;
        audioManager.PauseOrResumeAllSounds(false);
        ResumeListeners();
    }

    public void RestartGame()
    {
        ResetForNewRun();
        StartGame();
    }

    public void Home()
    {
        ResetForNewRun();
        uiManager.SetCanvasActive(CanvasTypes.GAME, false);
        uiManager.SetCanvasActive(CanvasTypes.POWERUP, false);
        uiManager.SetCanvasActive(CanvasTypes.MISSIONS_GAME, false);
        uiManager.SetCanvasActive(CanvasTypes.MAIN_MENU, true);
        uiManager.SetCanvasActive(CanvasTypes.TOKEN_DISPLAY, true);
        player.TitleScreenEnter();
        SetGameState(GameStates.TITLE_SCREEN);
    }

    /// <summary>
    /// TutorialManager has saved the completion; a normal run starts.
    /// </summary>
    public void TutorialCompletedRestart()
    {
        persistenceManager.CommitPrefs();
        ResetForNewRun();
        StartGame();
    }

    /// <summary>
    /// ObscuredPrefs can report tampering while other managers are still starting, so the error
    /// screen opens a frame later.
    /// </summary>
    public void PrefsErrorDetected()
    {
        StartCoroutine(ShowPrefsError());
    }

    private IEnumerator ShowPrefsError()
    {
        yield return null;
        uiManager.SetCanvasActive(CanvasTypes.PREFS_ERROR, true);
    }

    /// <summary>
    /// Every part back to the start of a run, with the camera at the title view and the stretches
    /// refilled; the distance is zeroed first because the stretches read it.
    /// </summary>
    private void ResetForNewRun()
    {
        if (GameState == GameStates.PAUSED)
        {
            ResumeListeners();
        }

        pausedFromState = GameStates.RUNNING;
        score = 0;
        numRestarts = 0;
        Distance = 0f;
        RunTime = 0f;
        SetSpeed(minSpeed);
        scoreCanvas.UpdateScore(score);

        audioManager.RestartGame();
        uiManager.SetCanvasActive(CanvasTypes.TUTORIAL, false);
        uiManager.ResetForNewGame();
        keepGoingCanvas.ResetForNewGame();
        missionManager.ResetForNewGame();
        powerupManager.ResetForNewGame();
        spawnManager.ResetSpawnManager();
        parkwayManager.ResetParkways();
        worldCurveManager.ResetForNewGameOrContine();
        player.SetResetAnimatorAndTransform();
        mainCameraController.ResetToTitleView();
    }
    #endregion
}
