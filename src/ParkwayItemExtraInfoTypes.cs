using UnityEngine;

/// <summary>
/// How SpawnManager reads a fill item's extra float.
/// </summary>
public enum ParkwayItemExtraInfoTypes
{
    NONE,
    Z_VARIANCE,
    SPEED_VEHICLE,
    PERCENTAGE_CHANCE,
    RUDY_SPEED_BACK_AND_FORTH
}
