using UnityEngine;

/// <summary>
/// Which of the runner's three colliders is enabled.
/// </summary>
public enum PlayerColliders
{
    NORMAL,
    SLIDING,
    JUMPING
}
