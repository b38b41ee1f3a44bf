/*
 * Fills each parkway stretch passed to PopulateParkwayItemsAndSides with side buildings, lane
 * items and mile-marker signs, taking every object from PoolManager pools that Awake preloads. For
 * lane items it first picks a filled-parkway asset from a difficulty band. GetPrefabFromType then
 * turns each of the asset's item types into a prefab plus a kind of extra info, and
 * ProcessExtraInfoAndPut reads the asset's per-item number according to that kind. Counters kept
 * across calls decide which stretches stay empty, which band is used and where the next sign goes:
 * parkwaysProcessed, parkwaysPopulated, skipParkwayCount, lastSpawnedParkwayId and
 * nextDistanceSignLocation. ResetSpawnManager and ResetForKeepGoing reset these counters between
 * runs. The tutorial methods place fixed layouts instead of asset-driven ones.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class SpawnManager : MonoBehaviour {
	
	/// <summary>
	/// Static handle other scripts use to reach this spawner; Awake overwrites it, so the most
	/// recently awakened instance wins.
	/// </summary>
	public static SpawnManager Instance;
	
	/// <summary>
	/// Supplies parkwayLength, which Awake copies once and the mile-sign placement uses to convert
	/// a distance overshoot into a z position on the stretch.
	/// </summary>
	[SerializeField] private ParkwayManager parkwayManager;

	/// <summary>
	/// Placeholder spawned when a speed powerup would be pointless at the current speed, so the
	/// slot still gets a pooled object instead of nothing.
	/// </summary>
	[SerializeField] private GameObject emptyParkwayItemPrefab;

	[SerializeField] private GameObject silverCoinPrefab;
	[SerializeField] private GameObject silverBarPrefab;
	[SerializeField] private GameObject silverChalicePrefab;

    [SerializeField] private GameObject goldCoinPrefab;
    [SerializeField] private GameObject goldBarPrefab;
    [SerializeField] private GameObject goldCupPrefab;

    [SerializeField] private GameObject bigBagCoinsPrefab;
    [SerializeField] private GameObject crownPrefab;
    [SerializeField] private GameObject diamondPrefab;
    [SerializeField] private GameObject goldRingPrefab;
    [SerializeField] private GameObject blueGemPrefab;

    [SerializeField] private GameObject bushSmallPrefab;
	[SerializeField] private GameObject bushMediumPrefab;
	[SerializeField] private GameObject flowers1Prefab;
	[SerializeField] private GameObject flowers2Prefab;
	[SerializeField] private GameObject treeLargePrefab;
	[SerializeField] private GameObject treeNormalPrefab;

	[SerializeField] private GameObject mileMarkerPrefab;
	
	[SerializeField] private GameObject boomGatePrefab;
	[SerializeField] private GameObject conePrefab;
	[SerializeField] private GameObject gratePrefab;
	[SerializeField] private GameObject spikesPrefab;
	[SerializeField] private GameObject woodBarrierWithLightPrefab;
	[SerializeField] private GameObject barrelsPrefab;
	
	[SerializeField] private GameObject policeBikePrefab;
	[SerializeField] private GameObject policeCarPrefab;
	[SerializeField] private GameObject vehicleCarBluePrefab;
	[SerializeField] private GameObject vehicleCarRedPrefab;
	[SerializeField] private GameObject vehicleCarWhitePrefab;
	[SerializeField] private GameObject vehicleCarTealPrefab;
	[SerializeField] private GameObject vehicleDeliveryVanPrefab;
	[SerializeField] private GameObject vehicleCementTruckPrefab;
	[SerializeField] private GameObject vehicleLargeBoxTruckPrefab;
	[SerializeField] private GameObject vehicleSemiWithRoundTrailerPrefab;
	[SerializeField] private GameObject vehicleTaxiPrefab;
	[SerializeField] private GameObject vehicleTaxiOlderPrefab;
	[SerializeField] private GameObject vehicleSlugBugBluePrefab;
	[SerializeField] private GameObject vehicleSlugBugYellowPrefab;
	[SerializeField] private GameObject vehicleFireTruckPrefab;
	[SerializeField] private GameObject vehicleBusPrefab;
	[SerializeField] private GameObject vehicleStretchedLimoPrefab;
	[SerializeField] private GameObject vehiclePoliceWagonPrefab;
	[SerializeField] private GameObject vehicleGreenConvertablePrefab;
	[SerializeField] private GameObject vehicleYellowLamboPrefab;
	[SerializeField] private GameObject vehicleOpenBedTruckPrefab;

	[SerializeField] private GameObject gotSomethingEffectPrefab;

    [SerializeField] private GameObject rudyPingPongPrefab;
    
	[SerializeField] private GameObject shieldPowerupPickupPrefab;
	[SerializeField] private GameObject magnetPowerupPickupPrefab;
	[SerializeField] private GameObject multiplierPowerupPickupPrefab;
	[SerializeField] private GameObject speedUpPowerupPickupPrefab;
	[SerializeField] private GameObject slowDownPowerupPickupPrefab;

    [SerializeField] private GameObject tokenPrefab;

    [SerializeField] private Transform playerPickupSpawnPoint;

	[SerializeField] private GameObject tutorialObjective;
	
	[SerializeField] private GameObject ParkwayStartingTitleSidePrefab;
	[SerializeField] private GameObject[] ParkwaySideResidentialPrefabs;
	[SerializeField] private GameObject[] ParkwaySideIndustrialPrefabs;
	[SerializeField] private GameObject[] ParkwaySideParkPrefabs;

	/// <summary>
	/// Pool of fill layouts indexed by the difficulty bands in PopulateParkwayItems; the middle
	/// band reads indices up to 29, so this array needs at least 30 entries unless test solo fills
	/// are set.
	/// </summary>
	[SerializeField] private FilledParkwaySo[] filledParkwaySOs;
	/// <summary>
	/// Cached in Awake before any test fills are copied in, so it always reflects the inspector
	/// array length.
	/// </summary>
	private int filledParkwaySOsLength;

	/// <summary>
	/// When non-empty, these assets are copied over the first slots of filledParkwaySOs and are the
	/// only fills ever chosen, bypassing the difficulty bands.
	/// </summary>
	[SerializeField] private FilledParkwaySo[] testSoloFilledParkwaySos;
	
	private GameManager gameManager;
	
	/// <summary>
	/// Counts of the side-building arrays, cached in Awake and used as exclusive upper bounds for
	/// the random side picks.
	/// </summary>
	private int numParkwaySidesResidential;
	private int numParkwaySidesIndustrial;
	private int numParkwaySidesPark;

	/// <summary>
	/// Cached transform of this manager, used as the parent for every pool preload.
	/// </summary>
	private Transform t;
	/// <summary>
	/// Number of stretches that actually received a fill; skipped stretches do not count, so the
	/// difficulty bands advance only with filled stretches.
	/// </summary>
	private int parkwaysPopulated;

	/// <summary>
	/// Length of testSoloFilledParkwaySos; any value above zero switches PopulateParkwayItems into
	/// test mode.
	/// </summary>
	private int testSoloLength;
	/// <summary>
	/// Holds the indices 0 to n-1 of the test fills inside filledParkwaySOs, filled once by
	/// PopulateTestFillArrayIfNeeded.
	/// </summary>
	private readonly List<int> testSoloFills = new List<int>();

	/// <summary>
	/// Number of upcoming stretches to leave without lane items; it counts down by one per stretch
	/// in PopulateParkwayItems.
	/// </summary>
	private int skipParkwayCount;

    /// <summary>
    /// Set by ResetForKeepGoing and cleared once a slowdown pickup has been placed on the last
    /// skipped stretch.
    /// </summary>
    private bool keepGoingPowerupSlowDownNeeded;
	
	//these two are used to offset the items via the filled parkway scriptable object
	private const float RightLaneSpawnPos = 4.0f;
	/// <summary>
	/// Lane x offsets; lane items go to x = 4, x = -4 or the middle at x = 0, and the tutorial uses
	/// the same values.
	/// </summary>
	private const float LeftLaneSpawnPos = -4.0f;
	
	/// <summary>
	/// Distance at which the next pair of mile markers must appear; it starts at 1000 and moves up
	/// by 1000 each time a pair is placed.
	/// </summary>
	private float nextDistanceSignLocation;
	/// <summary>
	/// Copied from the parkway manager in Awake; the sign z position is computed from it.
	/// </summary>
	private float parkwayLength;
	/// <summary>
	/// Counts every stretch handled, skipped or filled; side placement and grass forcing key off
	/// it.
	/// </summary>
	private int parkwaysProcessed;

	/// <summary>
	/// Index of the fill used on the previous filled stretch. Outside test mode the next pick must
	/// differ, and since it is reset to 0, index 0 cannot be the first pick of a run.
	/// </summary>
	private int lastSpawnedParkwayId;
	
	/// <summary>
	/// Cached identity rotation used for lane items, which are all spawned unrotated.
	/// </summary>
	private readonly Quaternion quatIdentity = Quaternion.identity;
	
    /// <summary>
    /// Caches references and counts, resets run state and fills the object pools, so that spawning
    /// during play can reuse instances.
    /// </summary>
    private void Awake()
    {
		// ReSharper disable once InconsistentNaming
		Instance = this;
		
		// Needed before ResetSpawnManager below, which asks the game manager whether the tutorial
		// is done; GameManager.Instance has to be assigned before this Awake runs.
		gameManager = GameManager.Instance;
		// ResetSpawnManager sets this again a few lines later, so the value it chooses is the one
		// in effect.
		skipParkwayCount = 2;

        // Both lengths are read before PopulateTestFillArrayIfNeeded runs, which depends on
        // testSoloLength.
        testSoloLength = testSoloFilledParkwaySos.Length;
        filledParkwaySOsLength = filledParkwaySOs.Length;

		// Must run after testSoloLength is known and before any stretch is populated, because
		// PopulateParkwayItems indexes filledParkwaySOs through testSoloFills.
		PopulateTestFillArrayIfNeeded();

        t = transform;

		// Read once here, so a change to the parkway length at runtime is not seen by the sign
		// placement.
		parkwayLength = parkwayManager.parkwayLength;
		
        // These counts must be set before the side preload loops below, which use them as loop
        // bounds.
        numParkwaySidesPark = ParkwaySideParkPrefabs.Length;
        numParkwaySidesIndustrial = ParkwaySideIndustrialPrefabs.Length;
        numParkwaySidesResidential = ParkwaySideResidentialPrefabs.Length;

		ResetSpawnManager();

        //these preloads are making pools for the likely offender items to be spawned
        PoolManager.Preload(goldBarPrefab, t, 7);
        // Each call preloads the given number of pooled instances of one prefab under this
        // transform; items expected several times per stretch get 7, the rarer ones 2 or 3.
        PoolManager.Preload(conePrefab, t, 3);
        PoolManager.Preload(barrelsPrefab, t, 3);
        PoolManager.Preload(silverCoinPrefab, t, 7);
        PoolManager.Preload(treeLargePrefab, t, 3);
        PoolManager.Preload(bigBagCoinsPrefab, t, 3);
        PoolManager.Preload(boomGatePrefab, t, 3);
        PoolManager.Preload(bushMediumPrefab, t, 3);
        PoolManager.Preload(bushSmallPrefab, t, 3);
        PoolManager.Preload(crownPrefab, t, 3);
        PoolManager.Preload(gratePrefab, t, 3);
        PoolManager.Preload(policeBikePrefab, t, 3);
        PoolManager.Preload(policeCarPrefab, t, 3);
        PoolManager.Preload(treeNormalPrefab, t, 3);
        PoolManager.Preload(spikesPrefab, t, 3);
        PoolManager.Preload(woodBarrierWithLightPrefab, t, 3);
        PoolManager.Preload(flowers1Prefab, t, 3);
        PoolManager.Preload(flowers2Prefab, t, 3);

		PoolManager.Preload(goldCoinPrefab, t, 7);
        PoolManager.Preload(silverBarPrefab, t, 7);
		
		// High-value treasures and similar rare items get two instances each.
		PoolManager.Preload(diamondPrefab, t, 2);
        PoolManager.Preload(goldCupPrefab, t, 2);
		PoolManager.Preload(silverChalicePrefab, t, 2);
		PoolManager.Preload(goldRingPrefab, t, 2);
		PoolManager.Preload(blueGemPrefab, t, 2);

        // The back-and-forth mover placed for the RUDY_SPEED_BACK_AND_FORTH kind.
        PoolManager.Preload(rudyPingPongPrefab, t, 2);

        // One instance per powerup pickup, since at most a few appear per stretch.
        PoolManager.Preload(shieldPowerupPickupPrefab, t, 1);
        PoolManager.Preload(magnetPowerupPickupPrefab, t, 1);
        PoolManager.Preload(multiplierPowerupPickupPrefab, t, 1);
        PoolManager.Preload(speedUpPowerupPickupPrefab, t, 1);
        PoolManager.Preload(slowDownPowerupPickupPrefab, t, 1);


		//parkway sides
		for (int i = 0; i < numParkwaySidesResidential; i++) {
			// Two instances per side-building prefab, since each stretch uses up to four picks
			// spread across these prefabs.
			PoolManager.Preload(ParkwaySideResidentialPrefabs[i], t, 2);
		}
		for (int i = 0; i < numParkwaySidesIndustrial; i++) {
			PoolManager.Preload(ParkwaySideIndustrialPrefabs[i], t, 2);
		}
		for (int i = 0; i < numParkwaySidesPark; i++) {
			PoolManager.Preload(ParkwaySideParkPrefabs[i], t, 2);
		}

		//vehicles
        PoolManager.Preload(policeCarPrefab, t, 1);
        // A single instance is preloaded per vehicle prefab in this group.
        PoolManager.Preload(policeBikePrefab, t, 1);
        PoolManager.Preload(vehicleDeliveryVanPrefab, t, 1);
        PoolManager.Preload(vehicleCementTruckPrefab, t, 1);
        PoolManager.Preload(vehicleLargeBoxTruckPrefab, t, 1);
        PoolManager.Preload(vehicleSemiWithRoundTrailerPrefab, t, 1);
        PoolManager.Preload(vehicleTaxiPrefab, t, 1);
        PoolManager.Preload(vehicleSlugBugYellowPrefab, t, 1);
        PoolManager.Preload(vehicleFireTruckPrefab, t, 1);
        PoolManager.Preload(vehicleBusPrefab, t, 1);
        PoolManager.Preload(vehicleStretchedLimoPrefab, t, 1);
        PoolManager.Preload(vehiclePoliceWagonPrefab, t, 1);
        PoolManager.Preload(vehicleCarBluePrefab, t, 1);
        PoolManager.Preload(vehicleCarRedPrefab, t, 1);
        PoolManager.Preload(vehicleCarWhitePrefab, t, 1);
        PoolManager.Preload(vehicleCarTealPrefab, t, 1);
        PoolManager.Preload(vehicleGreenConvertablePrefab, t, 1);
        PoolManager.Preload(vehicleYellowLamboPrefab, t, 1);
        PoolManager.Preload(vehicleSlugBugBluePrefab, t, 1);
        PoolManager.Preload(vehicleTaxiOlderPrefab, t, 1);
        PoolManager.Preload(vehicleOpenBedTruckPrefab, t, 1);

		//mile marker
        PoolManager.Preload(mileMarkerPrefab, t, 2);

		//empty parkway item
		PoolManager.Preload(emptyParkwayItemPrefab, t, 1);

		//got something effect
		PoolManager.Preload(gotSomethingEffectPrefab, t, 6);

		//token
		PoolManager.Preload(tokenPrefab, t, 1);
    }

	/// <summary>
	/// In test mode, copies each test fill into filledParkwaySOs at index 0, 1, 2 and so on, and
	/// records that index in testSoloFills. With three test fills, slots 0 to 2 are replaced and
	/// testSoloFills becomes 0, 1, 2. filledParkwaySOs must be at least as long as the test array
	/// or the copy throws.
	/// </summary>
	private void PopulateTestFillArrayIfNeeded() {
		// With no test fills the method leaves both collections untouched.
		if (testSoloLength > 0) {
			int additionCounter = 0;
			foreach (FilledParkwaySo filledParkwaySo in testSoloFilledParkwaySos) {
				testSoloFills.Add(additionCounter);
				filledParkwaySOs[additionCounter] = filledParkwaySo;
				additionCounter++;
			}
		}
	}

	/// <summary>
	/// Returns the run counters to their start-of-run values; call it before the first stretch of a
	/// new run is populated.
	/// </summary>
	public void ResetSpawnManager() {
		// Zeroing both counters puts the difficulty bands back at the easiest range and makes the
		// side placement treat the next stretch as the first one.
		parkwaysPopulated = 0;
		parkwaysProcessed = 0;
	
		// Two empty stretches at the start of a run, or three if the tutorial has not been
		// completed.
		skipParkwayCount = 2;
		if (!gameManager.HasCompletedTutorial()) {
            skipParkwayCount++;
        }
		// Resetting to 0 means the first fill chosen in the run cannot be index 0, except in test
		// mode.
		lastSpawnedParkwayId = 0;

        // A fresh run never gets the extra slowdown pickup; only ResetForKeepGoing arms it.
        keepGoingPowerupSlowDownNeeded = false;

		// The first sign pair appears on the stretch whose end distance reaches 1000.
		nextDistanceSignLocation = 1000f;
	}

    /// <summary>
    /// Prepares spawning to resume after the player continues a run: two empty stretches, with a
    /// slowdown pickup armed for the second of them. The parkwaysPopulated and parkwaysProcessed
    /// counters are left as they were, so difficulty does not restart.
    /// </summary>
    public void ResetForKeepGoing() {
        // Unlike ResetSpawnManager, this does not add the third skip for an unfinished tutorial.
        skipParkwayCount = 2;
        keepGoingPowerupSlowDownNeeded = true;

        //are we closely before a mileage sign?
        if (gameManager.Distance + 1000f < nextDistanceSignLocation)
        {
            // Steps the sign target back by one kilometre. For example, with Distance 2500 and the
            // next sign at 4000, 3500 < 4000, so the target becomes 3000.
            nextDistanceSignLocation -= 1000f;
        }
    }

    /// <summary>
    /// Maps one fill item type to a prefab and to the kind of extra info that
    /// ProcessExtraInfoAndPut should apply. SPECIFIC types always give the same prefab, except the
    /// speed powerups, which depend on the current speed. Filler types pick at random with Unity's
    /// integer Random.Range, whose upper bound is exclusive.
    /// </summary>
    private ParkwayPrefabGoAndExtraInfoType GetPrefabFromType(FillItemTypes fillItemType) {
		// A new result is built on every call, so the caller can use each one independently.
		var theTypeAndGoToReturn = new ParkwayPrefabGoAndExtraInfoType();
		switch (fillItemType) {
			//objects
			case FillItemTypes.SPECIFIC_CONES :
				// Static obstacles and collectibles use Z_VARIANCE, so the fill's extra number
				// becomes a random z jitter.
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = conePrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_BARRELS:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = barrelsPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_CROWN:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = crownPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_GRATE:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = gratePrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_GOLD_BAR:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = goldBarPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_BOOM_GATE:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = boomGatePrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_BUSH_SMALL:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = bushSmallPrefab;
				return theTypeAndGoToReturn;

			//vehicles
			case FillItemTypes.SPECIFIC_VEHICLE_POLICE_CAR:
				// Vehicle types use SPEED_VEHICLE, so the fill's extra number becomes the
				// vehicle's speed.
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = policeCarPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_CAR_BLUE:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleCarBluePrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_CAR_RED:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleCarRedPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_CAR_WHITE:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleCarWhitePrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_CAR_TEAL:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleCarTealPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_GREEN_CONVERTABLE:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleGreenConvertablePrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_YELLOW_LAMBO:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleYellowLamboPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_SLUG_BUG_BLUE:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleSlugBugBluePrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_TAXI_OLDER:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleTaxiOlderPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_OPEN_BED_TRUCK:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleOpenBedTruckPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_VEHICLE_LARGE_BOX_TRUCK:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleLargeBoxTruckPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_SEMI_WITH_ROUND_TRAILER:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleSemiWithRoundTrailerPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_TAXI:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleTaxiPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_SLUG_BUG_YELLOW:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleSlugBugYellowPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_FIRE_TRUCK:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleFireTruckPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_BUS:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleBusPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_STRETCHED_LIMO:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleStretchedLimoPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_POLICE_WAGON:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehiclePoliceWagonPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_DELIVERY_VAN:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleDeliveryVanPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_CEMENT_TRUCK:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = vehicleCementTruckPrefab;
				return theTypeAndGoToReturn;

			case FillItemTypes.SPECIFIC_TREE_LARGE:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = treeLargePrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_BUSH_MEDIUM:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = bushMediumPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_VEHICLE_POLICE_BIKE:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				theTypeAndGoToReturn.Prefab = policeBikePrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_SILVER_COIN:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = silverCoinPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_BIG_BAG_O_COINS:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = bigBagCoinsPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_TREE_NORMAL:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = treeNormalPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_BARRIER_WITH_LIGHT:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = woodBarrierWithLightPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_SPIKES:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = spikesPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_FLOWERS1:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = flowers1Prefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_FLOWERS2:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = flowers2Prefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_GOLD_COIN:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = goldCoinPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_SILVER_BAR:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = silverBarPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_DIAMOND:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = diamondPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_GOLD_RING:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = goldRingPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_BLUE_GEM:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = blueGemPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_GOLD_CUP:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = goldCupPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_SILVER_CHALICE:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = silverChalicePrefab;
				return theTypeAndGoToReturn;

			//shop item pickups
			case FillItemTypes.SPECIFIC_TOKEN:
				// Pickups use PERCENTAGE_CHANCE, so the fill's extra number is the chance, from 0
				// to 100, that the item appears at all.
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE;
				theTypeAndGoToReturn.Prefab = tokenPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_POWERUP_SHIELD:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE;
				theTypeAndGoToReturn.Prefab = shieldPowerupPickupPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_POWERUP_MAGENET:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE;
				theTypeAndGoToReturn.Prefab = magnetPowerupPickupPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_POWERUP_MULTIPLIER:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE;
				theTypeAndGoToReturn.Prefab = multiplierPowerupPickupPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_POWERUP_SPEEDUP:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE;
				// At or above maximum speed a speed-up pickup would do nothing, so the empty
				// placeholder is spawned in its place; the chance roll still applies to it.
				theTypeAndGoToReturn.Prefab = gameManager.CurrentSpeed < gameManager.GetMaxSpeed() ? speedUpPowerupPickupPrefab : emptyParkwayItemPrefab;
				return theTypeAndGoToReturn;
			case FillItemTypes.SPECIFIC_POWERUP_SLOWDOWN:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE;
				// Likewise, at or below minimum speed a slowdown pickup is swapped for the empty
				// placeholder.
				theTypeAndGoToReturn.Prefab = gameManager.CurrentSpeed > gameManager.GetMinSpeed() ? slowDownPowerupPickupPrefab : emptyParkwayItemPrefab;
				return theTypeAndGoToReturn;

			//These are generic time fillers
			case FillItemTypes.SPECIFIC_RUDY_PING_PONG:
				// The fill's extra number is passed to the mover's Init as its speed.
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.RUDY_SPEED_BACK_AND_FORTH;
				theTypeAndGoToReturn.Prefab = rudyPingPongPrefab;
				return theTypeAndGoToReturn;

			//End of Specifics - : - : - : - : - : - : - : - : - : - : - : - :Fillers Begin

			case FillItemTypes.ROAD_HIGH:
				// Range(0, 3) gives 0, 1 or 2, so grate, lit barrier and barrels each come up one
				// time in three.
				int prefabType = Random.Range(0, 3);
				if (prefabType == 0) {
					theTypeAndGoToReturn.Prefab = gratePrefab;
				} else if (prefabType == 1) {
					theTypeAndGoToReturn.Prefab = woodBarrierWithLightPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = barrelsPrefab;
				}

				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.ROAD_SLIDE:
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				theTypeAndGoToReturn.Prefab = boomGatePrefab;
				return theTypeAndGoToReturn;

			case FillItemTypes.ROAD_NORMAL:
				int roadNormalPrefabType = Random.Range(0, 3);
				if (roadNormalPrefabType == 0) {
					theTypeAndGoToReturn.Prefab = gratePrefab;
				} else if (roadNormalPrefabType == 1) {
					theTypeAndGoToReturn.Prefab = woodBarrierWithLightPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = barrelsPrefab;
				}

				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.ROAD_ANY:
				// Range(0, 9) gives 0 to 8, and both 3 and the fall-through for 7 and 8 yield a
				// cone, so cones come up three times in nine and every other prefab once in nine.
				int anyRoadPrefabType = Random.Range(0, 9);
				if (anyRoadPrefabType == 0) {
					theTypeAndGoToReturn.Prefab = gratePrefab;
				} else if (anyRoadPrefabType == 1) {
					theTypeAndGoToReturn.Prefab = policeBikePrefab;
				} else if (anyRoadPrefabType == 2) {
					theTypeAndGoToReturn.Prefab = boomGatePrefab;
				} else if (anyRoadPrefabType == 3) {
					theTypeAndGoToReturn.Prefab = conePrefab;
				} else if (anyRoadPrefabType == 4) {
					theTypeAndGoToReturn.Prefab = woodBarrierWithLightPrefab;
				} else if (anyRoadPrefabType == 5) {
					theTypeAndGoToReturn.Prefab = spikesPrefab;
				} else if (anyRoadPrefabType == 6) {
					theTypeAndGoToReturn.Prefab = barrelsPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = conePrefab;
				}

				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.ROAD_JUMPABLE:
				// Range(0, 5) gives 0 to 4: 0 is the police bike, 1 and 2 are cones, and 3 and 4
				// fall through to spikes. Cones and spikes each come up two times in five, the
				// bike one in five.
				int JumpablePrefabType = Random.Range(0, 5);
				if (JumpablePrefabType == 0) {
					theTypeAndGoToReturn.Prefab = policeBikePrefab;
				} else if (JumpablePrefabType == 1) {
					theTypeAndGoToReturn.Prefab = conePrefab;
				} else if (JumpablePrefabType == 2) {
					theTypeAndGoToReturn.Prefab = conePrefab;
				} else {
					theTypeAndGoToReturn.Prefab = spikesPrefab;
				}

				// Tagged SPEED_VEHICLE, so the fill's extra number is used as a speed. A prefab
				// without a VehicleController is placed at the exact position with no speed set
				// and no z jitter.
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				return theTypeAndGoToReturn;

			case FillItemTypes.GRASS_HIGH:
				// Values 0 and 1 both give the normal tree, so it comes up two times in three and
				// the large tree one in three.
				int grassHighPrefabType = Random.Range(0, 3);
				if (grassHighPrefabType == 0) {
					theTypeAndGoToReturn.Prefab = treeNormalPrefab;
				} else if (grassHighPrefabType == 1) {
					theTypeAndGoToReturn.Prefab = treeNormalPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = treeLargePrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.GRASS_SLIDE:
				theTypeAndGoToReturn.Prefab = treeLargePrefab;
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.GRASS_NORMAL:
				int grassNormalPrefabType = Random.Range(0, 2);
				if (grassNormalPrefabType == 0) {
					theTypeAndGoToReturn.Prefab = bushMediumPrefab;
				} else if (grassNormalPrefabType == 1) {
					theTypeAndGoToReturn.Prefab = treeLargePrefab;
				} else {
					theTypeAndGoToReturn.Prefab = treeNormalPrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.GRASS_ANY:
				int grassPrefabType = Random.Range(0, 5);
				if (grassPrefabType == 0) {
					theTypeAndGoToReturn.Prefab = bushMediumPrefab;
				} else if (grassPrefabType == 1) {
					theTypeAndGoToReturn.Prefab = treeLargePrefab;
				} else if (grassPrefabType == 2) {
					theTypeAndGoToReturn.Prefab = treeNormalPrefab;
				} else if (grassPrefabType == 3) {
					theTypeAndGoToReturn.Prefab = flowers1Prefab;
				} else if (grassPrefabType == 4) {
					theTypeAndGoToReturn.Prefab = flowers1Prefab;
				}  else {
					theTypeAndGoToReturn.Prefab = bushSmallPrefab;
				}

				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.GRASS_JUMPABLE:
				int jumpableGrassPrefabType = Random.Range(0, 2);
				if (jumpableGrassPrefabType == 0) {
					theTypeAndGoToReturn.Prefab = flowers1Prefab;
				} else if (jumpableGrassPrefabType == 1) {
					theTypeAndGoToReturn.Prefab = flowers2Prefab;
				} else {
					theTypeAndGoToReturn.Prefab = bushSmallPrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.TREASURE_ANY_COIN:
				// Range(0, 2) gives 0 or 1, so gold and silver coins are equally likely.
				int coinTreasurePrefabType = Random.Range(0, 2);
				if (coinTreasurePrefabType == 0) {
					theTypeAndGoToReturn.Prefab = goldCoinPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = silverCoinPrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.TREASURE_ANY_BAR:
				int barTreasurePrefabType = Random.Range(0, 2);
				if (barTreasurePrefabType == 0) {
					theTypeAndGoToReturn.Prefab = goldBarPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = silverBarPrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.TREASURE_ANY_COIN_OR_BAR:
				// One of four coin or bar prefabs, each with a one-in-four chance.
				int anyTreasurePrefabType = Random.Range(0, 4);
				if (anyTreasurePrefabType == 0) {
					theTypeAndGoToReturn.Prefab = goldCoinPrefab;
				} else if (anyTreasurePrefabType == 1) {
					theTypeAndGoToReturn.Prefab = goldBarPrefab;
				} else if (anyTreasurePrefabType == 2) {
					theTypeAndGoToReturn.Prefab = silverCoinPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = silverBarPrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.TREASURE_GOOD:
				int goodTreasurePrefabType = Random.Range(0, 3);
				if (goodTreasurePrefabType == 0) {
					theTypeAndGoToReturn.Prefab = silverChalicePrefab;
				} else if (goodTreasurePrefabType == 1) {
					theTypeAndGoToReturn.Prefab = goldCupPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = blueGemPrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;

			case  FillItemTypes.TREASURE_GREAT:
				int greatTreasurePrefabType = Random.Range(0, 4);
				if (greatTreasurePrefabType == 0) {
					theTypeAndGoToReturn.Prefab = bigBagCoinsPrefab;
				} else if (greatTreasurePrefabType == 1) {
					theTypeAndGoToReturn.Prefab = goldRingPrefab;
				} else if (greatTreasurePrefabType == 2) {
					theTypeAndGoToReturn.Prefab = diamondPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = crownPrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.Z_VARIANCE;
				return theTypeAndGoToReturn;
			
			case FillItemTypes.TREASURE_PERCENT_ANY_COIN:
				// The percent variants choose a prefab the same way as the plain treasure cases.
				// The item only appears if the chance roll in ProcessExtraInfoAndPut succeeds.
				int percentCoinTreasurePrefabType = Random.Range(0, 2);
				if (percentCoinTreasurePrefabType == 1) {
					theTypeAndGoToReturn.Prefab = goldCoinPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = silverCoinPrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.TREASURE_PERCENT_ANY_BAR:
				int percentBarTreasurePrefabType = Random.Range(0, 2);
				if (percentBarTreasurePrefabType == 1) {
					theTypeAndGoToReturn.Prefab = goldBarPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = silverBarPrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.TREASURE_PERCENT_ANY_COIN_OR_BAR:
				// Value 0 falls through to the silver bar, 1 is a gold coin, 2 a gold bar and 3 a
				// silver coin, so each is one in four.
				int percentAnyTreasurePrefabType = Random.Range(0, 4);
				if (percentAnyTreasurePrefabType == 1) {
					theTypeAndGoToReturn.Prefab = goldCoinPrefab;
				} else if (percentAnyTreasurePrefabType == 2) {
					theTypeAndGoToReturn.Prefab = goldBarPrefab;
				} else if (percentAnyTreasurePrefabType == 3) {
					theTypeAndGoToReturn.Prefab = silverCoinPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = silverBarPrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.TREASURE_PERCENT_GOOD:
				int percentGoodTreasurePrefabType = Random.Range(0, 3);
				if (percentGoodTreasurePrefabType == 0) {
					theTypeAndGoToReturn.Prefab = silverChalicePrefab;
				} else if (percentGoodTreasurePrefabType == 1) {
					theTypeAndGoToReturn.Prefab = goldCupPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = blueGemPrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE;
				return theTypeAndGoToReturn;

			case  FillItemTypes.TREASURE_PERCENT_GREAT:
				int percentGreatTreasurePrefabType = Random.Range(0, 4);
				if (percentGreatTreasurePrefabType == 0) {
					theTypeAndGoToReturn.Prefab = bigBagCoinsPrefab;
				} else if (percentGreatTreasurePrefabType == 1) {
					theTypeAndGoToReturn.Prefab = goldRingPrefab;
				} else if (percentGreatTreasurePrefabType == 2) {
					theTypeAndGoToReturn.Prefab = diamondPrefab;
				} else {
					theTypeAndGoToReturn.Prefab = crownPrefab;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.POWERUP_RANDOM:
				// Keeps drawing until it gets a powerup that has an effect at the current speed.
				// Shield, magnet and multiplier are always accepted, so the loop ends once one of
				// them is drawn.
				bool foundOne = false;
				do {
					// Range(0, 5) gives 0 to 4; 0 falls to the default case and yields the
					// slowdown pickup.
					int powerupPrefabType = Random.Range(0, 5);

					// Each draw is assumed good, and the speed checks below undo that for an
					// unusable speed powerup.
					foundOne = true;
					switch (powerupPrefabType) {
						case 1:
							theTypeAndGoToReturn.Prefab = shieldPowerupPickupPrefab;
							break;
						case 2:
							theTypeAndGoToReturn.Prefab = magnetPowerupPickupPrefab;
							break;
						case 3:
							theTypeAndGoToReturn.Prefab = multiplierPowerupPickupPrefab;
							break;
						case 4:
							theTypeAndGoToReturn.Prefab = speedUpPowerupPickupPrefab;
							// At maximum speed a speed-up draw is rejected and the loop draws
							// again, instead of substituting the empty placeholder as the specific
							// case does.
							if (gameManager.CurrentSpeed >= gameManager.GetMaxSpeed()) {
								foundOne = false;
							}
							break;
						default:
							theTypeAndGoToReturn.Prefab = slowDownPowerupPickupPrefab;
							// At minimum speed a slowdown draw is rejected the same way.
							if (gameManager.CurrentSpeed <= gameManager.GetMinSpeed()) {
								foundOne = false;
							}
							break;
					}
				} while (!foundOne);
				
				// Whatever powerup is chosen is still subject to the percentage roll.
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE;
				return theTypeAndGoToReturn;

			case FillItemTypes.VEHICLE_ANY:
				// Range(0, 19) gives 0 to 18. Cases 1 to 18 each name one vehicle and 0 falls to
				// the default blue car, so each of the 19 vehicles is one in 19. The delivery van
				// and police bike are not in this list.
				int anyVehiclePrefabType = Random.Range(0, 19);
				switch (anyVehiclePrefabType) {
					case 1:
						theTypeAndGoToReturn.Prefab = vehicleCementTruckPrefab;
						break;
					case 2:
						theTypeAndGoToReturn.Prefab = policeCarPrefab;
						break;
					case 3:
						theTypeAndGoToReturn.Prefab = vehicleLargeBoxTruckPrefab;
						break;
					case 4:
						theTypeAndGoToReturn.Prefab = vehicleSemiWithRoundTrailerPrefab;
						break;
					case 5:
						theTypeAndGoToReturn.Prefab = vehicleCarRedPrefab;
						break;
					case 6:
						theTypeAndGoToReturn.Prefab = vehicleTaxiPrefab;
						break;
					case 7:
						theTypeAndGoToReturn.Prefab = vehicleSlugBugYellowPrefab;
						break;
					case 8:
						theTypeAndGoToReturn.Prefab = vehicleCarWhitePrefab;
						break;
					case 9:
						theTypeAndGoToReturn.Prefab = vehicleFireTruckPrefab;
						break;
					case 10:
						theTypeAndGoToReturn.Prefab = vehicleBusPrefab;
						break;
					case 11:
						theTypeAndGoToReturn.Prefab = vehicleStretchedLimoPrefab;
						break;
					case 12:
						theTypeAndGoToReturn.Prefab = vehiclePoliceWagonPrefab;
						break;
					case 13:
						theTypeAndGoToReturn.Prefab = vehicleGreenConvertablePrefab;
						break;
					case 14:
						theTypeAndGoToReturn.Prefab = vehicleYellowLamboPrefab;
						break;
					case 15:
						theTypeAndGoToReturn.Prefab = vehicleSlugBugBluePrefab;
						break;
					case 16:
						theTypeAndGoToReturn.Prefab = vehicleTaxiOlderPrefab;
						break;
					case 17:
						theTypeAndGoToReturn.Prefab = vehicleCarTealPrefab;
						break;
					case 18:
						theTypeAndGoToReturn.Prefab = vehicleOpenBedTruckPrefab;
						break;
					default:
						theTypeAndGoToReturn.Prefab = vehicleCarBluePrefab;
						break;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				return theTypeAndGoToReturn;

			case FillItemTypes.VEHICLE_CAR:
				// Range(0, 12) gives 0 to 11, and 0 falls to the default police car, giving twelve
				// equally likely car prefabs.
				int anyCarPrefabType = Random.Range(0, 12);
				switch (anyCarPrefabType) {
					case 1:
						theTypeAndGoToReturn.Prefab = vehicleCarBluePrefab;
						break;
					case 2:
						theTypeAndGoToReturn.Prefab = vehicleCarRedPrefab;
						break;
					case 3:
						theTypeAndGoToReturn.Prefab = vehicleTaxiPrefab;
						break;
					case 4:
						theTypeAndGoToReturn.Prefab = vehicleSlugBugYellowPrefab;
						break;
					case 5:
						theTypeAndGoToReturn.Prefab = vehicleCarWhitePrefab;
						break;
					case 6:
						theTypeAndGoToReturn.Prefab = vehicleStretchedLimoPrefab;
						break;
					case 7:
						theTypeAndGoToReturn.Prefab = vehicleGreenConvertablePrefab;
						break;
					case 8:
						theTypeAndGoToReturn.Prefab = vehicleYellowLamboPrefab;
						break;
					case 9:
						theTypeAndGoToReturn.Prefab = vehicleSlugBugBluePrefab;
						break;
					case 10:
						theTypeAndGoToReturn.Prefab = vehicleTaxiOlderPrefab;
						break;
					case 11:
						theTypeAndGoToReturn.Prefab = vehicleCarTealPrefab;
						break;
					default:
						theTypeAndGoToReturn.Prefab = policeCarPrefab;
						break;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				return theTypeAndGoToReturn;

        // Always the police bike, with no random choice.
        case FillItemTypes.VEHICLE_BIKE:
            theTypeAndGoToReturn.Prefab = policeBikePrefab;
            theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
            return theTypeAndGoToReturn;

			case FillItemTypes.VEHICLE_TRUCK:
				// Range(0, 8) gives 0 to 7, and 0 falls to the default police wagon, giving eight
				// equally likely truck or large-vehicle prefabs.
				int anyTruckPrefabType = Random.Range(0, 8);
				switch (anyTruckPrefabType) {
					case 1:
						theTypeAndGoToReturn.Prefab = vehicleCementTruckPrefab;
						break;
					case 2:
						theTypeAndGoToReturn.Prefab = vehicleDeliveryVanPrefab;
						break;
					case 3:
						theTypeAndGoToReturn.Prefab = vehicleLargeBoxTruckPrefab;
						break;
					case 4:
						theTypeAndGoToReturn.Prefab = vehicleSemiWithRoundTrailerPrefab;
						break;
					case 5:
						theTypeAndGoToReturn.Prefab = vehicleFireTruckPrefab;
						break;
					case 6:
						theTypeAndGoToReturn.Prefab = vehicleBusPrefab;
						break;
					case 7:
						theTypeAndGoToReturn.Prefab = vehicleOpenBedTruckPrefab;
						break;
					default:
						theTypeAndGoToReturn.Prefab = vehiclePoliceWagonPrefab;
						break;
				}
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.SPEED_VEHICLE;
				return theTypeAndGoToReturn;
			// Any type not handled above still spawns a large tree, tagged NONE, so it is placed
			// at the exact position with no jitter, speed or chance.
			default:
				theTypeAndGoToReturn.Prefab = treeLargePrefab;
				theTypeAndGoToReturn.ExtraInfoType = ParkwayItemExtraInfoTypes.NONE;
				return theTypeAndGoToReturn;
		}
	}

	/// <summary>
	/// Spawns the pickup effect at the player's pickup point, parented to this manager rather than
	/// to a parkway, so it does not move with a stretch. Any other effect name does nothing.
	/// </summary>
	public void PutSpawnableEffectOrExtraAtPlayer(SpawnableEffectsAndExtras effectOrExtraName) {
		if (effectOrExtraName == SpawnableEffectsAndExtras.GOT_SOMETHING_EFFECT) {
			PoolManager.Spawn(gotSomethingEffectPrefab, transform, playerPickupSpawnPoint.position, playerPickupSpawnPoint.rotation);
		}
	}

	/// <summary>
	/// Same as the player variant, but at a caller-chosen position and rotation; only
	/// GOT_SOMETHING_EFFECT is handled.
	/// </summary>
	public void PutSpawnableEffectOrExtra(SpawnableEffectsAndExtras effectOrExtraName, Vector3 position, Quaternion rotation) {
		if (effectOrExtraName == SpawnableEffectsAndExtras.GOT_SOMETHING_EFFECT) {
			PoolManager.Spawn(gotSomethingEffectPrefab, transform, position, rotation);
		}
	}

	/// <summary>
	/// Spawns a pooled instance parented under the given stretch, so it moves with that stretch.
	/// </summary>
	private void PutParkwayItem(GameObject thePrefab, Parkway passedParkway, Vector3 position, Quaternion rotation) {
		ParkwayItem parkwayItem = PoolManager.Spawn(thePrefab, passedParkway.transform, position, rotation).GetComponent<ParkwayItem>();
		// Only objects that carry a ParkwayItem are registered with the stretch through AddedItem;
		// others are spawned but not recorded there.
		if (parkwayItem != null) {
			passedParkway.AddedItem(parkwayItem);
		}
	}

	/// <summary>
	/// Same as PutParkwayItem, but hands back the spawned object so the caller can fetch another
	/// component from it, such as a vehicle, mover or mile marker.
	/// </summary>
	private GameObject PutParkwayItemAndReturnObject(GameObject thePrefab, Parkway passedParkway, Vector3 position, Quaternion rotation) {
		GameObject returnObject = PoolManager.Spawn(thePrefab, passedParkway.transform, position, rotation);
		ParkwayItem parkwayItem = returnObject.GetComponent<ParkwayItem>();
		if (parkwayItem != null) {
			passedParkway.AddedItem(parkwayItem);
		}
		return returnObject;
	}

	/// <summary>
	/// Places side buildings, rotated -90 degrees about y on the negative-x side and 90 degrees on
	/// the positive-x side. The layout depends on parkwaysProcessed, which PopulateParkwayItems
	/// increments only after this runs, so the value seen here is the number of stretches handled
	/// before this one.
	/// </summary>
	private void PopulateParkwaySides(Parkway passedParkway) {
		// On the very first stretch, the positive-x slot at z = 96 is left empty.
		if (parkwaysProcessed == 0) {
			PutParkwayItem(ParkwaySideResidentialPrefabs[Random.Range(0, numParkwaySidesResidential)], passedParkway, new Vector3(-16f, 0f, 32f), Quaternion.Euler(0f, -90f, 0f));
			PutParkwayItem(ParkwaySideResidentialPrefabs[Random.Range(0, numParkwaySidesResidential)], passedParkway, new Vector3(16f, 0f, 32f), Quaternion.Euler(0f, 90f, 0f));
			PutParkwayItem(ParkwaySideResidentialPrefabs[Random.Range(0, numParkwaySidesResidential)], passedParkway, new Vector3(-16f, 0f, 96f), Quaternion.Euler(0f, -90f, 0f));
		
		} else if (parkwaysProcessed == 1) {
			// On the second stretch, the title piece takes the positive-x side at z = 0 in place
			// of the usual z = 32 building; the other three slots get random residential
			// buildings.
			PutParkwayItem(ParkwaySideResidentialPrefabs[Random.Range(0, numParkwaySidesResidential)], passedParkway, new Vector3(-16f, 0f, 32f), Quaternion.Euler(0f, -90f, 0f));
			PutParkwayItem(ParkwayStartingTitleSidePrefab, passedParkway, new Vector3(16f, 0f, 0f), Quaternion.Euler(0f, 90f, 0f));
			PutParkwayItem(ParkwaySideResidentialPrefabs[Random.Range(0, numParkwaySidesResidential)], passedParkway, new Vector3(-16f, 0f, 96f), Quaternion.Euler(0f, -90f, 0f));
			PutParkwayItem(ParkwaySideResidentialPrefabs[Random.Range(0, numParkwaySidesResidential)], passedParkway, new Vector3(16f, 0f, 96f), Quaternion.Euler(0f, 90f, 0f));
		
		} else {
			// Every later stretch gets four random residential buildings. Only the residential
			// array is used here; the industrial and park arrays are only preloaded.
			PutParkwayItem(ParkwaySideResidentialPrefabs[Random.Range(0, numParkwaySidesResidential)], passedParkway, new Vector3(-16f, 0f, 32f), Quaternion.Euler(0f, -90f, 0f));
			PutParkwayItem(ParkwaySideResidentialPrefabs[Random.Range(0, numParkwaySidesResidential)], passedParkway, new Vector3(16f, 0f, 32f), Quaternion.Euler(0f, 90f, 0f));
			PutParkwayItem(ParkwaySideResidentialPrefabs[Random.Range(0, numParkwaySidesResidential)], passedParkway, new Vector3(-16f, 0f, 96f), Quaternion.Euler(0f, -90f, 0f));
			PutParkwayItem(ParkwaySideResidentialPrefabs[Random.Range(0, numParkwaySidesResidential)], passedParkway, new Vector3(16f, 0f, 96f), Quaternion.Euler(0f, 90f, 0f));
		}
	}

	/// <summary>
	/// Entry point for normal play: call once per new stretch, in order. Sides are placed first,
	/// then lane items (which advance the counters), then signs, which compare against the
	/// stretch's end distance.
	/// </summary>
	public void PopulateParkwayItemsAndSides(Parkway passedParkway) {
		// The first three stretches handled, where parkwaysProcessed is 0, 1 or 2, always show
		// grass.
		if (parkwaysProcessed < 3) {
			passedParkway.ForceEnableGrass();
		}
		// Must come before PopulateParkwayItems, because that call increments parkwaysProcessed,
		// which this method reads.
		PopulateParkwaySides(passedParkway);
		PopulateParkwayItems(passedParkway);
		PopulateParkwayMileageSigns(passedParkway);
	}

	/// <summary>
	/// Places sides and forces grass for a tutorial stretch without touching parkwaysProcessed, so
	/// repeated tutorial calls all see the same side layout until normal population advances the
	/// count.
	/// </summary>
	public void TutorialPopulateSides(Parkway passedParkway) {
		PopulateParkwaySides(passedParkway);
		passedParkway.ForceEnableGrass();
	}

	/// <summary>
	/// Puts a fixed layout on the stretch for the given tutorial step. Obstacles stand at z = 95 in
	/// the three lanes x = -4, 0 and 4, and the objective at z = 97, just past them in the middle.
	/// Steps not listed get nothing.
	/// </summary>
	public void TutorialPopulateLastEmptyParkway(Parkway parkwayToUse, TutorialSteps currentTutorialStep) {
		switch (currentTutorialStep) {
			// The middle and the x = 4 lane are blocked, so only the x = -4 lane is open.
			case TutorialSteps.MOVE_LEFT:
				PutParkwayItem(bushMediumPrefab, parkwayToUse, new Vector3(0f, 0f, 95f), quatIdentity);
				PutParkwayItem(woodBarrierWithLightPrefab, parkwayToUse, new Vector3(RightLaneSpawnPos, 0f, 95f), quatIdentity);
				PutParkwayItem(tutorialObjective, parkwayToUse, new Vector3(0f, 0f, 97f), quatIdentity);
				break;
			// Both outer lanes are blocked, so only the middle lane is open.
			case TutorialSteps.MOVE_RIGHT:
				PutParkwayItem(woodBarrierWithLightPrefab, parkwayToUse, new Vector3(LeftLaneSpawnPos, 0f, 95f), quatIdentity);
				PutParkwayItem(woodBarrierWithLightPrefab, parkwayToUse, new Vector3(RightLaneSpawnPos, 0f, 95f), quatIdentity);
				PutParkwayItem(tutorialObjective, parkwayToUse, new Vector3(0f, 0f, 97f), quatIdentity);
				break;
			// All three lanes hold a low obstacle, so the player cannot dodge past by changing
			// lanes.
			case TutorialSteps.JUMP:
				PutParkwayItem(flowers2Prefab, parkwayToUse, new Vector3(0f, 0f, 95f), quatIdentity);
				PutParkwayItem(spikesPrefab, parkwayToUse, new Vector3(LeftLaneSpawnPos, 0f, 95f), quatIdentity);
				PutParkwayItem(policeBikePrefab, parkwayToUse, new Vector3(RightLaneSpawnPos, 0f, 95f), quatIdentity);
				PutParkwayItem(tutorialObjective, parkwayToUse, new Vector3(0f, 0f, 97f), quatIdentity);
				break;
			// A boom gate in every lane, so no lane change avoids it.
			case TutorialSteps.SLIDE:
				PutParkwayItem(boomGatePrefab, parkwayToUse, new Vector3(0f, 0f, 95f), quatIdentity);
				PutParkwayItem(boomGatePrefab, parkwayToUse, new Vector3(LeftLaneSpawnPos, 0f, 95f), quatIdentity);
				PutParkwayItem(boomGatePrefab, parkwayToUse, new Vector3(RightLaneSpawnPos, 0f, 95f), quatIdentity);
				PutParkwayItem(tutorialObjective, parkwayToUse, new Vector3(0f, 0f, 97f), quatIdentity);
				break;
			// After the final step, only the objective is placed, at z = -70, with no obstacles.
			case TutorialSteps.COMPLETED:
				PutParkwayItem(tutorialObjective, parkwayToUse, new Vector3(0f, 0f, -70f), quatIdentity);
				break;
		}
	}

	/// <summary>
	/// Places a pair of mile markers, one on each side at x = 6 and x = -6, on the stretch whose
	/// end distance first reaches the next sign location. At most one pair is placed per call,
	/// because the target moves up by only 1000 each time.
	/// </summary>
	private void PopulateParkwayMileageSigns(Parkway passedParkway) {
		float parkwayEndDistanceMeters = passedParkway.GameDistanceEndMeters;
		// Stretches that end before the target get no signs and leave the target unchanged.
		if (parkwayEndDistanceMeters >=  nextDistanceSignLocation) {
			// Invariant culture keeps the dot as the decimal separator on any locale. For example,
			// a target of 2000 becomes "2", and a target of 1500 after a keep-going step becomes
			// "1.5".
			string mileageNumberString = (nextDistanceSignLocation / 1000f).ToString(CultureInfo.InvariantCulture);
			// Works back from the stretch's end to where the target distance falls on it. For
			// example, with a length of 100, an end of 2030 and a target of 2000, the overshoot is
			// 30 and the signs go at z = 70.
			float signsZPos = parkwayLength - (parkwayEndDistanceMeters - nextDistanceSignLocation);

			// The text is set only if the spawned marker has a MileMarkerController; otherwise the
			// sign is placed without a label.
			MileMarkerController mileMarkerController = PutParkwayItemAndReturnObject(mileMarkerPrefab, passedParkway, new Vector3(6f, 0f, signsZPos), Quaternion.identity).GetComponent<MileMarkerController>();
			if (mileMarkerController != null) {
				mileMarkerController.SetText(mileageNumberString);
			}

			// The second sign repeats the first on the opposite side with the same label.
			mileMarkerController = PutParkwayItemAndReturnObject(mileMarkerPrefab, passedParkway, new Vector3(-6f, 0f, signsZPos), Quaternion.identity).GetComponent<MileMarkerController>();
			if (mileMarkerController != null) {
				mileMarkerController.SetText(mileageNumberString);
			}

			// Advancing after placing the pair makes sure each kilometre is signed at most once
			// per run.
			nextDistanceSignLocation += 1000f;
		}
	}

	/// <summary>
	/// Places one lane item at x = theSideX and uses the fill's extra number according to the kind
	/// chosen by GetPrefabFromType. The number is a z jitter, a vehicle speed, a percent chance or
	/// a mover speed, and any other kind places the item exactly.
	/// </summary>
	private void ProcessExtraInfoAndPut(Parkway passedParkway, float theSideX, ParkwayPrefabGoAndExtraInfoType goAndExtraInfoType, float thePosition, float extraInfo) {
		if (goAndExtraInfoType.ExtraInfoType == ParkwayItemExtraInfoTypes.Z_VARIANCE) {
			// Float Random.Range includes both ends. An item at 40 with extra info 3 lands between
			// 37 and 43, and extra info 0 places it exactly at 40.
			float zVariance = Random.Range(-extraInfo, extraInfo);
			PutParkwayItem(goAndExtraInfoType.Prefab, passedParkway, new Vector3(theSideX, 0f, (thePosition + zVariance)), quatIdentity);
		} else if (goAndExtraInfoType.ExtraInfoType == ParkwayItemExtraInfoTypes.SPEED_VEHICLE) {
			// Speed is negated so vehicles travel back along -Z toward the player.
			float carSpeed = extraInfo * -1f;
			// The speed is applied only if the spawned object has a VehicleController.
			VehicleController vehicleController = PutParkwayItemAndReturnObject(goAndExtraInfoType.Prefab, passedParkway, new Vector3(theSideX, 0f, thePosition), quatIdentity).GetComponent<VehicleController>();
			if (vehicleController != null) {
				vehicleController.SetCarSpeed(carSpeed);
			}
		} else if (goAndExtraInfoType.ExtraInfoType == ParkwayItemExtraInfoTypes.PERCENTAGE_CHANCE) {
			// A value of 25 gives about a one-in-four chance. A value of 100 or more always
			// spawns, and a value of 0 almost never does, since the inclusive float roll must land
			// exactly on 0.
			float percentageChance = extraInfo;
			// When the roll fails, nothing is spawned and nothing is added to the stretch.
			if (Random.Range(0f,100f) <= percentageChance) {
				PutParkwayItem(goAndExtraInfoType.Prefab, passedParkway, new Vector3(theSideX, 0f, thePosition), quatIdentity);
			}
		} else if (goAndExtraInfoType.ExtraInfoType == ParkwayItemExtraInfoTypes.RUDY_SPEED_BACK_AND_FORTH) {
			// The mover is initialised only if the spawned object has a RudyMoveBackAndForthLocal
			// component.
			float rudySpeed = extraInfo;
			RudyMoveBackAndForthLocal rudyMoveBackAndForth = PutParkwayItemAndReturnObject(goAndExtraInfoType.Prefab, passedParkway, new Vector3(theSideX, 0f, thePosition), quatIdentity).GetComponent<RudyMoveBackAndForthLocal>();
			if (rudyMoveBackAndForth != null) {
				rudyMoveBackAndForth.Init(rudySpeed);
			}
		} else {
			// NONE kind, as produced by the default case: placed at the exact position with
			// nothing else set.
			PutParkwayItem(goAndExtraInfoType.Prefab, passedParkway, new Vector3(theSideX, 0f, thePosition), quatIdentity);
		}
	}

	/// <summary>
	/// Either leaves the stretch empty while skips remain, or picks a fill asset and places its
	/// lane items. The outer lanes may be swapped at random, and the middle-lane list used matches
	/// the stretch's MiddleType.
	/// </summary>
	private void PopulateParkwayItems(Parkway passedParkway) {

		// Set first so a skipped stretch carries the "Empty" label unless the keep-going case
		// below replaces it.
		passedParkway.FilledParkwaySoNameInfo = "Empty";

		//we do this at the start of the game, let the player orient and such
		if (skipParkwayCount > 0) {
            // Fires only on the last skipped stretch after a keep-going, placing a slowdown pickup
            // in the middle lane at z = 44 and disarming the flag, so it happens once.
            if (skipParkwayCount == 1 && keepGoingPowerupSlowDownNeeded) {
                PutParkwayItem(slowDownPowerupPickupPrefab, passedParkway, new Vector3(0f, 0f, 44), quatIdentity);
                keepGoingPowerupSlowDownNeeded = false;
                passedParkway.FilledParkwaySoNameInfo = parkwaysPopulated + " - Empty except keep going slow down";
            }
            // Skipped stretches still advance parkwaysProcessed, so side layouts and grass forcing
            // keep counting, but not parkwaysPopulated, so difficulty does not rise.
            parkwaysProcessed++;
            skipParkwayCount--;
            return;
		}

		// From here the stretch is filled, so both counters move. For example, the first filled
		// stretch of a run sees parkwaysPopulated = 1.
		parkwaysProcessed++;
		parkwaysPopulated++;

		// Starts at 0 and is overwritten by the picking loop before use.
		int filledParkwaySOId = 0;
		bool leftSideIsOpposite = false;

		bool foundOne = false;
		// The loop ends only when the picked index differs from lastSpawnedParkwayId, so a band
		// holding a single index equal to the last one would loop forever.
		while (!foundOne) {
			// In test mode the pick comes only from the copied test indices, and foundOne is set
			// straight away, so the same test fill may repeat on consecutive stretches.
			if (testSoloLength > 0) {
				// Integer Range with an exclusive upper bound gives every stored index an equal
				// chance.
				filledParkwaySOId = testSoloFills[Random.Range(0, (testSoloFills.Count))];
				foundOne = true;
			} else {
				//blend normal and hard
				if (parkwaysPopulated < 5) {
					// The first four filled stretches, with parkwaysPopulated from 1 to 4, draw
					// from indices 0 to 14.
					filledParkwaySOId = Random.Range(0,(15));
				} else if (parkwaysPopulated < 10) {
					// Filled stretches 5 to 9 draw from 5 to 29, overlapping the easy band.
					filledParkwaySOId = Random.Range(5,(30));
				} else {	
					// From the tenth filled stretch on, any index from 10 to the last asset can be
					// drawn.
					filledParkwaySOId = Random.Range(10,(filledParkwaySOsLength));
				}
			}

			//don't allow the same fill to spawn right next to each other
			if (lastSpawnedParkwayId != filledParkwaySOId) {
				// Outside test mode a draw equal to the previous fill is rejected and the loop
				// draws again.
				if (!foundOne) {
					foundOne = true;
				}
			}
		}
		// Recorded so the next filled stretch avoids this index.
		lastSpawnedParkwayId = filledParkwaySOId;

		// The chosen fill decides whether this stretch may be mirrored.
		if (filledParkwaySOs[filledParkwaySOId].StaticSides == false) {
			// A fill not marked as having static sides is mirrored half the time; Range(0, 2)
			// gives 0 or 1.
			if (Random.Range(0, 2) == 1) {
				leftSideIsOpposite = true;
			}
		}

		// The fill's name and number are stored on the stretch for the hit report; placement does
		// not read them back.
		passedParkway.FilledParkwaySoNameInfo = filledParkwaySOs[filledParkwaySOId].name;
		// The number stored is the count of filled stretches so far, not the stretch's position
		// among all stretches handled.
		passedParkway.FilledParkwayNumberInfo = parkwaysPopulated;

		// Lane one normally goes to x = 4 and lane two to x = -4; mirroring swaps them.
		float theActualSide;

		// Chooses the side for the asset's first outside lane.
		if (leftSideIsOpposite) {
			theActualSide = LeftLaneSpawnPos;
		} else {
			theActualSide = RightLaneSpawnPos;
		}
		// The positions and extra-info arrays are read at the same index as the objects array, so
		// each must be at least as long as it.
		for (int i = 0; i < filledParkwaySOs[filledParkwaySOId].LaneOutsideOneObjects.Length; i++) {
			ProcessExtraInfoAndPut(passedParkway, theActualSide, GetPrefabFromType(filledParkwaySOs[filledParkwaySOId].LaneOutsideOneObjects[i]), filledParkwaySOs[filledParkwaySOId].LaneOutsideOnePositions[i], filledParkwaySOs[filledParkwaySOId].LaneOutsideOneExtraInfo[i]);
		}

		// The second outside lane always takes whichever side the first did not.
		if (leftSideIsOpposite) {
			theActualSide = RightLaneSpawnPos;
		} else {
			theActualSide = LeftLaneSpawnPos;
		}
		// Same parallel-array rule as the first lane, for the second outside lane's lists.
		for (int i = 0; i < filledParkwaySOs[filledParkwaySOId].LaneOutsideTwoObjects.Length; i++) {
			ProcessExtraInfoAndPut(passedParkway, theActualSide, GetPrefabFromType(filledParkwaySOs[filledParkwaySOId].LaneOutsideTwoObjects[i]), filledParkwaySOs[filledParkwaySOId].LaneOutsideTwoPositions[i], filledParkwaySOs[filledParkwaySOId].LaneOutsideTwoExtraInfo[i]);
		}

		//Middle - always
		if (passedParkway.MiddleType == MiddleTypes.GRASS) {
			// A grass middle uses the asset's grass lists at x = 0.
			for (int i = 0; i < filledParkwaySOs[filledParkwaySOId].MiddleGrassObjects.Length; i++) {
				ProcessExtraInfoAndPut(passedParkway, 0f, GetPrefabFromType(filledParkwaySOs[filledParkwaySOId].MiddleGrassObjects[i]), filledParkwaySOs[filledParkwaySOId].MiddleGrassPositions[i], filledParkwaySOs[filledParkwaySOId].MiddleGrassExtraInfo[i]);
			}
		} else if (passedParkway.MiddleType == MiddleTypes.ROAD) {
			// A road middle uses the road lists instead; a stretch with any other MiddleType gets
			// no middle-lane items.
			for (int i = 0; i < filledParkwaySOs[filledParkwaySOId].MiddleRoadObjects.Length; i++) {
				ProcessExtraInfoAndPut(passedParkway, 0f, GetPrefabFromType(filledParkwaySOs[filledParkwaySOId].MiddleRoadObjects[i]), filledParkwaySOs[filledParkwaySOId].MiddleRoadPositions[i], filledParkwaySOs[filledParkwaySOId].MiddleRoadExtraInfo[i]);
			}
		}
	}
}
