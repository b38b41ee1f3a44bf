/*
 * Reports a hit to GameManager when something enters its trigger, and ignores re-entries within a
 * cooldown measured in run time.
 */
using UnityEngine;

public class ParkwayObstacle : ParkwayItem
{
    [SerializeField] private float triggerCoolDownTime = 0.5f;
    [SerializeField] string onTriggerSoundText;

    private float lastTriggeTime;

    void OnEnable()
    {
        lastTriggeTime = 0f;
    }

    void OnTriggerEnter(Collider other)
    {
        float runTime = gameManager.RunTime;
        // With a 0.5 cooldown, a hit at 10.2 blocks every entry before 10.7. OnEnable resets the
        // time to 0, so a pooled obstacle does not carry over an earlier cooldown.
        if (lastTriggeTime + triggerCoolDownTime > runTime)
        {
            return;
        }

        lastTriggeTime = runTime;

        if (onTriggerSoundText != "")
        {
            AudioManager.Instance.PlaySound(onTriggerSoundText);
        }        

        Parkway parkway = transform.parent.GetComponent<Parkway>();

        if (parkway != null)
        {
            gameManager.HitSomething(parkway.FilledParkwayNumberInfo, parkway.FilledParkwaySoNameInfo, gameObject.name);
        }        
    }
}
