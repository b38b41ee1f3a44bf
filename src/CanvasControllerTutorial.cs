/*
 * Animates the tutorial overlay: an instruction panel that slides between two anchors and a
 * pointing finger that sweeps between two of four anchors. Other code drives it through the public
 * methods, and HandleInstructionAlerts must be called once per frame because this class has no
 * Update of its own. During a scroll-in the finger is held still; when the panel arrives the
 * finger may move and is shown unless the tutorial is completed. Each StartFingerMoving plays
 * three sweeps, snapping back to the start after each, and then hides the finger.
 */
using TMPro;
using UnityEngine;

public class CanvasControllerTutorial : CanvasController
{
    #region Serialized Variables

    [SerializeField]
    private TutorialManager tutorialManager = null;


    [SerializeField]
    private GameObject instructionGo = null;

    [SerializeField]
    private GameObject fingerGo = null;


    [SerializeField]
    private RectTransform fingerRectTransform = null;

    [SerializeField]
    private RectTransform fingerRightPosition = null;

    [SerializeField]
    private RectTransform fingerLeftPosition = null;

    [SerializeField]
    private RectTransform fingerUpPosition = null;

    [SerializeField]
    private RectTransform fingerDownPosition = null;


    [SerializeField]
    private RectTransform instructionStartingPosition = null;

    [SerializeField]
    private RectTransform instructionEndingPosition = null;

    [SerializeField]
    private RectTransform instructionRectTransform = null;


    [SerializeField]
    private TMP_Text instructionText = null;

    [SerializeField]
    private TMP_Text propsText = null;


    /// <summary>
    /// Counts finished finger sweeps; StartFingerMoving resets it to 0, and HandleInstructionAlerts
    /// stops after the third sweep whatever the inspector value.
    /// </summary>
    [SerializeField]
    private int fingerMotionsCount = 3; // how many times the finger will repeat its motion before having to be set to end or begin again

    [SerializeField]
    private float instructionScrollTime = 0.5f;

    [SerializeField]
    private float fingerMoveTime = 0.5f;

    #endregion

    #region Private Variables

    private bool instructionScrollIn = false;

    private bool instructionScrollOut = false;

    private bool doMoveFinger = false;

    private Vector3 fingerStartingPosition;

    /// <summary>
    /// Becomes true only when a scroll-in completes, so the finger waits until the panel has
    /// finished sliding in.
    /// </summary>
    private bool fingerOkToMove = false;

    private Vector3 fingerEndingPosition;

    private float instructionTimeMoved = 0f;

    private float fingerTimeMoved = 0f;

    #endregion

    #region Private methods

    /// <summary>
    /// Progress is elapsed time over the scroll or sweep time, and Vector3.Lerp clamps it at 1.
    /// Example: with a 0.5 s scroll time and 0.02 s frames, the panel reaches the ending anchor on
    /// the 25th call.
    /// </summary>
    public void HandleInstructionAlerts()
    {
        #region  instruction iand finger
        if (instructionScrollIn)
        {
            fingerOkToMove = false;

            instructionTimeMoved += Time.deltaTime;
            instructionRectTransform.position = Vector3.Lerp(instructionStartingPosition.position, instructionEndingPosition.position, instructionTimeMoved / instructionScrollTime);

            if (instructionTimeMoved >= instructionScrollTime)
            {
                instructionTimeMoved = 0f;
                instructionScrollIn = false;

                fingerOkToMove = true;

                if (tutorialManager.GetCurrentTutorialStep() != TutorialSteps.COMPLETED)
                {
                    fingerGo.SetActive(true);
                }
            }
        }
        else if (instructionScrollOut)
        {
            instructionTimeMoved += Time.deltaTime;
            // Scroll-out always starts from the ending anchor, so a panel interrupted mid
            // scroll-in jumps to that anchor before sliding back.
            instructionRectTransform.position = Vector3.Lerp(instructionEndingPosition.position, instructionStartingPosition.position, (instructionTimeMoved / instructionScrollTime));

            if (instructionTimeMoved >= instructionScrollTime)
            {
                instructionTimeMoved = 0f;
                instructionScrollOut = false;
                // The panel is hidden once it is back at the starting anchor.
                InstructionActive(false);
            }
        }
        #endregion

        #region finger
        if (doMoveFinger && fingerOkToMove)
        {

            fingerTimeMoved += Time.deltaTime;
            fingerRectTransform.position = Vector3.Lerp(fingerStartingPosition, fingerEndingPosition, fingerTimeMoved / fingerMoveTime);

            if (fingerTimeMoved >= fingerMoveTime)
            {
                fingerTimeMoved = 0f;

                // Each sweep snaps back to the start instead of travelling back.
                fingerRectTransform.position = fingerStartingPosition; // reset

                fingerMotionsCount++;
                // The count goes 1, 2, 3 over three sweeps, and the third stops and hides the
                // finger.
                if (fingerMotionsCount > 2)
                {
                    StopFingerMoving(); // only do this 3 times each time the finger starts moving
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Showing resets the timer and places the panel at the starting anchor so a scroll-in always
    /// begins from there.
    /// </summary>
    private void InstructionActive(bool activeOrFalse)
    {
        if (activeOrFalse)
        {
            instructionTimeMoved = 0f;
            instructionGo.SetActive(true);
            instructionRectTransform.position = instructionStartingPosition.position;
        }
        else
        {
            instructionGo.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// To be attached to skip tutorial button
    /// </summary>
    public void ButtonSkipTutorial()
    {
        // Hands completion to TutorialManager; this canvas changes none of its own state here.
        tutorialManager.TutorialCompleted();
    }

    #region Public Methods
    public void SetFingerActive(bool inValue)
    {
        fingerGo.SetActive(inValue);
    }

    /// <param name="startingPosition">0 = right, 1 = left, 2 = top, 3 = bottom</param>
    /// <param name="endingPosition">0 = right, 1 = left, 2 = top, 3 = bottom</param>
    public void StartFingerMoving(TutorialFingerPositions startingPosition, TutorialFingerPositions endingPosition)
    {
        // Resets timer and sweep count but does not show the finger, which happens at the end of a
        // scroll-in or through SetFingerActive. An enum value no case matches keeps the previous
        // anchor.
        fingerTimeMoved = 0f;
        fingerMotionsCount = 0;
        doMoveFinger = true;

        switch (startingPosition)
        {
            case TutorialFingerPositions.RIGHT:
                fingerStartingPosition = fingerRightPosition.position;
                break;
            case TutorialFingerPositions.LEFT:
                fingerStartingPosition = fingerLeftPosition.position;
                break;
            case TutorialFingerPositions.UP:
                fingerStartingPosition = fingerUpPosition.position;
                break;
            case TutorialFingerPositions.DOWN:
                fingerStartingPosition = fingerDownPosition.position;
                break;
            default:
                break;
        }

        switch (endingPosition)
        {
            case TutorialFingerPositions.RIGHT:
                fingerEndingPosition = fingerRightPosition.position;
                break;
            case TutorialFingerPositions.LEFT:
                fingerEndingPosition = fingerLeftPosition.position;
                break;
            case TutorialFingerPositions.UP:
                fingerEndingPosition = fingerUpPosition.position;
                break;
            case TutorialFingerPositions.DOWN:
                fingerEndingPosition = fingerDownPosition.position;
                break;
            default:
                break;
        }

        // The finger is placed at the start at once, not at its old spot.
        fingerRectTransform.position = fingerStartingPosition;
    }

    public void StopFingerMoving()
    {
        fingerTimeMoved = 0f;
        doMoveFinger = false;

        fingerGo.SetActive(false);
    }

    public void SetInstructionText(string inText)
    {
        instructionText.text = inText;
    }

    public void SetPropsText(string inText)
    {
        propsText.text = inText;
    }

    /// <summary>
    /// Cancels any scroll-out and restarts the scroll-in from the starting anchor.
    /// </summary>
    public void InstructionsScrollIn()
    {
        instructionTimeMoved = 0f;
        InstructionActive(true);
        instructionScrollOut = false;
        instructionScrollIn = true;
    }

    public void InstructionsScrollOut()
    {
        instructionTimeMoved = 0f;
        instructionScrollIn = false;
        instructionScrollOut = true;
    }

    /// <summary>
    /// Clears both timers and scroll flags, hides the panel, and stops and hides the finger.
    /// </summary>
    public void ResetForNewGame()
    {
        fingerTimeMoved = 0f;
        instructionTimeMoved = 0f;
        instructionScrollIn = false;
        instructionScrollOut = false;

        InstructionActive(false);
        StopFingerMoving();
    }
    #endregion
}
