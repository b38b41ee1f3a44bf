/*
 * Walks the object back and forth along local x between -walkToX and walkToX, turning in place at
 * each end, in fixed steps while the game is running. OnEnable halts it and zeroes the speed, so
 * nothing moves until Init picks a random direction and start x and sets the walk speed.
 * FixedUpdate then alternates between walking and rotating, using isWalking, isRotating and
 * isMovingRight as a small state machine.
 */
using UnityEngine;

public class RudyMoveBackAndForthLocal : MonoBehaviour
{
    [SerializeField]
    private float turnSpeed = 500f;

    [SerializeField]
    private float walkToX = 3.75f;

    private float adjustedMoveSpeed;

    private GameManager gameManager;

    private Transform t;

    private readonly Vector3 rotateRightVector = new Vector3(0f, -1f, 0f);
    private readonly Vector3 rotateLeftVector = new Vector3(0f, 1f, 0f);
    private Quaternion facingLeftRotation;
    private Quaternion facingRightRotation;

    private float howMuch;
    private float previousHowMuch;

    private bool isWalking;
    private bool isRotating;
    private bool isMovingRight;

    private void OnEnable()
    {
        adjustedMoveSpeed = 0f;
        if (gameManager == null)
        {
            gameManager = GameManager.Instance;
        }

        t = this.transform;
        isWalking = false;
        isRotating = false;
    }

    public void Init(float inSpeed)
    {
        isWalking = true;
        isRotating = false;
        //Determine random start direction
        if (Random.Range(0, 2) == 0)
        {
            isMovingRight = true;
        }
        else
        {
            isMovingRight = false;
        }

        //Determine random start x
        this.transform.localPosition = new Vector3(Random.Range(-3f, 3f), this.transform.localPosition.y, this.transform.localPosition.z);

        inSpeed /= 10f;
        // inSpeed 20 becomes 2, and with a SpeedRatio of 0.5 the walk speed is 2 × 1.5 = 3 units
        // per second; the clamp caps the boost at double.
        adjustedMoveSpeed = inSpeed * (1 + Mathf.Clamp(gameManager.SpeedRatio, 0f, 1f));
        facingLeftRotation = Quaternion.Euler(0f, 90f, 0f);
        // Euler -90 reads back from eulerAngles as 270, which the turn checks below rely on.
        facingRightRotation = Quaternion.Euler(0f, -90f, 0f);
        if (isMovingRight)
        {
            t.localRotation = facingRightRotation;
        }
        else
        {
            t.localRotation = facingLeftRotation;
        }
    }

    private void FixedUpdate()
    {
        if (GameManager.GameState == GameStates.RUNNING)
        {
            //Rotate on left
            if (isRotating && isMovingRight)
            {
                // Yaw falls from 270 toward 90: at turnSpeed 500 and a 0.02-second step that is 10
                // degrees a step, and once it drops below 91 it snaps to exactly 90 and walks the
                // other way.
                t.localRotation = Quaternion.Euler(t.localRotation.eulerAngles + (rotateRightVector * (Time.deltaTime * turnSpeed)));
                if (t.localRotation.eulerAngles.y < 91f)
                {
                    t.localRotation = facingLeftRotation;
                    isRotating = false;
                    isWalking = true;
                    isMovingRight = false;
                }
            }
            else if (isRotating && !isMovingRight)
            {
                t.localRotation = Quaternion.Euler(t.localRotation.eulerAngles + (rotateLeftVector * (Time.deltaTime * turnSpeed)));
                if (t.localRotation.eulerAngles.y > 271f)
                {
                    t.localRotation = facingRightRotation;
                    isRotating = false;
                    isWalking = true;
                    isMovingRight = true;
                }

            }
            //Walk right
            else if (isWalking && isMovingRight)
            {
                // isMovingRight walks toward negative x; the position is not clamped, so it may
                // pass -walkToX by up to one step before turning.
                t.localPosition = t.localPosition + (Vector3.left * Time.deltaTime * adjustedMoveSpeed);

                if (t.localPosition.x < -walkToX)
                {
                    isWalking = false;
                    isRotating = true;
                }
            }
            else if (isWalking && !isMovingRight)
            {
                t.localPosition = t.localPosition + (Vector3.right * Time.deltaTime * adjustedMoveSpeed);

                if (t.localPosition.x > walkToX)
                {
                    isWalking = false;
                    isRotating = true;
                }
            }

        }
    }

}
