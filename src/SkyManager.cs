/*
 * Moves every cloud each tick by a distance scaled from the parkway speed.
 */
using UnityEngine;

public class SkyManager : MonoBehaviour
{
    [SerializeField] private CloudController[] clouds = default;
    [SerializeField] private float cloudSpeedDivider = 5f;

    private float moveSpeed = 1f;

    public void UpdateTick(float deltaTime)
    {
        var tempMoveSpeed = moveSpeed * deltaTime;
        for (int i = 0; i < clouds.Length; i++)
        {
            clouds[i].DoMove(tempMoveSpeed);
        }
    }

    public void SetCloudMoveSpeed(float inParkwaySpeed)
    {
        // A parkway speed of 20 with the divider at 5 gives 4, so a 0.02 deltaTime passes 0.08 to
        // each cloud.
        moveSpeed = inParkwaySpeed / cloudSpeedDivider;
    }
}
