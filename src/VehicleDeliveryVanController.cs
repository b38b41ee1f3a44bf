/*
 * Animates a van's two doors once the van's local z drops to a random threshold during a run.
 * ResetForNewStart runs on every enable: it draws the threshold and first timings and closes both
 * doors. FixedUpdate then advances each door's lerp on its own timer. RandomDoorMovement sets up
 * the next swing whenever one finishes.
 */
using UnityEngine;

public class VehicleDeliveryVanController : MonoBehaviour
{
    [SerializeField] private Transform doorRight;
    [SerializeField] private Transform doorLeft;

    private Transform t;

    private bool rightDoorOpen;
    private bool leftDoorOpen;
    /// <summary>
    /// Set once both per-door flags are true, so DoorsOpenBehavior runs a single time per enable.
    /// </summary>
    private bool doorsOpen;

    private float doorStartOpeningAtZ;
    private float doorRightMoveTime;
    private float doorLeftMoveTime;
    private Quaternion doorRightStartingRotation;
    private Quaternion doorRightEndingRotation;
    private float doorRightElapsedTime;
    private Quaternion doorLeftStartingRotation;
    private Quaternion doorLeftEndingRotation;
    private float doorLeftElapsedTime;

    private void OnEnable()
    {
        ResetForNewStart();
    }

    private void Awake()
    {
        t = this.transform;
        doorRightStartingRotation = doorRight.rotation;
        doorLeftStartingRotation = doorLeft.rotation;
    }

    private void FixedUpdate()
    {
        if (GameManager.GameState != GameStates.RUNNING)
            return;

        // Doors stay shut while the van is farther out than the threshold. With the threshold
        // drawn from 30 to 45, a van at z 50 does nothing, and one at z 40 may start opening.
        if (t.localPosition.z > doorStartOpeningAtZ)
            return;

        // open the doors
        if (doorRightElapsedTime < doorRightMoveTime)
        {
            doorRightElapsedTime += Time.deltaTime;
            // A move time of 1.5 s with 0.75 s elapsed puts the door halfway between start and
            // end. Quaternion.Lerp clamps the last step's overshoot past 1.
            doorRight.localRotation = Quaternion.Lerp(doorRightStartingRotation, doorRightEndingRotation, doorRightElapsedTime / doorRightMoveTime);
        }
        else
        {
            rightDoorOpen = true;
            CheckSetDoorsOpen();
            // A finished swing at once starts another from the door's current angle, so an opened
            // door keeps moving.
            RandomDoorMovement(true);
        }

        if (doorLeftElapsedTime < doorLeftMoveTime)
        {
            doorLeftElapsedTime += Time.deltaTime;
            doorLeft.localRotation = Quaternion.Lerp(doorLeftStartingRotation, doorLeftEndingRotation, doorLeftElapsedTime / doorLeftMoveTime);
        }
        else
        {
            leftDoorOpen = true;
            CheckSetDoorsOpen();
            RandomDoorMovement(false);
        }        
    }

    private void CheckSetDoorsOpen()
    {
        if (doorsOpen)
            return;

        if (rightDoorOpen && leftDoorOpen)
        {
            doorsOpen = true;
            DoorsOpenBehavior();
        }
    }

    private void DoorsOpenBehavior()
    {
    }

    private void ResetForNewStart()
    {
        doorStartOpeningAtZ = Random.Range(30f, 45f);
        doorRightMoveTime = Random.Range(1f, 1.8f);
        doorLeftMoveTime = Random.Range(1f, 1.8f);

        doorRight.localRotation = Quaternion.identity;
        doorRightStartingRotation = doorRight.localRotation;
        // The first swing opens each door to 140 degrees, mirrored in sign between the two doors.
        // Later swings pick angles between 90 and 130, so the doors flap partly back from full
        // open.
        doorRightEndingRotation = Quaternion.Euler(0, -140, 0);
        doorRightElapsedTime = 0f;

        doorLeft.localRotation = Quaternion.identity;
        doorLeftStartingRotation = doorLeft.localRotation;
        doorLeftEndingRotation = Quaternion.Euler(0, 140, 0);
        doorLeftElapsedTime = 0f;

        doorsOpen = false;
        rightDoorOpen = false;
        leftDoorOpen = false;
    }

    private void RandomDoorMovement(bool isRight)
    {
        if (isRight)
        {
            doorRightMoveTime = Random.Range(0.5f, 1.25f);
            doorRightStartingRotation = doorRight.localRotation;
            doorRightEndingRotation = Quaternion.Euler(0, Random.Range(-130f, -90f), 0);
            doorRightElapsedTime = 0f;
        }
        else
        {
            doorLeftMoveTime = Random.Range(0.5f, 1.25f);
            doorLeftStartingRotation = doorLeft.localRotation;
            doorLeftEndingRotation = Quaternion.Euler(0, Random.Range(90f, 130f), 0);
            doorLeftElapsedTime = 0f;
        }
    }
} 
