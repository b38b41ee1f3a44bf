/*
 * Base component that subscribes to GameManager's pause and resume events while enabled and
 * unsubscribes when disabled. Subclasses override PauseMethod and ResumeMethod to act on their own
 * component.
 */
using UnityEngine;

public class PauseRemoveListener : MonoBehaviour
{
    private bool isRegisterd;
    private GameManager gameManager;

    #region private methods        
    #endregion

    #region monobehave methods
    protected virtual void OnEnable()
    {
        if (gameManager == null)
        {
            gameManager = GameManager.Instance;
        }

        gameManager.PauserListeners += PauseMethod;
        gameManager.ResumeListeners += ResumeMethod;
        isRegisterd = true;
    }
    #endregion

    #region public methods
    protected virtual void PauseMethod()
    {

    }

    protected virtual void ResumeMethod()
    {

    }

    protected virtual void OnDisable()
    {
        if (gameManager == null)
        {
            gameManager = GameManager.Instance;
        }

        // isRegisterd stops a disable from removing handlers that were never added, such as a
        // second disable without an enable in between.
        if (isRegisterd && gameManager != null)
        {
            gameManager.PauserListeners -= PauseMethod;
            gameManager.ResumeListeners -= ResumeMethod;
        }

        isRegisterd = false;
    }

    #endregion
}
