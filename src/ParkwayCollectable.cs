/*
 * A pooled pickup that acts on its first trigger entry: it plays a sound, adds either one token or
 * its score value, hides its visuals and spawns an effect at the player. OnDisable undoes the
 * hiding so the object can be reused from the pool.
 */
using UnityEngine;

public class ParkwayCollectable : ParkwayItem
{
    [SerializeField] private int scoreValue = 10;
    [SerializeField] private string onTriggerSoundText;
    [SerializeField] private bool isSpecialToken;

    [SerializeField] private SpawnableEffectsAndExtras effectAndExtraPrefabOnCollect = SpawnableEffectsAndExtras.GOT_SOMETHING_EFFECT;
    [SerializeField] private GameObject extraGoToDisableOnCollect;

    private SpawnManager spawnManager;
    public bool isCollected { get; private set; }
    public bool HasBeenMovedByMagnet { get; set; }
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
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        spawnManager = SpawnManager.Instance;
        renderers = GetComponentsInChildren<MeshRenderer>();

        HasBeenMovedByMagnet = false;
        isCollected = false;
    }

    void OnTriggerEnter(Collider other)
    {
        // Blocks repeat collection while the object stays enabled; OnDisable clears the flag once
        // Start has run.
        if (isCollected)
        {
            return;
        }

        isCollected = true;

        if (onTriggerSoundText != "")
        {
            AudioManager.Instance.PlaySound(onTriggerSoundText);
        }

        // A special token pays one token and no score; any other collectable pays scoreValue,
        // which is 10 unless changed in the inspector.
        if (isSpecialToken)
        {
            gameManager.AddTokens(1, false);
        }
        else
        {
            gameManager.AddToScore(scoreValue);
        }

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
        HasBeenMovedByMagnet = false;

        // renderers is null until Start runs, so a disable before then skips restoring visuals and
        // leaves isCollected untouched.
        if (renderers != null)
        {
            ReEnableRenderer();
            isCollected = false;
        }
    }
    #endregion
}
