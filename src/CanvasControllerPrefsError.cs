/*
 * Error canvas that freezes game time when shown or hidden, and offers a button that deletes saved
 * prefs and quits.
 */
using UnityEngine;

public class CanvasControllerPrefsError : CanvasController
{
    public override void SimpleEnableDisableCanvas(bool enabledOrFalse)
    {
        // Runs for both enabling and disabling, so game time stays stopped either way.
        Time.timeScale = 0f;
        base.SimpleEnableDisableCanvas(enabledOrFalse);
    }

    public void ButtonResetAndExit()
    {
        PersistenceManager.Instance.CorruptDeletePrefs();
        Application.Quit();
    }
}
