using System;
using UnityEngine;

/// <summary>
/// Timed shield. The base class runs the timer, the HUD bar, the sounds and the visual;
/// PowerupManager reads IsActiveShield and removes the shield when it absorbs a hit.
/// </summary>
[Serializable]
[CreateAssetMenu(fileName = "New PowerupHandlerShield", menuName = "PowerupHandlerShield")]
public class PowerupHandlerShield : PowerupHandlerSo
{
}
