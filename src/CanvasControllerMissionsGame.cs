/*
 * Shows two in-run mission alerts, driven by HandleMissionAlerts, which is meant to run once per
 * frame. A "got item" badge hides after half a second, and a "mission completed" banner slides in,
 * holds, slides out, then shows the next queued mission name. MissionComplete queues names and
 * starts the banner when idle, StopAnyActiveMissionCanvas hides both alerts, and ResetForNewGame
 * also empties the queue.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CanvasControllerMissionsGame : CanvasController
{
    [SerializeField] private float missionScrollSpeed = 1500f;

    /// <summary>
    /// First-in, first-out queue of mission names waiting for the banner, where index 0 is shown
    /// next.
    /// </summary>
    private readonly List<string> missionCompletedTexts = new List<string>();

    [SerializeField] private GameObject missionCompletedGo;
    [SerializeField] private TMP_Text missionCompletedText;
    [SerializeField] private GameObject missionGotItemGo;
    [SerializeField] private RectTransform missionCompletedStartingPosition;
    [SerializeField] private RectTransform missionCompletedEndingPosition;
    [SerializeField] private RectTransform missionCompletedRectTransform;

    //MissionGotIt Display
    private bool missionGotItemFlag;
    private float missionGotItemDisplayedTime;

    //MissionCompleted List Display 
    private bool missionCompleteFlag;
    private float missionCompleteDisplayedTime;
    private bool missionCompletedScrollIn;
    private bool missionCompletedScrollOut;

    private AudioManager audioManager;

    protected override void Start()
    {
        base.Start();
        audioManager = AudioManager.Instance;
    }

    public void HandleMissionAlerts()
    {
        if (missionGotItemFlag)
        {
            missionGotItemDisplayedTime += Time.deltaTime;
            // Time is summed from Time.deltaTime, so the badge hides on the first frame past 0.5
            // seconds.
            if (missionGotItemDisplayedTime > 0.5f)
            {
                MissionGotItemActive(false);
                missionGotItemDisplayedTime = 0;
                missionGotItemFlag = false;
            }
        }

        if (missionCompleteFlag)
        {
            //Scroll In
            if (missionCompletedScrollIn)
            {
                missionCompletedRectTransform.position = Vector3.MoveTowards(missionCompletedRectTransform.position, missionCompletedEndingPosition.position, Time.deltaTime * missionScrollSpeed);
                // Arrival is checked on y alone with a 2-unit tolerance, and after that the banner
                // holds still until the display timer expires.
                if (missionCompletedRectTransform.position.y <= (missionCompletedEndingPosition.position.y + 2))
                {
                    missionCompletedScrollIn = false;
                }
            }
            //Scroll Out (Part 1 of 2), grabbing missions from the stack and displaying, each 
            else if (missionCompletedScrollOut)
            {
                missionCompletedRectTransform.position = Vector3.MoveTowards(missionCompletedRectTransform.position, missionCompletedStartingPosition.position, Time.deltaTime * missionScrollSpeed);
                // Uses the same 2-unit tolerance on the way back to the start point.
                if (missionCompletedRectTransform.position.y >= (missionCompletedStartingPosition.position.y - 2))
                {
                    //Check if another mission was completed, and move to next one
                    if (missionCompletedTexts.Count > 0)
                    {
                        // For the next queued name, the timer restarts, the banner snaps back to
                        // the start and slides in again with the sound replayed.
                        missionCompleteDisplayedTime = 0;
                        missionCompletedText.text = missionCompletedTexts[0];
                        missionCompletedTexts.RemoveAt(0);
                        missionCompletedRectTransform.position = missionCompletedStartingPosition.position;
                        missionCompletedScrollIn = true;
                        missionCompletedScrollOut = false;
                        audioManager.PlaySound("MissionComplete");
                    }
                    //If not complete it out
                    else
                    {
                        missionCompletedScrollOut = false;
                        MissionCompletedActive(false);

                        missionCompleteDisplayedTime = 0;
                        missionCompleteFlag = false;
                    }
                    missionCompletedScrollOut = false;

                }
            }
            // The timer counts from when a name is shown, slide-in included, so the hold lasts 4.5
            // seconds minus the slide-in time; after that, scroll-out is requested every frame
            // until the banner is back.
            missionCompleteDisplayedTime += Time.deltaTime;
            if (missionCompleteDisplayedTime > 4.5)
            {
                missionCompletedScrollOut = true;
            }
        }
    }

    /// <summary>
    /// The scroll flags are left as they are, because MissionComplete sets both whenever a banner
    /// next starts.
    /// </summary>
    public void ResetForNewGame()
    {
        missionCompletedTexts.Clear();

        missionGotItemFlag = false;
        missionCompleteFlag = false;

        missionGotItemDisplayedTime = 0;
        missionCompleteDisplayedTime = 0;

        MissionCompletedActive(false);
        MissionGotItemActive(false);
    }

    //Set Mission Canvas Active functions
    public void MissionGotItem()
    {
        missionGotItemDisplayedTime = 0;
        missionGotItemFlag = true;
        MissionGotItemActive(true);
    }

    public void MissionComplete(MissionHandlerSo completedMission)
    {
        // A name added while a banner is running waits here and is picked up once the current
        // banner has slid out.
        missionCompletedTexts.Add(completedMission.MissionName);

        //If there is no animation playing, start it now
        if (!missionCompleteFlag)
        {
            // When idle, the name is taken straight back out, so the queue holds only names not
            // yet on screen.
            missionCompletedText.text = missionCompletedTexts[0];
            missionCompletedTexts.RemoveAt(0);
            missionCompleteDisplayedTime = 0;
            missionCompleteFlag = true;
            MissionCompletedActive(true);
            missionCompletedScrollIn = true;
            missionCompletedScrollOut = false;
            audioManager.PlaySound("MissionComplete");
        }
    }

    private void MissionCompletedActive(bool activeOrFalse)
    {
        if (activeOrFalse)
        {
            missionCompletedGo.SetActive(true);
            // Showing snaps the banner to the start point, so each slide-in begins from there.
            missionCompletedRectTransform.position = missionCompletedStartingPosition.position;
        }
        else
        {
            missionCompletedGo.SetActive(false);
        }
    }

    private void MissionGotItemActive(bool activeOrFalse)
    {
        missionGotItemGo.SetActive(activeOrFalse);
    }

    //whenever a mission item possible is activated, call this to deactivate
    public void StopAnyActiveMissionCanvas()
    {
        // Unlike ResetForNewGame, this keeps queued names, so the next MissionComplete call shows
        // the oldest one first.
        if (missionGotItemFlag)
        {
            missionGotItemFlag = false;
            missionGotItemDisplayedTime = 0;
            MissionGotItemActive(false);
        }
        if (missionCompleteFlag)
        {
            missionCompleteFlag = false;
            missionCompleteDisplayedTime = 0;
            MissionCompletedActive(false);
        }
    }

}
