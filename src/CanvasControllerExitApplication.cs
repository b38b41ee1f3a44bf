/*
 * Confirmation popup shown before the game quits or opens an outside page. Opening it through
 * SimpleEnableDisableCanvas records the current game state and freezes time. Yes acts on the
 * target set by SetExitTarget and resets it to quitting, while No returns to the recorded state.
 * For the FACEBOOK target it first tries the app link, and opens the web address if the game was
 * not sent to the background within about 1.5 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CanvasControllerExitApplication : CanvasController
{
    private ExitTargets exitTarget;
    /// <summary>
    /// Set by OnApplicationPause when the game goes to the background after the app link is opened.
    /// </summary>
    private bool launchedSocialMediaApp;
    private WaitForSeconds waitForHalfSecond;
    /// <summary>
    /// Recorded only when the prompt opens through SimpleEnableDisableCanvas; until then it holds
    /// the enum's default value.
    /// </summary>
    private GameStates previousGameState;

    protected override void Start()
    {
        base.Start();
        exitTarget = ExitTargets.EXIT_APPLICATION;
        waitForHalfSecond = new WaitForSeconds(.5f);
    }

    public override void SimpleEnableDisableCanvas(bool enabledOrFalse)
    {
        if (enabledOrFalse)
        {
            previousGameState = GameManager.GameState;
            // A time scale of 0 halts scaled game time while the prompt is up; closing sets it
            // back to 1.
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
        base.SimpleEnableDisableCanvas(enabledOrFalse);
    }

    public void SetExitTarget(ExitTargets theTarget)
    {
        exitTarget = theTarget;
    }

    public void ButtonYes()
    {
        uIManager.SetCanvasActive(CanvasTypes.EXIT_APPLICATION_PROMPT, false);
        // The target is copied and reset before acting, so the next prompt defaults to quitting
        // unless a caller sets a new target.
        ExitTargets tempTarget = exitTarget;
        exitTarget = ExitTargets.EXIT_APPLICATION;

        switch (tempTarget)
        {
            case ExitTargets.EXIT_APPLICATION:
                uIManager.SetCanvasActive(CanvasTypes.EXIT_APPLICATION_PROMPT, false);
                Time.timeScale = 1f;
                Application.Quit();
                break;
            case ExitTargets.FACEBOOK:
                GotoFacebook();
                break;
            case ExitTargets.TERMS:
                GotoTerms();
                break;
            case ExitTargets.PRIVACY:
                GotoPrivacy();
                break;
            default:
                uIManager.SetCanvasActive(CanvasTypes.EXIT_APPLICATION_PROMPT, false);
                Application.Quit();        //Failed Safe
                break;
        }
    }

    public void ButtonNo()
    {
        CloseAndReturnToPreviousGameState();
    }

    public void CloseAndReturnToPreviousGameState()
    {
        uIManager.SetCanvasActive(CanvasTypes.EXIT_APPLICATION_PROMPT, false);
        // A run in progress goes through ResumeGame instead of a plain state change.
        if (previousGameState == GameStates.RUNNING)
        {
            gameManager.ResumeGame();
        }
        else
        {
            gameManager.SetGameState(previousGameState);
        }
    }

    void GotoFacebook()
    {
        CloseAndReturnToPreviousGameState();
        Application.OpenURL("fb://page/123456789012345");
        StartCoroutine(CheckSocialMediaApp());
        // This clear happens right after the coroutine starts, and the coroutine's first statement
        // is a wait, so the clear always comes before its check.
        launchedSocialMediaApp = false;
    }

    void GotoPrivacy()
    {
        CloseAndReturnToPreviousGameState();
        Application.OpenURL("http://www.gamestudio.example/privacy");
    }

    void GotoTerms()
    {
        CloseAndReturnToPreviousGameState();
        Application.OpenURL("http://www.gamestudio.example/terms/TreasureParkway");
    }

    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            launchedSocialMediaApp = true;
        }
    }

    /// <summary>
    /// Three half-second waits give the app link about 1.5 seconds; WaitForSeconds counts scaled
    /// time, so the wait only advances while Time.timeScale is above 0. If the game was not paused
    /// in that time, the web page is opened instead.
    /// </summary>
    IEnumerator CheckSocialMediaApp()
    {
        yield return waitForHalfSecond;
        yield return waitForHalfSecond;
        yield return waitForHalfSecond;
        if (!launchedSocialMediaApp)
        {
            Application.OpenURL("https://www.facebook.com/123456789012345");
        }
    }
}
