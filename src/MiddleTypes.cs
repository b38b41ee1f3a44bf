using UnityEngine;

/// <summary>
/// What fills the middle of a parkway stretch, which decides the middle lane's fill list.
/// </summary>
public enum MiddleTypes
{
    GRASS,
    ROAD
}
