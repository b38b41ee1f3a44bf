/*
 * Reports a narrow miss of its fill item type to MissionManager when a collider leaves this
 * trigger, comparing the shield state at entry with the state at exit.
 */
using UnityEngine;

public class MissionNarrowMissComponent : MonoBehaviour
{
    [SerializeField] private FillItemTypes fillItemType;

    private MissionManager missionManager;
    private PowerupManager powerupManager;

    private bool shieldStateEnter;

    #region monobehave methods
    private void Start()
    {
        missionManager = MissionManager.Instance;
        powerupManager = PowerupManager.Instance;
    }

    private void OnTriggerEnter(Collider other)
    {
        shieldStateEnter = powerupManager.IsActiveShield;
    }

    private void OnTriggerExit(Collider other)
    {
        bool shieldStateExit = powerupManager.IsActiveShield;

        // The only case not reported is a shield that was active on entry and off by exit; every
        // other combination counts, including passing with no shield at all.
        if (shieldStateEnter && !shieldStateExit)
        {
            return;
        }
        else
        {
            missionManager.ReceiveNarrowMissEvent(fillItemType);
        }
    }
    #endregion
}
