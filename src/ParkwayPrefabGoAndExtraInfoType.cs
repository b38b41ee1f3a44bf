using UnityEngine;

/// <summary>
/// The prefab SpawnManager picked for a fill item, with how that item's extra float is read.
/// </summary>
public struct ParkwayPrefabGoAndExtraInfoType
{
    public GameObject Prefab;
    public ParkwayItemExtraInfoTypes ExtraInfoType;
}
