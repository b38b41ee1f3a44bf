using UnityEngine;

/// <summary>
/// Effects SpawnManager can place; NONE places nothing.
/// </summary>
public enum SpawnableEffectsAndExtras
{
    NONE,
    GOT_SOMETHING_EFFECT
}
