/*
 * Runs traffic in two lanes, at x -4 and x 4, by moving one spawned car per lane along z and
 * recycling it at the far end. A lane flagged DirectionDown spawns at z 80 facing back and moves
 * toward negative z faster than the parkway. Otherwise the lane spawns at z -40 and drives forward
 * at 15 to 40 units per second. UpdateTick moves and recycles the cars, and ParkwaySpeedUpdate
 * rescales the down-lane speeds.
 */
using UnityEngine;

public class VehicleManager : MonoBehaviour
{
    private GameManager gameManager;

    [SerializeField] private bool lane1DirectionDown = true;
    [SerializeField] private bool lane2DirectionDown = true;
    [SerializeField] private bool lane3DirectionDown = true;
    [SerializeField] private bool lane4DirectionDown = true;

    [SerializeField] private GameObject lane1CarPrefab;
    [SerializeField] private GameObject lane2CarPrefab;
    [SerializeField] private GameObject lane3CarPrefab;
    [SerializeField] private GameObject lane4CarPrefab;

    private GameObject lane1CarGo;
    private GameObject lane2CarGo;
    private GameObject lane3CarGo;
    private GameObject lane4CarGo;

    private float speedCar1;
    private float speedCar2;
    private float speedCar3;
    private float speedCar4;

    /// <summary>
    /// Extra speed for each down lane, drawn once in Awake and added to the parkway speed;
    /// ParkwaySpeedUpdate reuses it.
    /// </summary>
    private float speedCar1Diff;
    private float speedCar2Diff;
    private float speedCar3Diff;
    private float speedCar4Diff;

    private float currentParkwaySpeed;

    void Awake()
    {
        gameManager = GameManager.Instance;

        if (lane2DirectionDown == true)
        {
            lane2CarGo = Instantiate(lane2CarPrefab, new Vector3(-4, 0, 80), Quaternion.Euler (0, 180, 0));
            speedCar2Diff = Random.Range(10f, 20f);
            // currentParkwaySpeed still holds its default of zero here, because Start assigns it
            // later. The first car's speed is therefore just the negated diff, for example -15.
            speedCar2 = -(currentParkwaySpeed + speedCar2Diff);
        }            
        else
        {
            lane2CarGo = Instantiate(lane2CarPrefab, new Vector3(-4, 0, -40), Quaternion.identity);
            speedCar2 = Random.Range(15f, 40f);
        }

        if (lane3DirectionDown == true)
        {
            lane3CarGo = Instantiate(lane3CarPrefab, new Vector3(4, 0, 80), Quaternion.Euler(0, 180, 0));
            speedCar3Diff = Random.Range(10f, 20f);
            speedCar3 = -(currentParkwaySpeed + speedCar3Diff);
        }
        else
        {
            lane3CarGo = Instantiate(lane3CarPrefab, new Vector3(4, 0, -40), Quaternion.identity);
            speedCar3 = Random.Range(15f, 40f);
        }
    }

    void Start()
    {
        currentParkwaySpeed = gameManager.CurrentSpeed;
    }

    public void UpdateTick(float deltaTime)
    {
        // Speeds are in units per second. A down-lane speed of -35 over a 0.02 s frame moves the
        // car 0.7 units toward negative z.
        lane2CarGo.transform.position += Vector3.forward * (deltaTime * speedCar2);
        lane3CarGo.transform.position += Vector3.forward * (deltaTime * speedCar3);

        if (lane2CarGo.transform.position.z < -40f && lane2DirectionDown == true)
        {
            // Toggling the object off and on reruns OnEnable on its components before the car is
            // put back at its spawn point.
            lane2CarGo.SetActive(false);
            lane2CarGo.SetActive(true);
            lane2CarGo.transform.position = new Vector3(-4, 0, 80);
            // The new down-lane speed is drawn between -(CurrentSpeed + 10) and
            // -(currentParkwaySpeed + 25). With both speeds at 20, that gives a value between -30
            // and -45.
            speedCar2 = Random.Range(-(gameManager.CurrentSpeed + 10f), -(currentParkwaySpeed + 25f));
        }
        else if (lane2CarGo.transform.position.z > 80f && lane2DirectionDown == false)
        {
            lane2CarGo.SetActive(false);
            lane2CarGo.SetActive(true);
            lane2CarGo.transform.position = new Vector3(-4, 0, -40);
            speedCar2 = Random.Range(15f, 40f);
        }

        if (lane3CarGo.transform.position.z < -40f && lane3DirectionDown == true)
        {
            lane3CarGo.SetActive(false);
            lane3CarGo.SetActive(true);
            lane3CarGo.transform.position = new Vector3(4, 0, 80);
            speedCar3 = Random.Range(-(gameManager.CurrentSpeed + 10f), -(currentParkwaySpeed + 25f));
        }
        else if (lane3CarGo.transform.position.z > 80f && lane3DirectionDown == false)
        {
            lane3CarGo.SetActive(false);
            lane3CarGo.SetActive(true);
            lane3CarGo.transform.position = new Vector3(4, 0, -40);
            speedCar3 = Random.Range(15f, 40f);
        }
    }

    /// <summary>
    /// Down-lane speed is the parkway speed plus a fixed per-lane diff, negated. Parkway 20 with
    /// diff 15 gives -35. Up lanes keep their own speed.
    /// </summary>
    public void ParkwaySpeedUpdate(float inSpeed)
    {
        currentParkwaySpeed = inSpeed;
        if (lane2DirectionDown == true)
        {
            speedCar2 = -(currentParkwaySpeed + speedCar2Diff);
        }
        if (lane3DirectionDown == true)
        {
            speedCar3 = -(currentParkwaySpeed + speedCar3Diff);
        }
    }
}
