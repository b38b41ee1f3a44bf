using UnityEngine;

public class ParkwayPowerupPickup : ParkwayItem
{
    private PowerupManager powerupManager;
    private SpawnManager spawnManager;

    [SerializeField] private SpawnableEffectsAndExtras effectAndExtraPrefabOnCollect = SpawnableEffectsAndExtras.GOT_SOMETHING_EFFECT;
    [SerializeField] private PowerupTypes powerupType;
    [SerializeField] private string onTriggerSoundText;
    [SerializeField] private GameObject extraGoToDisableOnCollect;

    private MeshRenderer[] renderers;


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
        renderers = GetComponentsInChildren<MeshRenderer>();
    }

    /// <summary>
    /// There is no collected flag, so every entry into the trigger picks up the powerup again.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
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

    /// <summary>
    /// Renderers are restored on disable so a pooled pickup reappears visible.
    /// </summary>
    private void OnDisable()
    {
        if (renderers != null)
        {
            ReEnableRenderer();
        }
    }
    #endregion
}
