using UnityEngine;

/// <summary>
/// Spins around X while running and restores its starting rotation when re-enabled.
/// </summary>
public class Rotate3DX : MonoBehaviour
{
    [SerializeField]
    private float speedX = 100f;

    private Transform t;

    private Quaternion startingRotation;

    // Start is called before the first frame update
    void Start()
    {
        t = transform;
        startingRotation = t.rotation;
    }

    /// <summary>
    /// t is null before the first Start, so the first enable keeps the scene rotation.
    /// </summary>
    private void OnEnable()
    {
        if (t != null)
        {
            t.rotation = startingRotation;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.GameState != GameStates.RUNNING)
        {
            return;
        }
        t.Rotate(new Vector3(Time.deltaTime * speedX, 0f, 0f));
    }
}
