using TMPro;
using UnityEngine;

public class CanvasControllerUserMessage : CanvasController
{
    #region Serialized Fields
    [SerializeField]
    private TMP_Text titleText = null;

    [SerializeField]
    private TMP_Text messageText = null;
    #endregion

    #region Private Methods

    /// <summary>
    /// When Turned On clear settings
    /// </summary>
    private void OnEnable()
    {
        // Text is blanked on each show and hide, so SetUserMessageInfo must be called after the
        // canvas is enabled or it is wiped.
        titleText.text = " ";
        messageText.text = " ";
    }

    /// <summary>
    /// When Turned Off clear settings
    /// </summary>
    private void OnDisable()
    {
        titleText.text = " ";
        messageText.text = " ";
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// General Message UI, Also Used For Errors Messages
    /// </summary>
    /// <param name="theTitle"></param>
    /// <param name="theMessage"></param>
    public void SetUserMessageInfo(string theTitle, string theMessage)
    {
        titleText.text = theTitle;
        messageText.text = theMessage;
    }

    /// <summary>
    /// For Continuing Past Error Messages
    /// </summary>
    public void ButtonContinue()
    {
        // Same action as the X button; both close only in the USER_MESSAGE state.
        if (GameManager.GameState == GameStates.USER_MESSAGE)
        {
            ButtonX();
        }
    }

    /// <summary>
    /// Button for closing Error message or UI Message
    /// </summary>
    public void ButtonX()
    {
        if (GameManager.GameState == GameStates.USER_MESSAGE)
        {
            uIManager.SetCanvasActive(CanvasTypes.USER_MESSAGE, false);
        }
    }

    #endregion
}
