/*
 * Periodically bends the curved world sideways and back by easing the controller's Y bend value.
 * After a random wait of 45 to 85 s, the bend eases toward a random target of plus or minus 1.5 to
 * 1.75. It holds there for 1 to 1.75 s and then eases back to zero. Fresh parameters are then
 * drawn for the next event.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class WorldCurveManager : MonoBehaviour
{
    [SerializeField] private CurvedWorld_Controller curvedWorldController;

    private float currentBendY;
    private float targetBendY;
    private float bendSpeedY;

    private float timeToNextEvent;
    private float middleWaitingTime;

    private bool normalOrReturning;
    private bool isBending;

    void Start()
    {
        ResetForNewGameOrContine();
        SetBendSpeedY(0.14f);
    }

    public void UpdateTick(float deltaTime)
    {
        if (isBending)
        {
            // Within 0.002 of the target the value snaps exactly to it. The hold timer is not
            // refilled for the return leg, so on reaching zero the event ends without a second
            // pause.
            if (System.Math.Abs(currentBendY - targetBendY) < 0.002f)
            {
                SetCurrentBendY(targetBendY);
                middleWaitingTime -= deltaTime;

                if (middleWaitingTime > 0)
                    return;

                currentBendY = targetBendY;

                if (normalOrReturning == true)
                {   // currently in return phase so we are done with bending event                    
                    isBending = false;
                    SetRandomBendParameters();
                }
                else
                {   // we've just completed a warp, so now lets return normal
                    normalOrReturning = true;
                    SetTargetBendY(0);
                }
            }
            else
            {   // here we are smooth moving the world bend              
                // At 0.14 units per second, easing from 0 to 1.6 takes about 11.4 s, and the
                // return takes the same.
                currentBendY = Mathf.MoveTowards(currentBendY, targetBendY, bendSpeedY * deltaTime);
                curvedWorldController._V_CW_Bend_Y = currentBendY;
            }            
        }

        timeToNextEvent -= deltaTime;

        // isBending is set at the end of the tick, so the first easing step happens on the next
        // call. The timer is refilled only when an event finishes.
        if (timeToNextEvent < 0)
        {
            isBending = true;
        }
    }

    public void ResetForNewGameOrContine()
    {
        SetCurrentBendY(0);
        normalOrReturning = true;
        isBending = false;
        SetRandomBendParameters();
    }

    private void SetRandomBendParameters()
    {
        normalOrReturning = false;
        timeToNextEvent = Random.Range(45f, 85f);

        int rand = Random.Range(0, 2);
        float mag = Random.Range(1.5f, 1.75f);
        if (rand == 1)
            SetTargetBendY(mag);
        else
            SetTargetBendY(-mag);

        SetBendSpeedY(Random.Range(0.12f, 0.17f));

        middleWaitingTime = Random.Range(1f, 1.75f);
    }

    private void SetBendSpeedY(float inSpeed)
    {
        bendSpeedY = inSpeed;
    }

    private void SetTargetBendY(float inBendY)
    {
        targetBendY = inBendY;
    }

    private void SetCurrentBendY(float inBendY)
    {
        curvedWorldController._V_CW_Bend_Y = inBendY;
        currentBendY = inBendY;
    }
}
