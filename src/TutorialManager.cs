/*
 * Drives the tutorial as a fixed sequence of steps (move left, move right, jump, slide,
 * completed), each teaching one swipe. For each step it fills a parkway ahead of the player with
 * that step's obstacles through SpawnManager, and shows matching instruction text and an animated
 * finger hint. When the player leaves an objective trigger, ObjectiveReached either repeats the
 * step further ahead if something was hit, or arms a two-second countdown that UpdateTick, called
 * from outside each frame, runs down before the next step. Finishing the last step saves the
 * tutorial as completed and asks GameManager to restart.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    [SerializeField]
    private CanvasControllerTutorial tutorialCanvas;
    [SerializeField]
    private PersistenceManager persistenceManager;
    private SpawnManager spawnManager;
    private ParkwayManager parkwayManager;
    private GameManager gameManager;
    private TutorialSteps currentTutorialStep;
    private int numParkways;
    private int currentParkwayIndex;
    private bool hitSomethingThisStep;
    private bool readyForNextStep;
    private float timeRemainingUntilNextStep;

    /// <summary>
    /// Set in Awake so the objective triggers can reach the manager; a later instance replaces it.
    /// </summary>
    public static TutorialManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    private void Start ()
    {
        spawnManager = SpawnManager.Instance;
        parkwayManager = ParkwayManager.Instance;
        gameManager = GameManager.Instance;
        // Cached once, and the wrap in SetCurrentParkwayIndexToNext depends on it.
        numParkways = parkwayManager.GetNumberOfParkways();
    }

    public void UpdateTick(float deltaTime)
    {
        tutorialCanvas.HandleInstructionAlerts();

        // The countdown only runs after ObjectiveReached arms it, and clearing the flag before
        // NextTutorialStep makes each countdown advance exactly one step.
        if (readyForNextStep)
        {
            timeRemainingUntilNextStep = timeRemainingUntilNextStep - deltaTime;
            if (timeRemainingUntilNextStep <= 0f)
            {
                readyForNextStep = false;
                NextTutorialStep();
            }
        }
    }

    public TutorialSteps GetCurrentTutorialStep()
    {
        return currentTutorialStep;
    }

    public void ResetForNewGame()
    {
        tutorialCanvas.ResetForNewGame();
        // The first step is placed on parkway 2, and each later placement moves two parkways on
        // from there.
        currentParkwayIndex = 2;
        readyForNextStep = false;
        timeRemainingUntilNextStep = 2f;
        hitSomethingThisStep = false;
        currentTutorialStep = TutorialSteps.MOVE_LEFT;
        tutorialCanvas.SetInstructionText("Swipe left to move left");
        tutorialCanvas.InstructionsScrollIn();
        spawnManager.TutorialPopulateLastEmptyParkway(parkwayManager.GetParkwayById(currentParkwayIndex), 
            currentTutorialStep);
        tutorialCanvas.StartFingerMoving(TutorialFingerPositions.RIGHT, TutorialFingerPositions.LEFT);
    }

    public void SetHitSomethingThisStep()
    {
        hitSomethingThisStep = true;
    }

    public void ObjectiveReached()
    {
        // Advancing by two parkways, with a wrap to 0, puts the next obstacles ahead of the
        // player. Example: with 5 parkways, index 4 goes to 0 and then to 1.
        SetCurrentParkwayIndexToNext();
        SetCurrentParkwayIndexToNext();
        // A hit means the swipe was not done cleanly, so the same step is spawned again on the new
        // parkway and its finger hint restarted; a clean pass hides the hints and arms the
        // countdown.
        if (hitSomethingThisStep)
        {
            spawnManager.TutorialPopulateLastEmptyParkway(parkwayManager.GetParkwayById(currentParkwayIndex), 
                currentTutorialStep);
            StartFingerMoveForStep();
            tutorialCanvas.SetFingerActive(true);
        }
        else
        {
            tutorialCanvas.InstructionsScrollOut();
            tutorialCanvas.StopFingerMoving();
            timeRemainingUntilNextStep = 2f;
            readyForNextStep = true;
        }

        // Cleared in both branches so each attempt is judged on its own.
        hitSomethingThisStep = false;
    }

    private void SetCurrentParkwayIndexToNext()
    {
        currentParkwayIndex++;
        if (currentParkwayIndex >= numParkways)
        {
            currentParkwayIndex = 0;
        }
    }

    public void NextTutorialStep()
    {
        switch (currentTutorialStep)
        {
            case TutorialSteps.MOVE_LEFT:
                currentTutorialStep = TutorialSteps.MOVE_RIGHT;
                tutorialCanvas.SetInstructionText("Swipe right to move right");
                tutorialCanvas.InstructionsScrollIn();
                spawnManager.TutorialPopulateLastEmptyParkway(parkwayManager.GetParkwayById(currentParkwayIndex), 
                    currentTutorialStep);
                break;
            case TutorialSteps.MOVE_RIGHT:
                currentTutorialStep = TutorialSteps.JUMP;
                tutorialCanvas.SetInstructionText("Swipe up to jump");
                tutorialCanvas.InstructionsScrollIn();
                spawnManager.TutorialPopulateLastEmptyParkway(parkwayManager.GetParkwayById(currentParkwayIndex), 
                    currentTutorialStep);
                break;
            case TutorialSteps.JUMP:
                currentTutorialStep = TutorialSteps.SLIDE;
                tutorialCanvas.SetInstructionText("Swipe down to slide");
                tutorialCanvas.InstructionsScrollIn();
                spawnManager.TutorialPopulateLastEmptyParkway(parkwayManager.GetParkwayById(currentParkwayIndex), 
                    currentTutorialStep);
                break;
            case TutorialSteps.SLIDE:
                currentTutorialStep = TutorialSteps.COMPLETED;
                tutorialCanvas.SetInstructionText("Starting Run!");
                tutorialCanvas.InstructionsScrollIn();
                spawnManager.TutorialPopulateLastEmptyParkway(parkwayManager.GetParkwayById(currentParkwayIndex), 
                    currentTutorialStep);
                break;
            // From COMPLETED no further step is set, and StartFingerMoveForStep has no case for
            // it, so no finger hint starts.
            case TutorialSteps.COMPLETED:
                TutorialCompleted();
                break;
        }

        StartFingerMoveForStep();
    }

    public void StartFingerMoveForStep()
    {
        switch (currentTutorialStep)
        {
            case TutorialSteps.MOVE_LEFT:
                tutorialCanvas.StartFingerMoving(TutorialFingerPositions.RIGHT, TutorialFingerPositions.LEFT);
                break;
            case TutorialSteps.MOVE_RIGHT:
                tutorialCanvas.StartFingerMoving(TutorialFingerPositions.LEFT, TutorialFingerPositions.RIGHT);
                break;
            case TutorialSteps.JUMP:
                tutorialCanvas.StartFingerMoving(TutorialFingerPositions.DOWN, TutorialFingerPositions.UP);
                break;
            case TutorialSteps.SLIDE:
                tutorialCanvas.StartFingerMoving(TutorialFingerPositions.UP, TutorialFingerPositions.DOWN);
                break;
        }
    }

    public void TutorialCompleted()
    {
        persistenceManager.SaveTutorialCompleted(true);
        gameManager.TutorialCompletedRestart();
    }
}
