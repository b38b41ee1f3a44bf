/*
 * Moves one car forward along world z at a speed set from outside, only while the game is running,
 * and stops moving it once it passes z 140.
 */
using UnityEngine;

public class VehicleController : MonoBehaviour
{
    private float carSpeed;
    private Transform t;
    private const float OkayToMoveZ = 140f;

    private void Awake()
    {
        t = this.transform;
    }

    private void OnEnable()
    {
        carSpeed = 0f;
    }

    public void SetCarSpeed(float inSpeed)
    {
        carSpeed = inSpeed;
    }

    private void FixedUpdate()
    {
        if (GameManager.GameState != GameStates.RUNNING)
            return;

        if (t.position.z > OkayToMoveZ)
            return;

        t.position += Vector3.forward * (Time.deltaTime * carSpeed);
    }
}
