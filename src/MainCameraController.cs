using UnityEngine;

/// <summary>
/// Moves the main camera from its title view (its pose when the level loads) to the run view
/// behind the runner, then follows the runner's lane. UpdateManager calls the ticks in LateUpdate.
/// </summary>
public class MainCameraController : MonoBehaviour
{
    [SerializeField] private Vector3 runViewPosition = new Vector3(0f, 4f, -7f);
    [SerializeField] private Vector3 runViewEulerAngles = new Vector3(15f, 0f, 0f);
    [SerializeField] private float startingRunTime = 1.5f;
    /// <summary>
    /// Should match Player's laneWidth, so the camera centres on the runner's lane.
    /// </summary>
    [SerializeField] private float laneWidth = 3.5f;
    [SerializeField] private float laneFollowSpeed = 10f;

    private Transform t;
    private Vector3 titleViewPosition;
    private Quaternion titleViewRotation;
    private Quaternion runViewRotation;
    private float startingRunTimeElapsed;
    private int targetLane;

    /// <summary>
    /// True once StartingRunTick has brought the camera all the way to the run view.
    /// </summary>
    public bool IsInRunView => startingRunTimeElapsed >= startingRunTime;

    private void Awake()
    {
        t = transform;
        titleViewPosition = t.position;
        titleViewRotation = t.rotation;
        runViewRotation = Quaternion.Euler(runViewEulerAngles);
    }

    public void ResetToTitleView()
    {
        startingRunTimeElapsed = 0f;
        targetLane = 0;
        t.position = titleViewPosition;
        t.rotation = titleViewRotation;
    }

    /// <summary>
    /// Lanes run from -1 to 1, as in Player.
    /// </summary>
    public void SetTargetLane(int lane)
    {
        targetLane = lane;
    }

    public void StartingRunTick(float deltaTime)
    {
        startingRunTimeElapsed += deltaTime;
        float ratio = Mathf.Clamp(startingRunTimeElapsed / startingRunTime, 0f, 1f);
        t.position = Vector3.Lerp(titleViewPosition, runViewPosition, ratio);
        t.rotation = Quaternion.Lerp(titleViewRotation, runViewRotation, ratio);
    }

    public void LateUpdateTick(float deltaTime)
    {
        Vector3 target = runViewPosition + Vector3.right * (targetLane * laneWidth);
        t.position = Vector3.MoveTowards(t.position, target, laneFollowSpeed * deltaTime);
    }
}
