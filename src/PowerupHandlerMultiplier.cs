using System;
using UnityEngine;

/// <summary>
/// Timed score multiplier. The base class runs the timer, the HUD bar, the sounds and the visual;
/// PowerupManager sets MultiplierValue on pickup and back to 1 when this handler deactivates.
/// </summary>
[Serializable]
[CreateAssetMenu(fileName = "New PowerupHandlerMultiplier", menuName = "PowerupHandlerMultiplier")]
public class PowerupHandlerMultiplier : PowerupHandlerSo
{
}
