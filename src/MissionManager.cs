/*
 * Keeps three mission slots filled from the serialized list of mission assets, and saves which
 * missions are completed and which are active along with their progress. Start restores state from
 * two saved '|'-separated strings, then fills any empty slot from the missions that are neither
 * completed nor active. During play, ticks, mission events and narrow misses arrive here and are
 * rebroadcast to the mission assets that subscribed in Initialize; missions report back through
 * MissionGotItem and MissionCompleted. At game over, UpdateMissions pays rewards, retires
 * completed slots, refills them and saves both strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionManager : MonoBehaviour
{
    public static MissionManager Instance;

    [SerializeField] private CanvasControllerMissionsGame missionGameCanvas;
    [SerializeField] private CanvasControllerTokenDisplay tokenDisplayCanvas;

    private PersistenceManager persistenceManager;
    private UnityAnalyticsManager unityAnalyticsManager;

    [SerializeField] private MissionHandlerSo[] allMissions;
    /// <summary>
    /// Holds exactly three slots after Start; a null entry is an empty slot.
    /// </summary>
    private MissionHandlerSo[] currentMissions;

    private GameManager gameManager;

    /// <summary>
    /// Indices into allMissions of the missions still waiting for a slot, in ascending order after
    /// Start; SetRemainingActive takes them from the front.
    /// </summary>
    private readonly List<int> availableMissions = new List<int>();
    /// <summary>
    /// Indices into allMissions of completed missions, in the order they were restored or
    /// completed; the saved completed string follows this order.
    /// </summary>
    private readonly List<int> completedMissions = new List<int>();

    #region private methods
    private void Awake()
    {
        Instance = this;

        gameManager = GameManager.Instance;
        persistenceManager = PersistenceManager.Instance;
    }

    private void Start()
    {
        unityAnalyticsManager = UnityAnalyticsManager.Instance;

        currentMissions = new MissionHandlerSo[3];

        availableMissions.Clear();
        completedMissions.Clear();

        SetCompletedAndActiveBasedOnPrefs();
        SetRemainingActive();
    }

    private void SetCompletedAndActiveBasedOnPrefs()
    {
        string completedMissionsString = persistenceManager.LoadMissionCompleted();
        string activeMissionsString = persistenceManager.LoadMissionActive();

        // Completed data is completion codes joined by '|', and active data is
        // 'activeCode:progress' pairs joined by '|', matching what
        // CreateAndPersistCompletedMissionsString and PersistActiveMissionsInfo write.
        string[] splitCompleted = completedMissionsString.Split('|');
        string[] splitActive = activeMissionsString.Split('|');

        for (int i = 0; i < allMissions.Length; i++)
        {
            bool handled = false;

            // Each asset's position in allMissions becomes its id, which UpdateMissions later
            // records in completedMissions.
            allMissions[i].MissionIndexId = i;

            for (int j = 0; j < splitCompleted.Length; j++)
            {
                if (splitCompleted[j] == allMissions[i].MissionCompletedCode)
                {
                    allMissions[i].IsCompleted = true;
                    handled = true;

                    completedMissions.Add(i);

                    break;
                }
            }

            for (int j = 0; j < splitActive.Length; j++)
            {
                string[] thisGuyCombined = splitActive[j].Split(':');

                if (thisGuyCombined[0] == allMissions[i].MissionActiveCode)
                {
                    allMissions[i].IsActive = true;

                    // A progress value that fails to parse counts as 0. For an entry 'A1:3', the
                    // mission with active code A1 gets StartingProgress(3) before it is added to a
                    // slot and initialized.
                    if (!int.TryParse(thisGuyCombined[1], out int startingProgress))
                    {
                        startingProgress = 0;
                    }

                    allMissions[i].StartingProgress(startingProgress);
                    AddMissionIntoCurrentMissions(allMissions[i]);

                    handled = true;

                    break;
                }
            }

            // Only missions that matched neither a completed code nor an active code become
            // available for empty slots.
            if (!handled)
            {
                availableMissions.Add(i);
            }
        }
    }

    /// <summary>
    /// Puts the mission into the first empty slot and initializes it; if all three slots are full,
    /// the mission is only logged and left out.
    /// </summary>
    private void AddMissionIntoCurrentMissions(MissionHandlerSo inMission)
    {
        if (currentMissions[0] == null)
        {
            currentMissions[0] = inMission;
            currentMissions[0].Initialize();
        }
        else if (currentMissions[1] == null)
        {
            currentMissions[1] = inMission;
            currentMissions[1].Initialize();
        }
        else if (currentMissions[2] == null)
        {
            currentMissions[2] = inMission;
            currentMissions[2].Initialize();
        }
        else
        {
            Debug.Log("Too many missions!");
        }
    }

    private void SetRemainingActive()
    {
        // Fills empty slots in order from the front of availableMissions, so lower allMissions
        // indices are used first. Stops early when none remain, which leaves the later slots
        // empty.
        for (int i = 0; i < 3; i++)
        {
            if (availableMissions.Count == 0)
            {
                return;
            }

            if (currentMissions[i] == null)
            {
                currentMissions[i] = allMissions[availableMissions[0]];
                availableMissions.RemoveAt(0);
                currentMissions[i].Initialize();
                currentMissions[i].StartingProgress(0);
            }
        }
    }

    private void CreateAndPersistCompletedMissionsString()
    {
        // With no completions the string stays null, which SaveMissionCompleted stores as "0".
        string missionsComplete = null;
        bool addVerticalBar = false;

        for (int i = 0; i < completedMissions.Count; i++)
        {
            if (addVerticalBar) 
            { 
                missionsComplete += "|"; 
            }
            
            addVerticalBar = true;
            // With the codes C1 and C3 completed, the saved string is 'C1|C3'.
            missionsComplete += allMissions[completedMissions[i]].MissionCompletedCode;
        }

        persistenceManager.SaveMissionCompleted(missionsComplete);
    }

    private void PersistActiveMissionsInfo()
    {
        string missionsActive = null;
        bool addVerticalBar = false;

        for (int i = 0; i < 3; i++)
        {
            if (currentMissions[i] == null)
            {
                continue;
            }

            if (addVerticalBar) 
            { 
                missionsActive += "|"; 
            }
            
            addVerticalBar = true;
            // Empty slots are skipped, so two active missions, A1 at 3 and B2 at 0, are saved as
            // 'A1:3|B2:0'.
            missionsActive += currentMissions[i].MissionActiveCode + ":" + currentMissions[i].MissionAmountCompleted;
        }

        persistenceManager.SaveMissionActive(missionsActive);
    }
    #endregion

    #region public methods
    /// <summary>
    /// Each event starts with an empty handler, so it can be invoked with no subscribers and
    /// without a null check.
    /// </summary>
    public event CodedMissionsDelegate CodedMissionListeners = () => { };
    public delegate void CodedMissionsDelegate();

    public event MissionEventReceivedDeletate MissionEventReceivedListeners = a => { };
    public delegate void MissionEventReceivedDeletate(MissionEvents missionEvent);

    public event MissionNewGameDeletate MissionNewGameListeners = () => { };
    public delegate void MissionNewGameDeletate();

    public event MissionNarrowMissDelegate MissionNarrowMissListeners = a => { };
    public delegate void MissionNarrowMissDelegate(FillItemTypes fillItemType);

    public void UpdateTick()
    {
        CodedMissionListeners();
    }

    public void ReceiveMissionEvent(MissionEvents missionEvent)
    {
        MissionEventReceivedListeners(missionEvent);
    }

    public void ReceiveNarrowMissEvent(FillItemTypes fillItemType)
    {
        MissionNarrowMissListeners(fillItemType);
    }

    public void MissionGotItem(MissionHandlerSo missionGotItemFrom)
    {
        missionGameCanvas.MissionGotItem();
    }

    /// <summary>
    /// Only updates the canvas; rewards and slot changes wait for UpdateMissions.
    /// </summary>
    public void MissionCompleted(MissionHandlerSo completedMission)
    {
        missionGameCanvas.MissionComplete(completedMission);
    }

    public void CheatCompleteMission(int missionToComplete)
    {
        // Ignores indices outside the three slots and empty slots. Otherwise it marks the mission
        // done at full progress without saving anything, leaving persistence to UpdateMissions.
        if (missionToComplete < 0 || missionToComplete >= 3 || currentMissions[missionToComplete] == null)
        {
            return;
        }

        currentMissions[missionToComplete].MissionAmountCompleted = currentMissions[missionToComplete].MissionTargetValue;
        currentMissions[missionToComplete].IsCompleted = true;

        MissionCompleted(currentMissions[missionToComplete]);
    }

    public void ResetForNewGame()
    {
        MissionNewGameListeners();
    }

    public void GameOver()
    {
        UpdateMissions();
    }

    public void RestartAllMissions()
    {
        // Clears both saved strings and commits them, then reruns Start to rebuild the slots from
        // the cleared data.
        unityAnalyticsManager.SendCustomInfoPacket("Missions all complete and restarted");

        persistenceManager.SaveMissionActive(null);
        persistenceManager.SaveMissionCompleted(null);
        persistenceManager.CommitPrefs();

        Start();
    }

    public void UpdateMissions()
    {
        bool missionComplete = false;
        for (int i = 0; i < 3; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].IsCompleted == true)
            {
                // A reward of zero or less pays nothing and leaves the token display untouched.
                int amtToAdd = currentMissions[i].MissionRewardAmount;

                if (amtToAdd > 0)
                {
                    gameManager.AddTokens(amtToAdd, false);
                    tokenDisplayCanvas.RefreshTokenAmountText();
                }

                completedMissions.Add(currentMissions[i].MissionIndexId);
                currentMissions[i].RemoveMission();
                currentMissions[i] = null;
                missionComplete = true;
            }
        }

        // The completed string is rewritten and the slots refilled only when something completed;
        // active progress is saved every time, including for slots that were just refilled.
        if (missionComplete)
        {
            CreateAndPersistCompletedMissionsString();
            SetRemainingActive();
        }

        PersistActiveMissionsInfo();
    }

    public bool SomeMissionsComplete()
    {
        for (int i = 0; i < 3; i++)
        {
            if (currentMissions[i] != null && currentMissions[i].IsCompleted)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True only when all three slots are empty, which happens once completed missions are retired
    /// and no available mission is left to refill them.
    /// </summary>
    public bool AllMissionsComplete()
    {
        for (int i = 0; i < 3; i++)
        {
            if (currentMissions[i] != null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// missionIndex is a slot number from 0 to 2; the getters below take the same range.
    /// </summary>
    public bool GetActiveMissionStatus(int missionIndex)
    {
        return currentMissions[missionIndex] != null;
    }

    public string GetActiveMissionName(int missionIndex)
    {
        return currentMissions[missionIndex] == null ? "N/A" : currentMissions[missionIndex].MissionName;
    }

    /// <summary>
    /// Formats progress as 'done / target', for example '3 / 5'; an empty slot yields a single
    /// space.
    /// </summary>
    public string GetActiveMissionProgressString(int missionIndex)
    {
        return currentMissions[missionIndex] == null
            ? " "
            : currentMissions[missionIndex].MissionAmountCompleted.ToString() + " / " + currentMissions[missionIndex].MissionTargetValue.ToString();
    }

    public string GetActiveMissionRewardAmount(int missionIndex)
    {
        return currentMissions[missionIndex] == null ? " " : currentMissions[missionIndex].MissionRewardAmount.ToString();
    }

    public bool GetActiveMissionCompletedStatus(int missionIndex)
    {
        return currentMissions[missionIndex] != null && currentMissions[missionIndex].IsCompleted;
    }
    #endregion
}
