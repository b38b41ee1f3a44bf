using UnityEngine;

public class ObjectMover : MonoBehaviour {
    private Transform t;
    public float Speed;
    private float initialZ;

    #region monobehave methods
    // Start is called before the first frame update
    void Start () {
        t = transform;

        initialZ = t.position.z;
    }

    // FixedUpdate is called once per physics frame
    void FixedUpdate () {
        // Movement stops entirely unless the game is running.
        if (GameManager.GameState != GameStates.RUNNING) {
            return;
        }

        // Uses Time.deltaTime inside FixedUpdate, where Unity returns the fixed step.
        t.position += Vector3.forward * -1f * Time.deltaTime * Speed;

        // Past z = -20 the object jumps back to its starting z, so it loops for as long as the
        // game runs.
        if (t.position.z < -20f) {
            t.position = new Vector3 (t.position.x, t.position.y, initialZ);
        }
    }
    #endregion
}
