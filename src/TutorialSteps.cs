using UnityEngine;

/// <summary>
/// Tutorial steps in the order they are taught.
/// </summary>
public enum TutorialSteps
{
    MOVE_LEFT,
    MOVE_RIGHT,
    JUMP,
    SLIDE,
    COMPLETED
}
