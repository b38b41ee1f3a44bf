using UnityEngine;

/// <summary>
/// Powerup kinds; NONE is the unset value.
/// </summary>
public enum PowerupTypes
{
    NONE,
    SHIELD,
    MAGNET,
    MULTIPLIER,
    SPEEDUP,
    SLOWDOWN
}
