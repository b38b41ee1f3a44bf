/*
 * Moves one road segment toward negative z each fixed tick. Once it passes behind the player, it
 * moves the segment one length past the segment farthest ahead and repopulates it with pooled
 * items. ParkwayManager gives each segment an index, sets their shared speed and ticks them in
 * index order; its LastParkwayIndex names the farthest segment. Each segment also records the
 * run-distance range it covers and picks a grass or road middle at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class Parkway : MonoBehaviour
{
    [SerializeField] private GameManager gameManager;
    [SerializeField] private ParkwayManager parkwayManager;
    [SerializeField] private SpawnManager spawnManager;

    [SerializeField] private GameObject middleGrassGo;
    [SerializeField] private GameObject middleRoadGo;

    private const float PastPlayerZ = -168f;

    private readonly List<ParkwayItem> parkwayItems = new List<ParkwayItem>();
    private Transform t;

    private int managerIndex;
    private float parkwayLength;
    private Vector3 startingPosition;

    /// <summary>
    /// Set for all segments by ParkwayManager.SetParkwaysSpeed; ResetForNew sets it to 0, so
    /// segments stay still until a new speed is set.
    /// </summary>
    public float Speed { private get; set; }

    public float GameDistanceStartMeters { get; private set; }
    public float GameDistanceEndMeters { get; private set; }
    public MiddleTypes MiddleType { get; private set; }

    public string FilledParkwaySoNameInfo { get; set; }
    public int FilledParkwayNumberInfo { get; set; }

    #region private methods
    private void Awake()
    {
        t = transform;
        startingPosition = t.position;
        parkwayLength = parkwayManager.parkwayLength;

        RandomGrassOrRoadEnable();
    }

    private void RandomGrassOrRoadEnable()
    {
        // Random.Range with integer bounds excludes the upper one, so this is an even pick between
        // 0 and 1.
        if (Random.Range(0, 2) == 0)
        {
            middleGrassGo.SetActive(false);
            middleRoadGo.SetActive(true);
            MiddleType = MiddleTypes.ROAD;
        }
        else
        {
            middleGrassGo.SetActive(true);
            middleRoadGo.SetActive(false);
            MiddleType = MiddleTypes.GRASS;
        }
    }

    private void SetGameDistances()
    {
        // Maps the segment's z into run distance and pulls the end in by a small margin, so
        // neighbouring ranges do not share their boundary value: with distance 1000, z 256 and
        // length 128 the range is 1256 to 1383.999.
        GameDistanceStartMeters = gameManager.Distance + t.position.z;
        GameDistanceEndMeters = GameDistanceStartMeters + parkwayLength - 0.001f;
    }

    private void RelocateToEnd()
    {
        float newZ = parkwayManager.NextSpawnLocationZ();
        // The new z is the current last segment's z plus one length, which keeps segments end to
        // end; this segment then becomes the last one.
        t.position = new Vector3(0f, 0f, newZ);
        parkwayManager.LastParkwayIndex = managerIndex;

        RandomGrassOrRoadEnable();
    }

    private void RemoveAllParkwayItems()
    {
        foreach (ParkwayItem item in parkwayItems)
        {
            item.ReturnToPool();
            // Items go back to the pool and are reparented under the spawn manager, so they no
            // longer move with this segment.
            item.transform.parent = spawnManager.transform;
        }

        parkwayItems.Clear();
    }
    #endregion

    #region public methods
    public void ForceEnableGrass()
    {
        middleGrassGo.SetActive(true);
        middleRoadGo.SetActive(false);
        MiddleType = MiddleTypes.GRASS;
    }

    public void ForceEnableRoad()
    {
        middleGrassGo.SetActive(false);
        middleRoadGo.SetActive(true);
        MiddleType = MiddleTypes.ROAD;
    }

    public void InitFromParkwayManager(int inManagerIndex)
    {
        managerIndex = inManagerIndex;
        ResetForNew();
    }

    public void FrameTutorialUpdate(float deltaTime)
    {
        if (t.localPosition.z < PastPlayerZ)
        {
            int prevLastIndex = parkwayManager.LastParkwayIndex;
            RelocateToEnd();

            // If the previous last segment has a higher index, it moves later this tick, so this
            // segment takes this tick's step now to keep the spacing even.
            if (prevLastIndex > managerIndex)
            {
                t.position += Vector3.forward * (-1f * deltaTime * Speed);
            }

            RemoveAllParkwayItems();

            spawnManager.TutorialPopulateSides(this);
        }
        else
        {
            t.position += Vector3.forward * (-1f * deltaTime * Speed);
        }
    }

    public void FrameUpdate(float deltaTime)
    {
        if (t.localPosition.z < PastPlayerZ)
        {
            int prevLastIndex = parkwayManager.LastParkwayIndex;
            RelocateToEnd();

            // This is the same compensating step as in FrameTutorialUpdate. With length 128 and
            // segment 3 last at z 200, segment 0 is placed at 328 and moved now; segment 3 moves
            // later this tick, so the gap stays 128.
            if (prevLastIndex > managerIndex)
            {
                t.position += Vector3.forward * (-1f * deltaTime * Speed);
            }

            SetGameDistances();
            RemoveAllParkwayItems();

            spawnManager.PopulateParkwayItemsAndSides(this);
        }
        else
        {
            t.position += Vector3.forward * (-1f * deltaTime * Speed);
        }
    }

    public float GetMyZ()
    {
        return t.position.z;
    }

    public void ResetForNew()
    {
        // Returns the segment to its editor-placed position with zero speed, then repopulates it
        // the same way a recycle does.
        Speed = 0f;
        t.position = startingPosition;
        SetGameDistances();
        RemoveAllParkwayItems();

        FilledParkwaySoNameInfo = "";
        FilledParkwayNumberInfo = 0;

        spawnManager.PopulateParkwayItemsAndSides(this);
    }

    public void AddedItem(ParkwayItem addedItem)
    {
        parkwayItems.Add(addedItem);
    }
    #endregion
}
