/*
 * Shows the three active missions from MissionManager in fixed rows (slot indices 0 to 2) and
 * animates the completed ones out and back in while they are replaced. PopulateMissionCanvas reads
 * each slot's name, progress, reward and status and colours the row to match. ActionButton either
 * starts the shrink-and-grow cycle when some missions are complete, or closes the list and goes
 * back to the saved state or to game over, depending on MissionsListFromButton. The cycle only
 * advances while HandleMissionAnimations is called each frame. It shrinks the flagged rows, calls
 * UpdateMissions and repopulates at the smallest point, then grows them back. goingDown, goingUp
 * and currentRunTime carry that progress between frames and are reset on enable.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CanvasControllerMissionsList : CanvasController
{
    [SerializeField] private CanvasControllerTokenDisplay canvasControllerTokenDisplay;

    /// <summary>
    /// End points of the row scale lerp. The large scale is the resting size that
    /// ResetScalesToLarge snaps every row back to.
    /// </summary>
    [SerializeField] private Vector3 listItemsLargeScale = Vector3.one;
    [SerializeField] private Vector3 listItemsSmallScale = Vector3.zero;

    /// <summary>
    /// Length in seconds of each half of the animation. The lerp fraction is currentRunTime divided
    /// by these values.
    /// </summary>
    [SerializeField] private float timeToScaleUp = 1f;
    [SerializeField] private float timeToScaleDown = 1f;

    [SerializeField] private Color missionNormalColor;
    [SerializeField] private Color missionCompleteColor;

    [SerializeField] private GameObject mission1BackgroundGo;
    [SerializeField] private GameObject mission2BackgroundGo;
    [SerializeField] private GameObject mission3BackgroundGo;
    [SerializeField] private Image mission1BackgroundImage;
    [SerializeField] private Image mission2BackgroundImage;
    [SerializeField] private Image mission3BackgroundImage;
    [SerializeField] private TMP_Text mission1Text;
    [SerializeField] private TMP_Text mission2Text;
    [SerializeField] private TMP_Text mission3Text;
    [SerializeField] private TMP_Text mission1Progress;
    [SerializeField] private TMP_Text mission2Progress;
    [SerializeField] private TMP_Text mission3Progress;
    [SerializeField] private TMP_Text mission1RewardAmountText;
    [SerializeField] private TMP_Text mission2RewardAmountText;
    [SerializeField] private TMP_Text mission3RewardAmountText;
    [SerializeField] private GameObject mission1CompleteImageGo;
    [SerializeField] private GameObject mission2CompleteImageGo;
    [SerializeField] private GameObject mission3CompleteImageGo;
    [SerializeField] private GameObject mission1TokenImageGo;
    [SerializeField] private GameObject mission2TokenImageGo;
    [SerializeField] private GameObject mission3TokenImageGo;
    [SerializeField] private TMP_Text missionActionButtonText;
    [SerializeField] private GameObject missionsAllCompleteGo;

    /// <summary>
    /// Phase flags for the animation. currentRunTime counts seconds within the current phase and is
    /// set back to 0 at every phase change.
    /// </summary>
    private bool goingUp = false;
    private bool goingDown = false;
    private float currentRunTime;

    private MissionManager missionManager;

    /// <summary>
    /// Set only in RunTheScaleAndUpdate from each slot's completed status at the moment the cycle
    /// starts. Rows therefore stay flagged through the grow phase even after UpdateMissions has
    /// changed the missions.
    /// </summary>
    private bool updateListItem1 = false;
    private bool updateListItem2 = false;
    private bool updateListItem3 = false;

    [SerializeField] private GameObject missionListBackgroundDimmerGo;

    /// <summary>
    /// True only when the list was opened by ButtonPushForMissionList. It picks whether the
    /// background dimmer shows and whether closing restores the saved state or calls GameOver.
    /// </summary>
    [HideInInspector] public bool MissionsListFromButton;
    /// <summary>
    /// State to restore when a button-opened list is closed.
    /// </summary>
    [HideInInspector] public GameStates MissionListPreviousGameState;

    #region UNITY_CALLS
    /// <summary>
    /// Runs every time the canvas is enabled. Rows return to full size and any unfinished cycle is
    /// dropped, so a list closed mid-animation reopens with normal rows.
    /// </summary>
    private void OnEnable()
    {
        ResetScalesToLarge();
        goingDown = false;
        goingUp = false;
        currentRunTime = 0f;
    }
    #endregion

    #region INITIALIZATION
    protected override void Start()
    {
        base.Start();
        // Cached once here, so MissionManager.Instance must already be assigned when this Start
        // runs.
        missionManager = MissionManager.Instance;
        MissionsListFromButton = false;
    }
    #endregion

    public override void EnableCanvas(bool doAnimate = true)
    {
        base.EnableCanvas(doAnimate);
        this.missionListBackgroundDimmerGo.SetActive(!MissionsListFromButton /*Only dim background if Game Over*/);
    }

    #region BUTTON_HANDLE
    /// <summary>
    /// The current state is captured before switching to MISSIONS. Capturing it afterwards would
    /// save MISSIONS itself as the state to return to.
    /// </summary>
    public void ButtonPushForMissionList()
    {
        MissionsListFromButton = true;
        MissionListPreviousGameState = GameManager.GameState;

        gameManager.SetGameState(GameStates.MISSIONS);

        SetDoNotChangeAlphaBools(true, true);
        uIManager.SetCanvasActive(CanvasTypes.MISSIONS_LIST, true);
        PopulateMissionCanvas();
    }
    #endregion


    #region MISSION_ANIMATIONS

    //Mission List scale animation
    public void HandleMissionAnimations()
    {
        // Both phases are checked in the same call. On the frame the shrink finishes, the grow
        // phase starts right away with currentRunTime at 0, so the rows are set to the small scale
        // on that same frame.
        if (goingDown)
        {
            HandleGoingDown();
        }

        if (goingUp)
        {
            HandleGoingUp();
        }
    }

    /// <summary>
    /// The scale is set before time is added, so the first frame uses fraction 0. With
    /// timeToScaleDown 1 and a deltaTime of 0.25, the fractions are 0, 0.25, 0.5 and 0.75. The
    /// phase then ends when currentRunTime reaches 1.0, without this method ever drawing fraction
    /// 1.
    /// </summary>
    private void HandleGoingDown()
    {
        if (updateListItem1)
        {
            mission1BackgroundGo.transform.localScale = Vector3.Lerp(listItemsLargeScale, listItemsSmallScale, currentRunTime / timeToScaleDown);
        }

        if (updateListItem2)
        {
            mission2BackgroundGo.transform.localScale = Vector3.Lerp(listItemsLargeScale, listItemsSmallScale, currentRunTime / timeToScaleDown);
        }

        if (updateListItem3)
        {
            mission3BackgroundGo.transform.localScale = Vector3.Lerp(listItemsLargeScale, listItemsSmallScale, currentRunTime / timeToScaleDown);
        }

        currentRunTime += Time.deltaTime;

        // The missions are replaced and the rows refilled while the flagged rows are at their
        // smallest, then control passes to the grow phase with the timer restarted.
        if (currentRunTime >= timeToScaleDown)
        {
            //Update Mission here
            missionManager.UpdateMissions();
            PopulateMissionCanvas();

            goingDown = false;
            goingUp = true;
            currentRunTime = 0f;
        }
    }

    //...Starts going up when going down is complete
    private void HandleGoingUp()
    {
        if (updateListItem1)
        {
            mission1BackgroundGo.transform.localScale = Vector3.Lerp(listItemsSmallScale, listItemsLargeScale, currentRunTime / timeToScaleUp);
        }

        if (updateListItem2)
        {
            mission2BackgroundGo.transform.localScale = Vector3.Lerp(listItemsSmallScale, listItemsLargeScale, currentRunTime / timeToScaleUp);
        }

        if (updateListItem3)
        {
            mission3BackgroundGo.transform.localScale = Vector3.Lerp(listItemsSmallScale, listItemsLargeScale, currentRunTime / timeToScaleUp);
        }

        currentRunTime += Time.deltaTime;

        // The last lerp fraction usually falls short of 1, so ResetScalesToLarge snaps every row
        // to the exact large scale once the phase flags are cleared.
        if (currentRunTime >= timeToScaleUp)
        {
            goingDown = false;
            goingUp = false;
            currentRunTime = 0f;

            ResetScalesToLarge();
        }
    }

    /// <summary>
    /// Starts the cycle but does no scaling itself; HandleMissionAnimations does the per-frame
    /// work. Only rows whose mission is complete are flagged, so the other rows keep their full
    /// size the whole time.
    /// </summary>
    private void RunTheScaleAndUpdate()
    {
        currentRunTime = 0f;

        updateListItem1 = missionManager.GetActiveMissionCompletedStatus(0);
        updateListItem2 = missionManager.GetActiveMissionCompletedStatus(1);
        updateListItem3 = missionManager.GetActiveMissionCompletedStatus(2);

        goingDown = true;
    }
    #endregion


    public void MissionAllCompletedActive(bool activeOrFalse)
    {
        missionsAllCompleteGo.SetActive(activeOrFalse);
    }

    /// <summary>
    /// Also puts the game into the MISSIONS state on every refresh. The all-complete panel is only
    /// ever turned on here; RestartAllButton is what hides it again.
    /// </summary>
    public void PopulateMissionCanvas()
    {
        gameManager.SetGameState(GameStates.MISSIONS);

        if (missionManager.AllMissionsComplete())
        {
            MissionAllCompletedActive(true);
        }

        // The label tells the player which branch ActionButton will take: animate and update
        // missions, or close the list.
        missionActionButtonText.text = missionManager.SomeMissionsComplete() ? "Update Missions" : "Continue";

        //Mission 1
        mission1Text.text = missionManager.GetActiveMissionName(0);
        mission1Progress.text = missionManager.GetActiveMissionProgressString(0);
        mission1RewardAmountText.text = missionManager.GetActiveMissionRewardAmount(0);
        if (missionManager.GetActiveMissionCompletedStatus(0))
        {
            mission1BackgroundImage.color = missionCompleteColor;
            mission1CompleteImageGo.SetActive(true);
        }
        else
        {
            mission1BackgroundImage.color = missionNormalColor;
            mission1CompleteImageGo.SetActive(false);
        }
        // The token icon follows GetActiveMissionStatus, a different query from the completed
        // status used for the colour and tick above.
        mission1TokenImageGo.SetActive(missionManager.GetActiveMissionStatus(0));

        //Mission 2
        mission2Text.text = missionManager.GetActiveMissionName(1);
        mission2Progress.text = missionManager.GetActiveMissionProgressString(1);
        mission2RewardAmountText.text = missionManager.GetActiveMissionRewardAmount(1);
        if (missionManager.GetActiveMissionCompletedStatus(1))
        {
            mission2BackgroundImage.color = missionCompleteColor;
            mission2CompleteImageGo.SetActive(true);
        }
        else
        {
            mission2BackgroundImage.color = missionNormalColor;
            mission2CompleteImageGo.SetActive(false);
        }
        mission2TokenImageGo.SetActive(missionManager.GetActiveMissionStatus(1));

        //Mission 3
        mission3Text.text = missionManager.GetActiveMissionName(2);
        mission3Progress.text = missionManager.GetActiveMissionProgressString(2);
        mission3RewardAmountText.text = missionManager.GetActiveMissionRewardAmount(2);
        if (missionManager.GetActiveMissionCompletedStatus(2))
        {
            mission3BackgroundImage.color = missionCompleteColor;
            mission3CompleteImageGo.SetActive(true);
        }
        else
        {
            mission3BackgroundImage.color = missionNormalColor;
            mission3CompleteImageGo.SetActive(false);
        }
        mission3TokenImageGo.SetActive(missionManager.GetActiveMissionStatus(2));
    }

    /// <summary>
    /// Mission list uses animation system default is not large
    /// </summary>
    private void ResetScalesToLarge()
    {
        // Assigns the large scale to all three rows whether or not they are flagged for animation.
        mission1BackgroundGo.transform.localScale = listItemsLargeScale;
        mission2BackgroundGo.transform.localScale = listItemsLargeScale;
        mission3BackgroundGo.transform.localScale = listItemsLargeScale;
    }

    #region ACTION_BUTTON
    /// <summary>
    /// Ignored unless the state is MISSIONS. When some missions are complete, the press only starts
    /// the update animation and the list stays open. A later press, once nothing is complete,
    /// closes it.
    /// </summary>
    public void ActionButton()
    {
        if (GameManager.GameState == GameStates.MISSIONS)
        {
            if (missionManager.SomeMissionsComplete())
            {
                RunTheScaleAndUpdate();
            }
            else
            {
                uIManager.SetCanvasActive(CanvasTypes.MISSIONS_LIST, false);

                //If button was pushed from game-over screen / Missions List button
                if (MissionsListFromButton)
                {
                    MissionsListFromButton = false;

                    gameManager.SetGameState(MissionListPreviousGameState);
                }
                else //If from game-over or failed missions
                {
                    // The dimmer is shown only on this non-button path, so it is hidden here
                    // before handing over to GameOver.
                    this.missionListBackgroundDimmerGo.SetActive(false);
                    gameManager.GameOver();
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Unlike ActionButton, any completed missions are replaced at once with no animation, and the
    /// list always closes in the same call.
    /// </summary>
    public void XButton()
    {
        if (GameManager.GameState == GameStates.MISSIONS)
        {
            if (missionManager.SomeMissionsComplete())
            {
                missionManager.UpdateMissions();
            }

            uIManager.SetCanvasActive(CanvasTypes.MISSIONS_LIST, false);

            //If button was pushed from game-over screen / Missions List button
            if (MissionsListFromButton)
            {
                MissionsListFromButton = false;

                gameManager.SetGameState(MissionListPreviousGameState);
            }
            else //If from game-over or failed missions
            {
                this.missionListBackgroundDimmerGo.SetActive(false);
                gameManager.GameOver();
            }
        }
    }

    #region RESTART_ALL_BUTTON
    /// <summary>
    /// Order matters. Missions are restarted and then updated so the slots are refilled, and 30
    /// tokens are granted with the token display refreshed to match. The all-complete panel is
    /// hidden before repopulating, because PopulateMissionCanvas never turns it off.
    /// </summary>
    public void RestartAllButton()
    {
        if (GameManager.GameState == GameStates.MISSIONS)
        {
            missionManager.RestartAllMissions();
            missionManager.UpdateMissions();

            gameManager.AddTokens(30, true);
            canvasControllerTokenDisplay.RefreshTokenAmountText();

            MissionAllCompletedActive(false);
            PopulateMissionCanvas();
        }
    }
    #endregion
}
