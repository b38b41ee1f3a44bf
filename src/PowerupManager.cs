/*
 * Drives powerups for the run: a pickup is routed by type to the matching asset handler, which is
 * started with a duration taken from the persisted upgrade level and added to an ordered list that
 * sets each icon's slot on the canvas. When a handler ends it calls PowerupDisabled, which clears
 * the flag here, drops it from the list and reslots the rest. Awake must run first to register
 * Instance and map each type to its array index and visual, and UpdateTick and FixedUpdateTick
 * relay frames to whichever handlers are subscribed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupManager : MonoBehaviour
{
    public Transform magnetPullToTransform;

    public static PowerupManager Instance;

    public delegate void FrameUpdateDelegate();
    /// <summary>
    /// Each event starts with an empty delegate, so invoking it with no subscribers does nothing
    /// instead of throwing.
    /// </summary>
    public event FrameUpdateDelegate FrameUpdateListeners = delegate { };

    public delegate void FixedFrameUpdateDelegate();
    public event FixedFrameUpdateDelegate FixedFrameUpdateListeners = delegate { };

    public delegate void ResetForNewGameDelegate();
    public event ResetForNewGameDelegate ResetForNewGameListeners = delegate { };

    public bool IsActiveShield { get; private set; }
    public int MultiplierValue { get; private set; }

    private GameManager gameManager;

    [SerializeField] private int speedUpAmount = 10;
    [SerializeField] private int slowDownAmount = 10;

    [SerializeField] private CanvasControllerPowerups powerupsCanvas = default;
    private PersistenceManager persistenceManager;

    /// <summary>
    /// Assigned in the inspector; handlers are reached by the indices SetArrayIndexVariables
    /// records, not by a fixed position.
    /// </summary>
    [SerializeField] private PowerupHandlerSo[] allPowerupHandlers = default;

    private bool isActiveMagnet;
    private bool isActiveMultiplier;

    private int shieldIndex;
    private int magnetIndex;
    private int multiplierIndex;

    [SerializeField] private GameObject shieldVisualGo = default;
    [SerializeField] private GameObject magnetVisualGo = default;
    [SerializeField] private GameObject multiplierVisualGo = default;

    private float maxShieldDuration;
    private float maxMagnetDuration;
    private float maxMultiplierDuration;

    private int magnetLevel;
    private int shieldLevel;
    private int multiplierLevel;

    private int magnetUpgradeAmount;
    private int shieldUpgradeAmount;
    private int multiplerUpgradeAmount;

    /// <summary>
    /// Running timed powerups in the order they started; a powerup's position here is its icon
    /// slot.
    /// </summary>
    private readonly List<PowerupHandlerSo> activePowerupHandlerSOs = new List<PowerupHandlerSo>();

    private void Awake()
    {
        Instance = this;
        gameManager = GameManager.Instance;
        persistenceManager = PersistenceManager.Instance;
        SetArrayIndexVariables();
    }

    private void Start()
    {
        LoadPersistedPowerupTimes();

        // Handlers never activated are not on the reset event, so after the manager's own reset
        // each handler is also reset directly, which hides its visual and reports it disabled.
        ResetForNewGame();

        for (int i = 0; i < allPowerupHandlers.Length; i++)
        {
            allPowerupHandlers[i].ResetForNewGame();
        }
    }

    public void SetMultiplierValue(int inValue)
    {
        // Zero or negative values are ignored, leaving the current multiplier.
        if (inValue > 0)
        {
            MultiplierValue = inValue;
        }
    }

    public void SetMaxMultiplierDuration(float inValue)
    {
        // Non-positive durations are ignored; a later upgrade recomputes all three maximums and
        // overwrites this value.
        if (inValue > 0)
        {
            maxMultiplierDuration = inValue;
        }
    }

    public void SetMaxMagnetDuration(float inValue)
    {
        if (inValue > 0)
        {
            maxMagnetDuration = inValue;
        }
    }

    public void SetMaxShieldDuration(float inValue)
    {
        if (inValue > 0)
        {
            maxShieldDuration = inValue;
        }
    }

    public int GetShieldLevel()
    {
        return shieldLevel;
    }

    public int GetMagnetLevel()
    {
        return magnetLevel;
    }

    public int GetMultiplierLevel()
    {
        return multiplierLevel;
    }

    public int GetShieldUpgradeAmount()
    {
        return shieldUpgradeAmount;
    }

    public int GetMagnetUpgradeAmount()
    {
        return magnetUpgradeAmount;
    }

    public int GetMultiplierUpgradeAmount()
    {
        return multiplerUpgradeAmount;
    }

    public void UpgradeMagnet()
    {
        // The level is saved before clamping: raising 5 stores 6, which LoadPersistedPowerupTimes
        // reads back as 5.
        magnetLevel++;
        persistenceManager.SavePowerupMagnetLevel(magnetLevel);
        persistenceManager.CommitPrefs();
        // Reloading recomputes the durations and the next upgrade cost from the new level.
        LoadPersistedPowerupTimes();
    }

    public void UpgradeShield()
    {
        shieldLevel++;
        persistenceManager.SavePowerupShieldLevel(shieldLevel);
        persistenceManager.CommitPrefs();
        LoadPersistedPowerupTimes();
    }

    public void UpgradeMultiplier()
    {
        multiplierLevel++;
        persistenceManager.SavePowerupMultiplierLevel(multiplierLevel);
        persistenceManager.CommitPrefs();
        LoadPersistedPowerupTimes();
    }

    private void LoadPersistedPowerupTimes()
    {
        // Levels are clamped to 1–5, so out-of-range saved values still give a level in that
        // range.
        shieldLevel = Mathf.Clamp(persistenceManager.LoadPowerupShieldLevel(), 1, 5);
        magnetLevel = Mathf.Clamp(persistenceManager.LoadPowerupMagnetLevel(), 1, 5);
        multiplierLevel = Mathf.Clamp(persistenceManager.LoadPowerupMultiplierLevel(), 1, 5);

        // Duration grows by 5 seconds per level: level 1 runs 15 seconds, level 5 runs 35.
        maxShieldDuration = (shieldLevel * 5f) + 10f;
        maxMagnetDuration = (magnetLevel * 5f) + 10f;
        maxMultiplierDuration = (multiplierLevel * 5f) + 10f;

        // Cost of the next upgrade is 2^(level+1): level 1 costs 4, level 4 costs 32, and level 5
        // reports 0 because there is no further level.
        shieldUpgradeAmount = shieldLevel == 5 ? 0 : (int)Mathf.Pow(2, shieldLevel + 1);
        magnetUpgradeAmount = magnetLevel == 5 ? 0 : (int)Mathf.Pow(2, magnetLevel + 1);
        multiplerUpgradeAmount = multiplierLevel == 5 ? 0 : (int)Mathf.Pow(2, multiplierLevel + 1);
    }

    public void UpdateTick()
    {
        FrameUpdateListeners.Invoke();
    }

    public void FixedUpdateTick()
    {
        FixedFrameUpdateListeners.Invoke();
    }

    private void SetPowerupPositions()
    {
        for (int i = 0; i < activePowerupHandlerSOs.Count; i++)
        {
            // Slots follow list order: with magnet then shield active they take slots 0 and 1, and
            // when the magnet ends the shield moves to slot 0.
            powerupsCanvas.SetPowerupPosition(activePowerupHandlerSOs[i].PowerupType, i);
        }
    }

    //Power Up Enable and Deactive
    public void ShieldEnable()
    {
        // A second pickup while active only refills the timer to the current maximum; the handler
        // is not activated again, so its events are not hooked twice.
        if (IsActiveShield)
        {
            allPowerupHandlers[shieldIndex].TimeRemaining = maxShieldDuration;
        }
        else
        {
            powerupsCanvas.ShieldPowerupGoActive(true);
            powerupsCanvas.SetShieldPowerupProgressValue(1);
            IsActiveShield = true;
            allPowerupHandlers[shieldIndex].Activate(maxShieldDuration);
            activePowerupHandlerSOs.Add(allPowerupHandlers[shieldIndex]);
            SetPowerupPositions();
        }
    }

    public void RemoveShieldFromHit()
    {
        IsActiveShield = false;
        powerupsCanvas.ShieldPowerupGoActive(false);
        // Passing false lets the ending sound play; Deactivate also reports back through
        // PowerupDisabled.
        allPowerupHandlers[shieldIndex].Deactivate(false);
        activePowerupHandlerSOs.Remove(allPowerupHandlers[shieldIndex]);
        SetPowerupPositions();
    }

    private void MagnetEnable()
    {
        if (isActiveMagnet)
        {
            allPowerupHandlers[magnetIndex].TimeRemaining = maxMagnetDuration;
        }
        else
        {
            powerupsCanvas.MagnetPowerupGoActive(true);
            powerupsCanvas.SetMagnetPowerupProgressValue(1);
            isActiveMagnet = true;
            allPowerupHandlers[magnetIndex].Activate(maxMagnetDuration);
            activePowerupHandlerSOs.Add(allPowerupHandlers[magnetIndex]);
            SetPowerupPositions();
        }
    }

    private void SpeedUpEnable()
    {
        // Speed pickups have no handler or timer; each passes its own configured amount to the
        // game manager once.
        gameManager.SpeedChangeFromPowerup(speedUpAmount);
    }

    private void SlowDownEnable()
    {
        gameManager.SpeedChangeFromPowerup(slowDownAmount);
    }

    private void MultiplierEnable()
    {
        if (isActiveMultiplier)
        {
            allPowerupHandlers[multiplierIndex].TimeRemaining = maxMultiplierDuration;
        }
        else
        {
            // Set only on the first pickup; PowerupDisabled returns it to 1 when the timer ends.
            MultiplierValue = 2;
            powerupsCanvas.MultiplierPowerupGoActive(true);
            powerupsCanvas.SetMultiplierPowerupProgressValue(1);
            isActiveMultiplier = true;
            allPowerupHandlers[multiplierIndex].Activate(maxMultiplierDuration);
            activePowerupHandlerSOs.Add(allPowerupHandlers[multiplierIndex]);
            SetPowerupPositions();
        }
    }

    public void PowerupPickedUp(PowerupTypes powerupType)
    {
        // Types without a case here are ignored.
        switch (powerupType)
        {
            case PowerupTypes.MAGNET:
                MagnetEnable();
                break;
            case PowerupTypes.MULTIPLIER:
                MultiplierEnable();
                break;
            case PowerupTypes.SHIELD:
                ShieldEnable();
                break;
            case PowerupTypes.SPEEDUP:
                SpeedUpEnable();
                break;
            case PowerupTypes.SLOWDOWN:
                SlowDownEnable();
                break;
        }
    }

    public void PowerupDisabled(PowerupTypes powerupType)
    {
        // Types with no timed handler fall through without changes, but slots are still
        // recomputed.
        switch (powerupType)
        {
            case PowerupTypes.MAGNET:
                isActiveMagnet = false;
                powerupsCanvas.MagnetPowerupGoActive(false);
                activePowerupHandlerSOs.Remove(allPowerupHandlers[magnetIndex]);
                break;
            case PowerupTypes.MULTIPLIER:
                isActiveMultiplier = false;
                MultiplierValue = 1;
                powerupsCanvas.MultiplierPowerupGoActive(false);
                activePowerupHandlerSOs.Remove(allPowerupHandlers[multiplierIndex]);
                break;
            case PowerupTypes.SHIELD:
                IsActiveShield = false;
                powerupsCanvas.ShieldPowerupGoActive(false);
                activePowerupHandlerSOs.Remove(allPowerupHandlers[shieldIndex]);
                break;
        }
        SetPowerupPositions();
    }

    private void SetArrayIndexVariables()
    {
        // A type that appears more than once keeps the last index, and a type that is absent
        // leaves its index at 0. Each mapped handler also receives its visual here, before Start
        // resets the handlers.
        for (int i = 0; i < allPowerupHandlers.Length; i++)
        {
            switch (allPowerupHandlers[i].PowerupType)
            {
                case PowerupTypes.SHIELD:
                    shieldIndex = i;
                    allPowerupHandlers[shieldIndex].particleSystemGOSetByManager = shieldVisualGo;
                    break;
                case PowerupTypes.MAGNET:
                    magnetIndex = i;
                    allPowerupHandlers[magnetIndex].particleSystemGOSetByManager = magnetVisualGo;
                    break;
                case PowerupTypes.MULTIPLIER:
                    multiplierIndex = i;
                    allPowerupHandlers[multiplierIndex].particleSystemGOSetByManager = multiplierVisualGo;
                    break;
            }
        }
    }

    public void ResetForNewGame()
    {
        // Flags are cleared before the event runs; each subscribed handler then deactivates and
        // reports through PowerupDisabled, and the list is emptied last, whatever those callbacks
        // left in it.
        MultiplierValue = 1;
        isActiveMagnet = false;
        IsActiveShield = false;
        isActiveMultiplier = false;
        ResetForNewGameListeners();
        activePowerupHandlerSOs.Clear();
    }
}
