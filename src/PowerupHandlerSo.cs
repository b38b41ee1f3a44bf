/*
 * Base for timed powerups stored as assets. Activate records the duration, subscribes the chosen
 * handlers to PowerupManager's update, fixed-update and reset events, plays the start sound and
 * shows the visual the manager assigned. FrameUpdate then counts TimeRemaining down and feeds the
 * progress bar until it reaches zero and calls Deactivate. Deactivate unhooks the events, tells
 * PowerupManager the type has ended so it can clear its own flags, and hides the visual.
 */
using UnityEngine;

public abstract class PowerupHandlerSo : ScriptableObject
{
    public PowerupTypes PowerupType;

    [SerializeField] protected string powerupName = default;
    [SerializeField] public GameObject particleSystemGOSetByManager = default;
    [SerializeField] protected bool usesFrameUpdate = true;
    [SerializeField] protected bool usesResetForNewGame = true;
    [SerializeField] protected string enabledSoundFX = default;
    [SerializeField] protected string endingSoundFX = default;

    public bool IsActive;

    protected PowerupManager powerupManager;
    protected UIManager uIManager;
    protected bool hasEventHooks;

    [SerializeField] protected bool usesFrameFixedUpdate = false;
    /// <summary>
    /// Public so PowerupManager can refill a running powerup by writing it; the bar fraction is
    /// still measured against enabledTime, which that refill leaves as it was.
    /// </summary>
    public float TimeRemaining;
    protected float enabledTime;
    protected CanvasControllerPowerups powerupCanvas;

    protected virtual void Start()
    {
        powerupCanvas = CanvasControllerPowerups.Instance;
    }

    protected virtual void OnEnable()
    {
        IsActive = false;
        hasEventHooks = false;
    }

    protected virtual void FrameUpdate()
    {
        TimeRemaining -= Time.deltaTime;
        CalculateAndUpdateUiProgressValue();
        if (TimeRemaining <= 0f)
        {
            Deactivate();
        }
    }
    protected virtual void FrameFixedUpdate() { }

    protected virtual void CalculateAndUpdateUiProgressValue()
    {
        // Fraction left for the bar: 7.5 seconds remaining of 15 gives 0.5.
        powerupCanvas.SetPowerupValueProgressValue(PowerupType, TimeRemaining / enabledTime);
    }

    public virtual void ResetForNewGame()
    {
        Deactivate(true);
    }

    /// <summary>
    /// Each call adds the handlers to the events again, so PowerupManager re-arms a running powerup
    /// through TimeRemaining rather than calling this twice.
    /// </summary>
    public virtual void Activate(float timeToRun)
    {
        IsActive = true;
        TimeRemaining = timeToRun;
        enabledTime = timeToRun;

        if (powerupManager == null) { powerupManager = PowerupManager.Instance; }
        if (uIManager == null) { uIManager = UIManager.Instance; }
        if (powerupCanvas == null) { powerupCanvas = CanvasControllerPowerups.Instance; }

        if (usesFrameUpdate) { powerupManager.FrameUpdateListeners += FrameUpdate; }
        if (usesFrameFixedUpdate) { powerupManager.FixedFrameUpdateListeners += FrameFixedUpdate; }
        if (usesResetForNewGame) { powerupManager.ResetForNewGameListeners += ResetForNewGame; }

        hasEventHooks = true;

        if (enabledSoundFX != "")
        {
            AudioManager.Instance.PlaySound(enabledSoundFX);
        }

        if (particleSystemGOSetByManager != null)
        {
            particleSystemGOSetByManager.SetActive(true);
        }
    }

    public virtual void Deactivate(bool isReset = false)
    {
        if (powerupManager == null) { powerupManager = PowerupManager.Instance; }
        if (uIManager == null) { uIManager = UIManager.Instance; }
        if (powerupCanvas == null) { powerupCanvas = CanvasControllerPowerups.Instance; }

        IsActive = false;
        TimeRemaining = 0f;

        // hasEventHooks keeps a Deactivate on a never-activated or already-ended handler from
        // unhooking anything, as happens when Start resets every handler.
        if (hasEventHooks)
        {
            if (usesFrameUpdate) { powerupManager.FrameUpdateListeners -= FrameUpdate; }
            if (usesFrameFixedUpdate) { powerupManager.FixedFrameUpdateListeners -= FrameFixedUpdate; }
            if (usesResetForNewGame) { powerupManager.ResetForNewGameListeners -= ResetForNewGame; }
            hasEventHooks = false;
        }
        // Called even when the powerup was not running, so the manager's flags and slot list are
        // updated on every reset.
        powerupManager.PowerupDisabled(PowerupType);
        // isReset is true on new-game resets, which end the powerup without the ending sound.
        if (!isReset && endingSoundFX != "")
        {
            AudioManager.Instance.PlaySound(endingSoundFX);
        }

        if (particleSystemGOSetByManager != null)
        {
            particleSystemGOSetByManager.SetActive(false);
        }
    }
}
