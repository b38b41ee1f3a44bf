/*
 * Pulls collectables toward the player while the magnet powerup runs. Activate, reached through
 * PowerupManager, sets the pull speed and clears the deactivated flag. Each fixed step then finds
 * collectable colliders in a box around the magnet visual and moves every uncollected one toward
 * the manager's pull point. Deactivate sets the flag back, which stops the pull.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "New PowerupHandlerMagnet", menuName = "PowerupHandlerMagnet")]
public class PowerupHandlerMagnet : PowerupHandlerSo
{
    [SerializeField] private LayerMask collectableLayer = default;
    [SerializeField] private Vector3 halfBoxSize = default;
    [SerializeField] private float halfBoxAdditionZToPlayer = default;

    /// <summary>
    /// Reused overlap buffer: at most 20 colliders are handled per step, and any others in the box
    /// that step are left where they are.
    /// </summary>
    private readonly Collider[] returnColls = new Collider[20];
    private Transform magnetPullToTransform;
    private float magnetSpeed;
    private GameManager gameManager;
    private bool isDeactivated;

    protected override void Start()
    {
        base.Start();
        isDeactivated = true;
    }

    public override void Activate(float timeToRun)
    {
        if (gameManager == null) { gameManager = GameManager.Instance; }

        magnetPullToTransform = powerupManager.magnetPullToTransform;

        base.Activate(timeToRun);

        // Speed scales with game speed: a SpeedRatio of 0.5 gives 40 × 1.5 = 60 units per second,
        // or 1.2 units per 0.02-second step.
        magnetSpeed = 40f * (1 + gameManager.SpeedRatio);

        isDeactivated = false;
    }

    /// <summary>
    /// Runs from the fixed-update event because usesFrameFixedUpdate subscribes it there, so
    /// Time.deltaTime is the fixed step.
    /// </summary>
    protected override void FrameFixedUpdate()
    {
        if (isDeactivated) { return; }

        base.FrameFixedUpdate();

        // The box is centred on the visual with its z shifted by halfBoxAdditionZToPlayer along
        // world z, while the box itself takes the visual's rotation.
        int size = Physics.OverlapBoxNonAlloc(
            new Vector3(
                particleSystemGOSetByManager.transform.position.x,
                particleSystemGOSetByManager.transform.position.y,
                particleSystemGOSetByManager.transform.position.z + halfBoxAdditionZToPlayer
            ), halfBoxSize, returnColls, particleSystemGOSetByManager.transform.rotation, collectableLayer);

        for (int i = 0; i < size; i++)
        {
            var tempCoin = returnColls[i].GetComponent<ParkwayCollectable>();
            if (tempCoin != null)
            {
                // In the last 0.28 seconds no new coins start moving; coins already moving go on.
                if (TimeRemaining < 0.28f && !tempCoin.HasBeenMovedByMagnet) { continue; }

                if (tempCoin.isCollected) { continue; }

                // Marked before moving, so the 0.28-second cutoff above no longer stops this coin
                // on later steps.
                tempCoin.HasBeenMovedByMagnet = true;
                tempCoin.transform.position = Vector3.MoveTowards(tempCoin.transform.position, magnetPullToTransform.transform.position, magnetSpeed * Time.deltaTime);
            }
        }
    }

    public override void Deactivate(bool isReset = false)
    {
        isDeactivated = true;
        if (gameManager == null) { gameManager = GameManager.Instance; }
        base.Deactivate(isReset);
    }
}
