/*
 * Keeps the camera setup for play and gives the main and sky cameras a short shared shake.
 * ShakeCameras saves the shaker positions and starts a timer. Each UpdateTick call then moves both
 * shakers by the same random offset until the timer runs out, when both are put back. The shake
 * only advances while some other component calls UpdateTick.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance;

    /// <summary>
    /// Seconds of shake at a decrease factor of 1; with the factor at 2, the same 0.2 lasts about
    /// 0.1 s.
    /// </summary>
    [SerializeField] private float shakeDuration = 0.2f;
    /// <summary>
    /// Radius of the random offset in units; Random.insideUnitSphere keeps each offset within this
    /// distance of the saved position.
    /// </summary>
    [SerializeField] public float shakeAmount = 0.15f;
    [SerializeField] public float shakeDecreaseFactor = 1f;

    [SerializeField] private GameObject cameraMain;
    [SerializeField] private Transform cameraMainShakerTransform;
    [SerializeField] private GameObject cameraPlayerFront;
    [SerializeField] private GameObject cameraSky;
    [SerializeField] private Transform cameraSkyShakerTransform;

    private bool isShaking;
    private Vector3 mainCameraPreShakePosition;
    private Vector3 skyCameraPreShakePosition;
    private float shakeTimeRemaining;

    void Awake()
    {
        Instance = this;
        // The front-facing camera starts off, while the main and sky cameras start on.
        SetCameraViewPlayerFrontActive(false);
        SetCameraMainActive(true);
        SetCameraSkyActive(true);

        // The sky camera's own transform replaces whatever shaker transform was assigned in the
        // Inspector.
        cameraSkyShakerTransform = cameraSky.transform;
    }

    public void UpdateTick(float deltaTime)
    {
        if (!isShaking)
        {
            return;
        }

        // One random point is shared, so both cameras shift the same way each frame and stay
        // aligned.
        Vector3 randomPoint = Random.insideUnitSphere;
        cameraMainShakerTransform.localPosition = mainCameraPreShakePosition + randomPoint * shakeAmount;
        cameraSkyShakerTransform.localPosition = skyCameraPreShakePosition + randomPoint * shakeAmount;
        shakeTimeRemaining -= deltaTime * shakeDecreaseFactor;
        if (shakeTimeRemaining <= 0f)
        {
            StopShaking();
        }
    }

    /// <summary>
    /// Calling again during a shake only restarts the timer.
    /// </summary>
    public void ShakeCameras()
    {
        StartShaking();
    }

    private void StartShaking()
    {
        // World positions are saved here but offsets are added as local positions, so the two
        // match only while the shakers' parents sit at the origin without rotation or scale. A
        // shake that starts during another keeps the positions saved before the first.
        if (!isShaking)
        {
            mainCameraPreShakePosition = cameraMainShakerTransform.position;
            skyCameraPreShakePosition = cameraSkyShakerTransform.position;
        }
        isShaking = true;
        shakeTimeRemaining = shakeDuration;
    }

    private void StopShaking()
    {
        // Restores the saved world positions, so the shakers end where they began.
        cameraMainShakerTransform.position = mainCameraPreShakePosition;
        cameraSkyShakerTransform.position = skyCameraPreShakePosition;
        isShaking = false;
    }

    public void SetCameraViewPlayerFrontActive(bool activeOrFalse)
    {
        cameraPlayerFront.SetActive(activeOrFalse);
    }

    private void SetCameraMainActive(bool activeOrFalse)
    {
        cameraMain.SetActive(activeOrFalse);
    }

    private void SetCameraSkyActive(bool activeOrFalse)
    {
        cameraSky.SetActive(activeOrFalse);
    }
}
