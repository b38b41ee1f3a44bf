using UnityEngine;

/// <summary>
/// Game events a MissionHandlerReceiveEvent mission can count; GameManager raises them.
/// </summary>
public enum MissionEvents
{
    RUN_STARTED,
    KEEP_GOING_USED,
    SHIELD_USED,
    SPEED_POWERUP_USED
}
