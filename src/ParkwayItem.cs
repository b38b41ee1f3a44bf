/*
 * Base for items placed on parkway segments: it caches the GameManager for subclasses and returns
 * the item's GameObject to the pool on request.
 */
using UnityEngine;

public class ParkwayItem : MonoBehaviour
{
    protected GameManager gameManager;

    #region monobehave methods
    protected virtual void Start()
    {
        gameManager = GameManager.Instance;
    }
    #endregion

    #region public methods
    public virtual void ReturnToPool()
    {
        PoolManager.Despawn(gameObject);
    }
    #endregion
}
