/*
 * Recycles a decorative cloud: it shows one random mesh at a randomly jittered position and yaw,
 * DoMove pushes it toward negative z, and once past z -40 it returns to z 200 at its starting x
 * and y and is rerandomised.
 */
using System;
using UnityEngine;

public class CloudController : MonoBehaviour
{
    #region serialized variables

    [SerializeField]
    private GameObject[] meshObjects;

    [SerializeField]
    private Vector3 offsetMin = new Vector3(-2f, -2f, -2f);

    [SerializeField]
    private Vector3 offsetMax = new Vector3(+2f, +2f, +2f);

    [SerializeField]
    private float rotationOffsetMinY = -15f;

    [SerializeField]
    private float rotationOffsetMaxY = 15f;

    #endregion

    #region private variables

    Transform t;

    float initialPosX;

    float initialPosY;
    #endregion

    #region MonoBehaviour methods

    private void Start()
    {
        t = transform;
        initialPosX = t.localPosition.x;
        initialPosY = t.localPosition.y;

        RandomizeAndEnableOneMesh();
    }

    private void RandomizeAndEnableOneMesh()
    {
        SetAllMeshInactive();

        float posX = UnityEngine.Random.Range(offsetMin.x, offsetMax.x);
        float posY = UnityEngine.Random.Range(offsetMin.y, offsetMax.y);
        float posZ = UnityEngine.Random.Range(offsetMin.z, offsetMax.z);
        float eulerY = UnityEngine.Random.Range(rotationOffsetMinY, rotationOffsetMaxY);
        // Integer Random.Range excludes the maximum, so index covers every mesh; meshObjects needs
        // at least one entry.
        int index = UnityEngine.Random.Range(0, meshObjects.Length);

        // Offsets add to the current position, while the yaw below replaces the rotation outright.
        t.localPosition = new Vector3(t.localPosition.x + posX, t.localPosition.y + posY, t.localPosition.z + posZ);
        t.localRotation = Quaternion.Euler(0, eulerY, 0);

        meshObjects[index].SetActive(true);
    }

    private void SetAllMeshInactive()
    {
        for (int j = 0; j < meshObjects.Length; j++)
        {
            meshObjects[j].SetActive(false);
        }
    }
    #endregion

    #region Public Methods
    public void DoMove(float moveSpeed)
    {
        // moveSpeed is applied per call as given, without deltaTime.
        t.localPosition += Vector3.back * moveSpeed;

        if (t.localPosition.z < -40)
        {
            t.localPosition = new Vector3(initialPosX, initialPosY, 200);

            RandomizeAndEnableOneMesh();
        }
    }
    #endregion
}
