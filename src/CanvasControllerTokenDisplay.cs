using TMPro;
using UnityEngine;

public class CanvasControllerTokenDisplay : CanvasController
{
    #region Serialized Fields

    [SerializeField]
    private TMP_Text tokenAmountText = null;

    #endregion

    ///<inheritdoc/>
    public override void SimpleEnableDisableCanvas(bool enabledOrFalse)
    {
        // Refreshed each time the canvas is toggled so the count is current while running.
        base.SimpleEnableDisableCanvas(enabledOrFalse);

        // Live Update Amount of Tokens As Running
        RefreshTokenAmountText();
    }

    /// <summary>
    /// Public Method refession Token Amount X - Handle Token Amount X
    /// </summary>
    public void RefreshTokenAmountText()
    {
        // Reads the live total from GameManager, not a cached value.
        tokenAmountText.text = GameManager.Instance.GetTokens().ToString();
    }
}
