/*
 * A pooled powerup that acts on its first trigger entry: it plays a sound, passes its powerup type
 * to PowerupManager, hides its visuals and spawns an effect at the player. OnDisable undoes the
 * hiding so the object can be reused.
 */
using UnityEngine;

public class ParkwayPowerupPickup : ParkwayItem
{
    private PowerupManager powerupManager;
    private SpawnManager spawnManager;

    /// <summary>
    /// NONE skips spawning an effect on pickup.
    /// </summary>
    [SerializeField] private SpawnableEffectsAndExtras effectAndExtraPrefabOnCollect = SpawnableEffectsAndExtras.GOT_SOMETHING_EFFECT;
    [SerializeField] private PowerupTypes powerupType;
    [SerializeField] private string onTriggerSoundText;
    [SerializeField] private GameObject extraGoToDisableOnCollect;

    private MeshRenderer[] renderers;
    private bool isCollected;


    #region private methods
    private void ReEnableRenderer()
    {
        foreach (MeshRenderer r in renderers)
        {
            r.enabled = true;
        }

        if (extraGoToDisableOnCollect != null)
        {
            extraGoToDisableOnCollect.SetActive(true);
        }
    }
    #endregion

    #region monobehave methods
    protected override void Start()
    {
        base.Start();

        powerupManager = PowerupManager.Instance;
        spawnManager = SpawnManager.Instance;
        // Gathers every MeshRenderer on this object and its children, so a pickup can hide all of
        // them.
        renderers = GetComponentsInChildren<MeshRenderer>();
    }

    /// <summary>
    /// Only the first entry into the trigger picks up the powerup; the flag is cleared on disable.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (isCollected)
        {
            return;
        }

        isCollected = true;

        if (onTriggerSoundText != "")
        {
            AudioManager.Instance.PlaySound(onTriggerSoundText);
        }

        powerupManager.PowerupPickedUp(powerupType);

        if (renderers != null)
        {
            foreach (MeshRenderer r in renderers)
            {
                r.enabled = false;
            }
        }

        if (extraGoToDisableOnCollect != null)
        {
            extraGoToDisableOnCollect.SetActive(false);
        }

        if (effectAndExtraPrefabOnCollect != SpawnableEffectsAndExtras.NONE)
        {
            spawnManager.PutSpawnableEffectOrExtraAtPlayer(effectAndExtraPrefabOnCollect);
        }
    }

    private void OnDisable()
    {
        // The collected flag is cleared even if Start has not run, but visuals are restored only
        // once renderers have been gathered.
        isCollected = false;

        if (renderers != null)
        {
            ReEnableRenderer();
        }
    }
    #endregion
}
