/*
 * Pauses this object's ParticleSystem while the game is paused, plays it on resume, and also
 * starts it whenever the object is enabled.
 */
using UnityEngine;

public class PauseResumeParticleSystem : PauseRemoveListener
{
    private ParticleSystem ps;
    #region private methods

    #endregion

    #region monobehave methods
    protected override void OnEnable()
    {
        base.OnEnable();

        if (ps == null)
        {
            ps = GetComponent<ParticleSystem>();
        }

        if (ps != null)
        {
            ps.Play();
        }
    }
    #endregion

    #region public methods
    protected override void PauseMethod()
    {
        base.PauseMethod();

        if (ps != null)
        {
            // Pause keeps the current particles in place, so Play on resume continues from the
            // same state.
            ps.Pause();
        }
    }

    protected override void ResumeMethod()
    {
        base.ResumeMethod();

        if (ps != null)
        {
            ps.Play();
        }
    }
    #endregion
}
