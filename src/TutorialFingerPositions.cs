using UnityEngine;

/// <summary>
/// Start and end points of the tutorial's swipe hint.
/// </summary>
public enum TutorialFingerPositions
{
    RIGHT,
    LEFT,
    UP,
    DOWN
}
