/*
 * Runs the info canvas by writing the app version with a platform suffix into a label on start.
 * Each of its buttons works only in the INFO state, and either closes the canvas or asks the UI
 * manager to prompt before leaving the app.
 */
using TMPro;
using UnityEngine;

public class CanvasControllerInfo : CanvasController
{
    private float socialButtonLastClickedTime;
    
    [SerializeField] private TMP_Text versionText;

    protected override void Start()
    {
        base.Start();

        PopulateVersionText();
        socialButtonLastClickedTime = 0;
    }

    private void PopulateVersionText()
    {
        string tempStore = " Android";

        versionText.text = "Version " + Application.version + tempStore;
    }


    public void FaceBookButton()
    {
        // Throttles the social button: a tap counts only when more than 2.5 seconds of game time
        // have passed since the last accepted one, so with the stamp at 0 even a tap at Time.time
        // 2.0 is ignored, and taps at 3.0 and 4.0 accept only the first.
        if (GameManager.GameState == GameStates.INFO && socialButtonLastClickedTime + 2.5f < Time.time)
        {
            socialButtonLastClickedTime = Time.time;
            uIManager.ExitApplicationPrompt(ExitTargets.FACEBOOK);
        }
    }

    public void XButton()
    {
        if (GameManager.GameState == GameStates.INFO)
        {
            uIManager.SetCanvasActive(CanvasTypes.INFO, false);
        }
    }

    public void ButtonPrivacy()
    {
        if (GameManager.GameState == GameStates.INFO)
        {
            uIManager.ExitApplicationPrompt(ExitTargets.PRIVACY);
        }
    }

    public void ButtonTerms()
    {
        if (GameManager.GameState == GameStates.INFO)
        {
            uIManager.ExitApplicationPrompt(ExitTargets.TERMS);
        }
    }
}
