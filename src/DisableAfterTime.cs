/*
 * Deactivates its object after timeToLive seconds counted only in RUNNING state; enabling it again
 * restarts the countdown through OnEnable.
 */
using UnityEngine;

public class DisableAfterTime : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField]
    private float timeToLive = 5f;
    #endregion

    #region Private Variables
    float timeRemaning;

    #endregion

    #region Private Methods

    private void OnEnable()
    {
        timeRemaning = timeToLive;
    }

    private void Update()
    {
        if (GameManager.GameState != GameStates.RUNNING) return;

        timeRemaning -= Time.deltaTime;
        if(timeRemaning <= 0)
        {
            DisableMyGo();
        }
    }

    private void DisableMyGo()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
