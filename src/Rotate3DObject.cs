/*
 * Spins the object at a fixed rate in degrees per second on chosen axes, only while the game state
 * is RUNNING.
 */
using UnityEngine;

public class Rotate3DObject : MonoBehaviour
{
    [SerializeField]
    private bool rotateX;
    [SerializeField]
    private bool rotateY;
    [SerializeField]
    private bool rotateZ;
    [SerializeField]
    private float speedX;
    [SerializeField]
    private float speedY;
    [SerializeField]
    private float speedZ;

    private Transform t;

    private void Start()
    {
        t = transform;
        // A cleared axis flag zeroes that axis speed, whatever the inspector holds.
        if (!rotateX) { speedX = 0f; }
        if (!rotateY) { speedY = 0f; }
        if (!rotateZ) { speedZ = 0f; }
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.GameState != GameStates.RUNNING)
        {
            return;
        }
        // At speedY 90 the object makes a quarter turn per second around its own axes.
        t.Rotate(new Vector3(Time.deltaTime * speedX, Time.deltaTime * speedY, Time.deltaTime * speedZ));
    }
}
