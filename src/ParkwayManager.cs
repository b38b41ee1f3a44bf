/*
 * Owns the fixed set of parkway segments, indexes them at Start, and passes speed changes,
 * per-tick updates and resets to each one in index order. It tracks which segment is farthest
 * ahead, so a recycled segment can be placed one parkwayLength beyond it.
 */
using UnityEngine;

public class ParkwayManager : MonoBehaviour
{
    public static ParkwayManager Instance;

    [SerializeField] private Parkway[] parkways = null;

    public float parkwayLength = 128;

    private int numParkways;

    public int LastParkwayIndex;

    #region private methods
    private void Awake()
    {
        Instance = this;
        numParkways = parkways.Length;

        // Starts at the highest index, so the first recycled segment lines up behind the last
        // segment in the array.
        LastParkwayIndex = numParkways - 1;
    }

    #endregion

    #region public methods
    private void Start()
    {
        InitializeParkways();
    }

    public Parkway GetParkwayById(int id)
    {
        return parkways[id];
    }

    public int GetNumberOfParkways()
    {
        return numParkways;
    }

    public void FixedTutorialUpdateTick(float deltaTime)
    {
        for (int i = 0; i < numParkways; i++)
        {
            parkways[i].FrameTutorialUpdate(deltaTime);
        }
    }

    public void FixedUpdateTick(float deltaTime)
    {
        for (int i = 0; i < numParkways; i++)
        {
            parkways[i].FrameUpdate(deltaTime);
        }
    }

    private void InitializeParkways()
    {
        for (int i = 0; i < numParkways; i++)
        {
            parkways[i].InitFromParkwayManager(i);
        }
    }

    public float NextSpawnLocationZ()
    {
        // With the last segment at z 300 and a length of 128, the next spawn z is 428.
        return parkways[LastParkwayIndex].GetMyZ() + parkwayLength;
    }

    public void SetParkwaysSpeed(float speed)
    {
        for (int i = 0; i < numParkways; i++)
        {
            parkways[i].Speed = speed;
        }
    }

    public void ResetParkways()
    {
        for (int i = 0; i < numParkways; i++)
        {
            parkways[i].ResetForNew();
            LastParkwayIndex = numParkways - 1;
        }
    }
    #endregion
}
