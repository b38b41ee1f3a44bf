/*
 * Counts how often any of the configured mission events is broadcast by MissionManager, and
 * completes the mission when the count reaches MissionTargetValue. Initialize subscribes
 * ProcessMissionEvent to the manager's event and RemoveMission unsubscribes it, so progress only
 * accrues between those two calls.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New MissionHandlerReceiveEvent", menuName = "MissionHandlerReceiveEvent")]
public class
    MissionHandlerReceiveEvent : MissionHandlerSo
{
    [SerializeField] private MissionEvents[] missionEventsToListenFor;

    private MissionManager missionManager;

    #region private methods

    #endregion

    #region public methods
    public override void Initialize()
    {
        missionManager = MissionManager.Instance;
        IsActive = true;
        IsCompleted = false;

        missionManager.MissionEventReceivedListeners += ProcessMissionEvent;
    }

    public override void ProcessMissionEvent(MissionEvents missionEvent)
    {
        if (!IsCompleted)
        {
            for (int i = 0; i < missionEventsToListenFor.Length; i++)
            {
                // A match adds one and stops the scan, so an event listed twice still counts once.
                // With a target of 3, the third match completes the mission; the earlier ones only
                // report progress to the canvas.
                if (missionEventsToListenFor[i] == missionEvent)
                {
                    MissionAmountCompleted++;

                    if (MissionAmountCompleted >= MissionTargetValue)
                    {
                        MissionCompleted();
                    }
                    else
                    {
                        missionManager.MissionGotItem(this);
                    }

                    break;
                }
            }
        }
    }

    protected override void MissionCompleted()
    {
        IsCompleted = true;
        missionManager.MissionCompleted(this);
    }

    public override void RemoveMission()
    {
        IsActive = false;
        missionManager.MissionEventReceivedListeners -= ProcessMissionEvent;
    }
    #endregion
}
