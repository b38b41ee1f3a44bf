/*
 * Base ScriptableObject for missions. It holds the identity, reward and progress fields that
 * MissionManager reads and persists, plus virtual hooks that subclasses override to subscribe to
 * manager events and react to them.
 */
using UnityEngine;

// all missions must inherit from me
public abstract class MissionHandlerSo : ScriptableObject
{
    public string MissionName;
    public int MissionRewardAmount;    
    protected string missionDescription;
    
    public int MissionIndexId;
    public string MissionPrimaryId;
    public string MissionCompletedCode;
    public string MissionActiveCode;
    public int MissionTargetValue;
    public int MissionAmountCompleted;
    public bool IsCompleted;
    public bool IsActive;

    #region private methods
    /// <summary>
    /// Runs when the asset is loaded or enabled, so every mission starts inactive and at zero
    /// progress until MissionManager restores or assigns it.
    /// </summary>
    private void OnEnable()
    {
        IsCompleted = false;
        IsActive = false;
        MissionAmountCompleted = 0;
    }

    #endregion

    #region public methods
    public virtual void Initialize()
    {

    }

    protected virtual void  FrameUpdate()
    {

    }

    public virtual void ResetForNewGame()
    {

    }

    protected virtual void MissionCompleted()
    {

    }



    public virtual void RemoveMission()
    {

    }

    public virtual void StartingProgress(int startingProgress)
    {
        // Saved progress at or above the target restarts at zero; with a target of 5, a value of 3
        // is kept and a value of 7 becomes 0.
        if (startingProgress < MissionTargetValue)
        {
            MissionAmountCompleted = startingProgress;
        }
        else
        {
            MissionAmountCompleted = 0;
        }
    }

    public virtual void ProcessMissionEvent(MissionEvents missionEvent)
    {
        
    }
    #endregion
}
