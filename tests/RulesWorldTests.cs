/*
 * Each fact reaches into private manager fields to check how the world of a run behaves: powerup
 * levels and costs, which fill a parkway stretch gets and whether it is mirrored, reuse of pooled
 * effects, the magnet's pull, and up-lane traffic and van doors. Most facts change a manager
 * directly, advance the game with waits, and then read positions, flags and field values. A few
 * cases are placed by hand, such as a coin's position, a magnet's remaining time or a vehicle
 * manager's settings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Rules the world of a run rests on: powerup levels, the fill choice and mirroring, the pool, the magnet, traffic.</summary>
public class RulesWorldTests
{
    /// <summary>
    /// Reads a non-public instance field by name and casts it to T. An unknown name makes GetField
    /// return null, so GetValue throws NullReferenceException; a field of another type throws
    /// InvalidCastException.
    /// </summary>
    static T Field<T>(object o, string name) =>
        (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    [Fact]
    public void PowerupDurationsGrowFiveSecondsAndCostsDoublePerLevelCappedAtFive()
    {
        // The saved multiplier level of 9 is above the cap. The 100 tokens would pay for any
        // upgrade, so a refused upgrade cannot be put down to a lack of tokens.
        using var game = new Game("Tokens", 100, "PowerupMultiplierLevel", 9);
        PowerupManager powerups = PowerupManager.Instance;
        PowerupHandlerSo[] handlers = Field<PowerupHandlerSo[]>(powerups, "allPowerupHandlers");
        // Picks the powerup up, reads its handler's remaining time right away, then resets all
        // powerups so the next pick starts clean.
        float Duration(PowerupTypes type)
        {
            powerups.PowerupPickedUp(type);
            float time = handlers.Single(h => h.PowerupType == type).TimeRemaining;
            powerups.ResetForNewGame();
            return time;
        }

        for (int level = 1; level <= 5; level++)
        {
            // Level n costs 2 << n, for example 4 at level 1, 8 at level 2 and 32 at level 4, and
            // 0 at level 5, where no upgrade is left. Duration is 10 + 5n seconds, from 15 s up to
            // 35 s.
            Assert.Equal((level, level < 5 ? 2 << level : 0), (powerups.GetShieldLevel(), powerups.GetShieldUpgradeAmount()));
            Assert.Equal(10f + 5f * level, Duration(PowerupTypes.SHIELD));
            powerups.UpgradeShield();
        }

        // The fifth UpgradeShield call, made at level 5, leaves the level at 5.
        Assert.Equal((5, 0, 35f), (powerups.GetShieldLevel(), powerups.GetShieldUpgradeAmount(), Duration(PowerupTypes.SHIELD)));
        // The saved multiplier level of 9 is reported as the cap, 5.
        Assert.Equal((5, 0, 35f), (powerups.GetMultiplierLevel(), powerups.GetMultiplierUpgradeAmount(), Duration(PowerupTypes.MULTIPLIER)));
        // The magnet was never upgraded: level 1, cost 4, 15 s.
        Assert.Equal((1, 4, 15f), (powerups.GetMagnetLevel(), powerups.GetMagnetUpgradeAmount(), Duration(PowerupTypes.MAGNET)));

        // At the cap, the shop shows no upgrade cost and tapping the button takes no tokens.
        game.Do("tap CanvasControllerMainMenu.ShopButton", "wait 1", "tap CanvasControllerShop.ButtonUpgradeMultiplier");
        Assert.Null(game.Text("MultiplierUpgradeCost"));
        Assert.Equal("100", game.Text("Tokens"));
    }

    /// <summary>
    /// Refills one stretch many times: after the empty ones, no fill follows itself, fills come from
    /// the band for the stretch count, and only fills without StaticSides are ever mirrored.
    /// </summary>
    [Fact]
    public void FillsNeverRepeatKeepToTheirBandsAndStaticSidesAreNeverMirrored()
    {
        using var game = new Game("TutorialCompleted", true);
        FilledParkwaySo[] fills = Field<FilledParkwaySo[]>(SpawnManager.Instance, "filledParkwaySOs");
        Parkway stretch = ParkwayManager.Instance.GetParkwayById(2);
        string last = null;
        var seen = new HashSet<int>();
        int flips = 0, straight = 0;
        // Runs 320 refills in eight rounds of 40. Each round starts with ResetSpawnManager and
        // clears last, because the reset restarts the count and forgets the previous fill.
        for (int n = 0; n < 320; n++)
        {
            int draw = n % 40;
            if (draw == 0)
            {
                SpawnManager.Instance.ResetSpawnManager();
                last = null;
            }

            stretch.ResetForNew();
            // The first two refills of a round are empty. From the third refill on,
            // FilledParkwayNumberInfo counts filled stretches from 1, which is draw - 1.
            if (draw < 2)
            {
                Assert.Equal("Empty", stretch.FilledParkwaySoNameInfo);
                continue;
            }

            int id = System.Array.FindIndex(fills, f => f.name == stretch.FilledParkwaySoNameInfo);
            int count = stretch.FilledParkwayNumberInfo;
            Assert.Equal(draw - 1, count);
            // Bands by count: below 5 uses fills 0 to 14, below 10 uses 5 to 29, and from 10 on
            // any fill. For example, count 7 must pick an index from 5 to 29.
            Assert.InRange(id, count < 5 ? 0 : count < 10 ? 5 : 10, count < 5 ? 14 : count < 10 ? 29 : fills.Length - 1);
            Assert.NotEqual(last, stretch.FilledParkwaySoNameInfo);
            last = stretch.FilledParkwaySoNameInfo;
            seen.Add(id);

            FilledParkwaySo fill = fills[id];
            // Mirroring is only judged when the two outer lanes differ in object count, because
            // otherwise both orientations look alike. Fills whose outer lanes hold percent, token
            // or powerup items are skipped as well.
            if (fill.LaneOutsideOneObjects.Concat(fill.LaneOutsideTwoObjects).Any(t => t.ToString().Contains("PERCENT") || t.ToString().Contains("TOKEN") || t.ToString().Contains("POWERUP"))
                || fill.LaneOutsideOneObjects.Length == fill.LaneOutsideTwoObjects.Length)
            {
                continue;
            }

            // Collects the local x of each direct child that carries a ParkwayItem. The outer
            // lanes sit at x = -4 and x = 4.
            var xs = stretch.GetComponentsInChildren<ParkwayItem>().Select(i => i.transform).Where(t => t.parent == stretch.transform).Distinct().Select(t => t.localPosition.x).ToList();
            // Unmirrored, the first outer list sits at x = 4. If x = -4 holds as many objects as
            // that list, the sides were swapped.
            bool flipped = xs.Count(x => x == -4f) == fill.LaneOutsideOneObjects.Length;
            Assert.Equal(flipped ? fill.LaneOutsideTwoObjects.Length : fill.LaneOutsideOneObjects.Length, xs.Count(x => x == 4f));
            Assert.False(fill.StaticSides && flipped, fill.name + " is mirrored");
            if (!fill.StaticSides && flipped) flips++;
            if (!fill.StaticSides && !flipped) straight++;
        }

        // Both orientations must occur more than five times among fills that may be mirrored, and
        // every fill index must have been drawn at least once.
        Assert.True(flips > 5 && straight > 5);
        Assert.Equal(fills.Length, seen.Count);
    }

    [Fact]
    public void PoolReusesDespawnedInstancesAndGrowsWhenEmpty()
    {
        using var game = MenuTests.Running();
        // With all false only active effects are found; with true, inactive pooled ones are
        // counted as well.
        DespawnToPoolAfterTime[] Sparkles(bool all = false) => SpawnManager.Instance.GetComponentsInChildren<DespawnToPoolAfterTime>(all);
        int pooled = Sparkles(true).Length;
        Assert.Empty(Sparkles());
        // pooled + 1 spawns are one more than the pool holds, so the pool has to grow by one
        // instance.
        for (int i = 0; i <= pooled; i++)
        {
            SpawnManager.Instance.PutSpawnableEffectOrExtraAtPlayer(SpawnableEffectsAndExtras.GOT_SOMETHING_EFFECT);
        }

        GameObject[] first = Sparkles().Select(s => s.gameObject).ToArray();
        // All spawned effects are live at once and distinct, so the pool grew rather than reusing
        // a live one.
        Assert.Equal(pooled + 1, first.Distinct().Count());
        game.Do("wait 1.5");
        // Every effect is back in the pool within 1.5 s.
        Assert.Empty(Sparkles());

        void Spawn2()
        {
            SpawnManager.Instance.PutSpawnableEffectOrExtraAtPlayer(SpawnableEffectsAndExtras.GOT_SOMETHING_EFFECT);
            SpawnManager.Instance.PutSpawnableEffectOrExtraAtPlayer(SpawnableEffectsAndExtras.GOT_SOMETHING_EFFECT);
        }

        Spawn2();
        GameObject[] again = Sparkles().Select(s => s.gameObject).ToArray();
        Assert.Equal(2, again.Distinct().Count());
        // Both reused instances come from the first batch, so no new object was made.
        Assert.Subset(first.ToHashSet(), again.ToHashSet());

        // Despawning the same object twice must not put it in the pool twice. After the next two
        // spawns, with one earlier effect still live, there are three distinct active effects and
        // the total stays at pooled + 1.
        PoolManager.Despawn(again[0]);
        PoolManager.Despawn(again[0]);
        Spawn2();
        Assert.Equal(3, Sparkles().Select(s => s.gameObject).Distinct().Count());
        Assert.Equal(pooled + 1, Sparkles(true).Length);
    }

    [Fact]
    public void MagnetPassesOverCollectedCoinsAndPullsTheRest()
    {
        using var game = MenuTests.Running();
        // Non-token coins not yet collected. The first one is collected by hand, and the last one
        // is left for the magnet.
        ParkwayCollectable[] coins = Object.FindObjectsOfType<ParkwayCollectable>().Where(c => !c.name.StartsWith("Token") && !c.isCollected).ToArray();
        ParkwayCollectable taken = coins[0], other = coins[coins.Length - 1];
        RunTests.Collect(game, taken);
        Assert.True(taken.isCollected);

        PowerupManager.Instance.PowerupPickedUp(PowerupTypes.MAGNET);
        Vector3 at = RunTests.Runner.CameraFollowTransform.position;
        // The collected coin is placed 5 m ahead in the runner's lane and the other 10 m ahead at
        // x + 4. Only the uncollected one is checked as pulled.
        taken.transform.position = new Vector3(at.x, 0f, at.z + 5f);
        other.transform.position = new Vector3(at.x + 4f, 0f, at.z + 10f);
        game.Do("wait 0.05");
        Assert.True(other.HasBeenMovedByMagnet);

        // In its last 0.28 s the magnet starts no new coin, and goes on pulling the moving ones.
        Field<PowerupHandlerSo[]>(PowerupManager.Instance, "allPowerupHandlers").Single(h => h.PowerupType == PowerupTypes.MAGNET).TimeRemaining = 0.2f;
        // A coin the magnet has not touched, placed 10 m ahead on the opposite side.
        ParkwayCollectable fresh = coins.First(c => !c.HasBeenMovedByMagnet && !c.isCollected);
        fresh.transform.position = new Vector3(at.x - 4f, 0f, at.z + 10f);
        Vector3 before = other.transform.localPosition;
        game.Do("wait 0.05");
        Assert.False(fresh.HasBeenMovedByMagnet);
        // The coin already being pulled must still move, even though the magnet has 0.2 s left.
        Assert.NotEqual(before, other.transform.localPosition);
    }

    /// <summary>An up lane's car keeps driving up when the parkway speed changes; a turned van's doors swing from shut with no jump.</summary>
    [Fact]
    public void UpLaneTrafficDrivesUpAndTurnedVanDoorsSwingWithoutJumps()
    {
        using var game = MenuTests.Running();
        // The VehicleManager is added to an inactive object, so its Awake waits until
        // SetActive(true), which comes after the With call.
        GameObject lanes = new GameObject("UpLanes");
        lanes.SetActive(false);
        GameObject car = Field<GameObject>(Object.FindObjectOfType<VehicleManager>(), "lane2CarPrefab");
        // Both lanes are set to drive up, with direction-down set to false, and use the scene's
        // lane-2 car as the prefab for each.
        VehicleManager up = lanes.AddComponent<VehicleManager>().With("lane2DirectionDown", false, "lane3DirectionDown", false, "lane2CarPrefab", car, "lane3CarPrefab", car);
        lanes.SetActive(true);
        // Speed 20 and one tick of 1 s: the lane-2 car must end up beyond z = -40.
        up.ParkwaySpeedUpdate(20f);
        up.UpdateTick(1f);
        Assert.True(Field<GameObject>(up, "lane2CarGo").transform.position.z > -40f);

        PowerupManager.Instance.PowerupPickedUp(PowerupTypes.SHIELD);
        GameObject van = Object.Instantiate(Field<GameObject>(SpawnManager.Instance, "vehicleDeliveryVanPrefab"), new Vector3(4f, 0f, 0f), Quaternion.Euler(0f, 180f, 0f));
        Transform door = van.GetComponentsInChildren<Transform>().Single(t => t.name == "DoorRight");
        // Gives the angle in degrees between two rotations as 2·acos(|dot|), clamped at 1 so
        // rounding cannot produce NaN. A dot of 1 gives 0°, and a dot of about 0.707 gives 90°.
        float Turn(Quaternion a, Quaternion b) => 2f * System.MathF.Acos(System.MathF.Min(1f, System.MathF.Abs(Quaternion.Dot(a, b)))) * Mathf.Rad2Deg;
        Quaternion last = door.localRotation;
        float most = 0f;
        // 180 frames of 0.017 s, about 3 s, tracking the largest turn the door makes in any single
        // frame.
        for (int frame = 0; frame < 180; frame++)
        {
            game.Do("wait 0.017");
            most = System.MathF.Max(most, Turn(last, door.localRotation));
            last = door.localRotation;
        }

        // The door ends more than 80° from identity, and no frame turned it 10° or more.
        Assert.True(Turn(Quaternion.identity, last) > 80f);
        Assert.True(most < 10f, most.ToString());
    }
}
