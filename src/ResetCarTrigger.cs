/*
 * Records the car's local position at Start and snaps the car back to it whenever any collider
 * enters this object's trigger, without checking what that collider is.
 */
using UnityEngine;

public class ResetCarTrigger : MonoBehaviour
{
    public Transform CarTransform;

    private Vector3 carStartingPosition;


    // Start is called before the first frame update
    void Start()
    {
        carStartingPosition = CarTransform.localPosition;
    }

    private void OnTriggerEnter(Collider other)
    {
        ResetCarPosition();
    }

    private void ResetCarPosition()
    {
        CarTransform.localPosition = carStartingPosition;
    }
}
