/*
 * Reports an objective reached when any collider leaves this trigger.
 */
using UnityEngine;

public class TutorialObjectiveTrigger : MonoBehaviour
{
    private void OnTriggerExit(Collider other)
    {
        TutorialManager.Instance.ObjectiveReached();
    }
}
