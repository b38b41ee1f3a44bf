/*
 * Counts narrow misses that MissionManager reports for any of the configured fill item types, and
 * completes the mission when the count reaches MissionTargetValue. Subscription to the manager's
 * narrow-miss event starts in Initialize and ends in RemoveMission. Once IsCompleted is set,
 * further reports are ignored until Initialize runs again.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New MissionHandlerReceiveNarrowMiss", menuName = "MissionHandlerReceiveNarrowMiss")]
public class MissionHandlerReceiveNarrowMiss : MissionHandlerSo
{
    [SerializeField] private FillItemTypes[] fillItemsToListenFor;

    private MissionManager missionManager;

    #region private methods

    #endregion

    #region public methods
    public override void Initialize()
    {
        missionManager = MissionManager.Instance;
        IsActive = true;
        IsCompleted = false;

        missionManager.MissionNarrowMissListeners += ProcessReceivedNarrowMiss;
    }

    public void ProcessReceivedNarrowMiss(FillItemTypes fillItemType)
    {
        if (!IsCompleted)
        {
            for (int i = 0; i < fillItemsToListenFor.Length; i++)
            {
                // Stops at the first matching type so that one report adds exactly one; below the
                // target only the game canvas is told about the progress.
                if (fillItemsToListenFor[i] == fillItemType)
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
        missionManager.MissionNarrowMissListeners -= ProcessReceivedNarrowMiss;
    }
    #endregion
}
