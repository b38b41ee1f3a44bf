using UnityEngine;

/// <summary>
/// The shop's three tabs.
/// </summary>
public enum ShopAreas
{
    UPGRADES,
    CHARACTERS,
    TOKENS
}
