/*
 * Returns its object to PoolManager after timeToLive seconds of RUNNING state; the countdown
 * pauses in other states, and OnEnable restarts it so each reuse from the pool gets the full
 * lifetime.
 */
using UnityEngine;

public class DespawnToPoolAfterTime : MonoBehaviour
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
        if (timeRemaning <= 0)
        {
            DespawnMyGo();
        }
    }

    private void DespawnMyGo()
    {
        PoolManager.Despawn(gameObject);
    }

    #endregion
}
