/*
 * Tracks the current run's distance as mission progress and completes once it reaches
 * MissionTargetValue. Initialize caches both managers, zeroes progress and subscribes FrameUpdate
 * to the manager's per-tick event and ResetForNewGame to its new-game event; RemoveMission drops
 * both subscriptions.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New MissionHandlerRunDistance", menuName = "MissionHandlerRundistance")]
public class MissionHandlerRunDistance : MissionHandlerSo
{
    #region private vars
    private GameManager gameManager;
    private MissionManager missionManager;

    #endregion

    #region private methods
    private void RegisterEvents()
    {
        missionManager.CodedMissionListeners += FrameUpdate;
        missionManager.MissionNewGameListeners += ResetForNewGame;
    }

    private void UnRegisterEvents()
    {
        missionManager.CodedMissionListeners -= FrameUpdate;
        missionManager.MissionNewGameListeners -= ResetForNewGame;
    }

    #endregion

    #region public methods
    public override void Initialize()
    {
        missionManager = MissionManager.Instance;
        IsActive = true;
        gameManager = GameManager.Instance;
        MissionAmountCompleted = 0;

        RegisterEvents();

        IsCompleted = false;
    }

    public override void RemoveMission()
    {
        IsActive = false;
        UnRegisterEvents();
    }

    protected override void FrameUpdate()
    {
        if (IsCompleted)
        {
            return;
        }

        // Progress is replaced each tick, not added to: with a target of 500 and a distance of
        // 499.9 this gives 499, so the mission stays incomplete until the truncated distance
        // reaches 500.
        MissionAmountCompleted = (int)gameManager.Distance;

        if (MissionAmountCompleted >= MissionTargetValue)
        {
            MissionCompleted();
        }
    }

    public override void ResetForNewGame()
    {
        // Clearing completion at the start of a new run lets FrameUpdate run its check again, so
        // the mission can complete again.
        IsCompleted = false;
    }

    protected override void MissionCompleted()
    {
        IsCompleted = true;
        missionManager.MissionCompleted(this);
    }
    #endregion
}
