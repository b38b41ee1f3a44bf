using UnityEngine;

/// <summary>
/// Token packs sold through the store.
/// </summary>
public enum IAPTypes
{
    TOKEN_PILE,
    TOKEN_MOUND,
    TOKEN_HEAP
}
