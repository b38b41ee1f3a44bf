/*
 * Stops an Animator while the game is paused by disabling it, and turns it back on at resume and
 * whenever the object is enabled.
 */
using UnityEngine;

public class PauseResumeAnimator : PauseRemoveListener
{
    private Animator animator;
    #region private methods

    #endregion

    #region monobehave methods
    protected override void OnEnable()
    {
        // The base call subscribes first. The Animator is looked up once and cached, and if none
        // exists all three hooks do nothing.
        base.OnEnable();

        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        if (animator != null)
        {
            animator.enabled = true;
        }
    }
    #endregion

    #region public methods
    protected override void PauseMethod()
    {
        base.PauseMethod();

        if (animator != null)
        {
            animator.enabled = false;
        }
    }

    protected override void ResumeMethod()
    {
        base.ResumeMethod();

        if (animator != null)
        {
            animator.enabled = true;
        }
    }
    #endregion
}
