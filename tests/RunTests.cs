/*
 * Plays the game as a player would, through taps, swipes and waits sent to Game.Do, and checks
 * shown text and saved ObscuredPrefs. A typical fact seeds saved keys, waits for a state with
 * Until, moves an item onto the runner to cause a pickup, and asserts on the screen and on stored
 * totals. The small helpers here, for starting a run, polling a condition, collecting and reading
 * the score, are also used by the rules tests.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Start, tutorial, run, collecting, powerups, hits, game over, missions and leaderboard, driven as a player drives the game.</summary>
public class RunTests
{
    /// <summary>Runs the game a tenth of a second at a time until done holds; fails after the given seconds.</summary>
    internal static void Until(Game game, Func<bool> done, float seconds = 40f)
    {
        // done is checked before each step, so a condition that already holds costs no wait. With
        // the default of 40 s the loop allows about 400 steps before failing with "timed out".
        for (float t = 0f; !done(); t += 0.1f)
        {
            Assert.True(t < seconds, "timed out");
            game.Do("wait 0.1");
        }
    }

    internal static void StartRun(Game game)
    {
        game.Do("tap CanvasControllerMainMenu.StartButton");
        Until(game, () => Game.State == GameStates.RUNNING);
    }

    /// <summary>
    /// The Score label carries seven characters before the number, and only the part after them is
    /// parsed.
    /// </summary>
    internal static int Score(Game game) => int.Parse(game.Text("Score").Substring(7));

    /// <summary>
    /// Looked up again on each use rather than cached.
    /// </summary>
    internal static Player Runner => Object.FindObjectOfType<Player>();

    /// <summary>Puts the collectable where the runner is and runs a few frames, so the runner touches it.</summary>
    internal static void Collect(Game game, ParkwayCollectable item)
    {
        item.gameObject.SetActive(true);
        Vector3 at = Runner.CameraFollowTransform.position;
        // Placed at the runner's x and z on the ground. The 0.1 s of frames gives the touch time
        // to register.
        item.transform.position = new Vector3(at.x, 0f, at.z);
        game.Do("wait 0.1");
    }

    /// <summary>Live treasure ahead of the runner (not tokens), nearest first.</summary>
    internal static ParkwayCollectable[] Treasure() => Object.FindObjectsOfType<ParkwayCollectable>()
        .Where(c => !c.name.StartsWith("Token") && !c.isCollected && c.transform.position.z > 20f).OrderBy(c => c.transform.position.z).ToArray();

    [Fact]
    public void StartFadesInToTheMenuWithTheTokenCount()
    {
        using var game = new Game(false, "Tokens", 12);
        // Before the fade the menu is not shown. After 5 s the title state shows it with the saved
        // count of 12.
        Assert.False(game.Shows("MainMenu"));
        game.Do("wait 5");
        Assert.Equal(GameStates.TITLE_SCREEN, Game.State);
        Assert.True(game.Shows("MainMenu"));
        Assert.Equal("12", game.Text("Tokens"));
    }

    [Fact]
    public void TutorialStepsBySwipeThenSavesCompletionAndRuns()
    {
        using var game = new Game();
        // Gives the z of the nearest tutorial trigger ahead, or 999 when there is none. Falling
        // below 10 and then rising above 100 marks one trigger reached and the next placed far
        // ahead.
        float Objective() => Object.FindObjectsOfType<TutorialObjectiveTrigger>().Select(o => o.transform.position.z).Where(z => z > 0f).DefaultIfEmpty(999f).Min();
        game.Do("tap CanvasControllerMainMenu.StartButton");
        Until(game, () => game.Text("Finger") != null);
        Assert.Equal("Swipe left to move left", game.Text("Instruction"));

        // No swipe: the bush in the middle lane hits the runner and the step comes again.
        Until(game, () => Objective() < 10f);
        Until(game, () => Objective() > 100f);
        Assert.Equal("Swipe left to move left", game.Text("Instruction"));
        Assert.NotNull(game.Text("Finger"));

        // Each swipe is made once the trigger is within 8 m, and the listed instruction must
        // follow. The last swipe, down, leads to "Starting Run!".
        foreach ((string swipe, string next) in new[] { ("left", "Swipe right to move right"), ("right", "Swipe up to jump"), ("up", "Swipe down to slide"), ("down", "Starting Run!") })
        {
            Until(game, () => Objective() < 8f);
            game.Do("swipe " + swipe);
            Until(game, () => game.Text("Instruction") == next);
        }

        Until(game, () => Game.State == GameStates.RUNNING);
        ObscuredPrefs.Save();
        Assert.True(ObscuredPrefs.GetBool("TutorialCompleted", false));
        Assert.Null(game.Text("Instruction"));
    }

    [Fact]
    public void RunFromTheMenuChangesLaneShowsDistanceAndRecyclesStretches()
    {
        using var game = new Game("TutorialCompleted", true);
        StartRun(game);
        Assert.False(game.Shows("MainMenu"));
        // The Distance label ends in m, which is trimmed before parsing.
        int Meters() => int.Parse(game.Text("Distance").TrimEnd('m'));
        int before = Meters();
        Parkway[] parkways = Object.FindObjectsOfType<Parkway>();
        float[] z = parkways.Select(p => p.transform.position.z).ToArray();

        // Lane traffic drives toward the runner at the parkway's speed plus its own (30 m/s at least).
        Transform car = Object.FindObjectsOfType<VehicleController>().First(v => v.transform.parent == null).transform;
        float carZ = car.position.z;
        game.Do("wait 0.5");
        // In 0.5 s a car at 30 m/s or more covers at least 15 m; the threshold of 14 leaves room
        // for frame timing.
        Assert.True(carZ - car.position.z > 14f, car.position.ToString());

        game.Do("swipe left", "wait 3");

        // Lane -1 is the left lane, one swipe left of the middle lane 0.
        Assert.Equal(-1, Runner.CurrentLane);
        Assert.True(Meters() > before + 50, game.Text("Distance"));
        // At least one stretch moved forward, meaning it was recycled ahead of the runner.
        Assert.Contains(parkways, p => p.transform.position.z > z[Array.IndexOf(parkways, p)]);
        Assert.Equal(GameStates.RUNNING, Game.State);
    }

    [Fact]
    public void CollectedTreasureRaisesTheScoreAndATokenAddsAToken()
    {
        using var game = new Game("TutorialCompleted", true, "Tokens", 2);
        StartRun(game);
        int score = Score(game);
        Collect(game, Treasure()[0]);
        Assert.True(Score(game) > score);
        // Treasure raises the score but leaves tokens at 2.
        Assert.Equal("2", game.Text("Tokens"));

        score = Score(game);
        // The token is searched among inactive objects too, since Collect activates it. It adds
        // one token and no score.
        Collect(game, SpawnManager.Instance.GetComponentsInChildren<ParkwayCollectable>(true).First(c => c.name.StartsWith("Token")));
        Assert.Equal("3", game.Text("Tokens"));
        Assert.Equal(score, Score(game));
    }

    [Fact]
    public void PowerupsShieldMultiplierMagnetAndSpeedWithDrainingIcons()
    {
        using var game = new Game("TutorialCompleted", true);
        StartRun(game);
        // Reads the number after "fill <bar>: ", which starts bar.Length + 7 characters in (5 for
        // "fill " and 2 for ": "), using invariant formatting.
        float Fill(string bar) => float.Parse(game.Screen().Single(l => l.StartsWith("fill " + bar + ": ")).Substring(bar.Length + 7), System.Globalization.CultureInfo.InvariantCulture);
        PowerupManager powerups = PowerupManager.Instance;

        // Multiplier: the same treasure scores twice as much.
        var pair = Treasure().GroupBy(c => c.name).First(g => g.Count() > 1).ToArray();
        int score = Score(game);
        Collect(game, pair[0]);
        int single = Score(game) - score;
        Assert.True(single > 0);
        powerups.PowerupPickedUp(PowerupTypes.MULTIPLIER);
        score = Score(game);
        Collect(game, pair[1]);
        Assert.Equal(2 * single, Score(game) - score);

        // Shield: its icon's bar drains, and one hit is absorbed.
        powerups.PowerupPickedUp(PowerupTypes.SHIELD);
        game.Do("wait 1");
        float shield = Fill("ShieldBar");
        game.Do("wait 1");
        // The bar has drained but is not empty: it reads between 0.01 and the first reading less
        // 0.01.
        Assert.InRange(Fill("ShieldBar"), 0.01f, shield - 0.01f);
        // The multiplier, picked up before the shield, reads lower than the shield's earlier
        // reading.
        Assert.True(Fill("MultiplierBar") < shield);
        GameManager.Instance.HitSomething(0, "test", "test");
        Assert.Equal(GameStates.RUNNING, Game.State);
        // The absorbed hit used up the shield, and its bar is gone from the screen.
        Assert.DoesNotContain(game.Screen(), l => l.StartsWith("fill ShieldBar"));

        // Speed-up adds 10 to the speed.
        float speed = GameManager.Instance.CurrentSpeed;
        powerups.PowerupPickedUp(PowerupTypes.SPEEDUP);
        // Compared to one decimal place.
        Assert.Equal(speed + 10f, GameManager.Instance.CurrentSpeed, 1);

        // Magnet (with a fresh shield against the next obstacle): treasure in another lane is pulled in and collected.
        powerups.PowerupPickedUp(PowerupTypes.SHIELD);
        powerups.PowerupPickedUp(PowerupTypes.MAGNET);
        // Treasure more than 3 m to a side, in an outer lane. One of them must be collected within
        // 10 s while the runner stays in lane 0.
        ParkwayCollectable[] side = Treasure().Where(c => Math.Abs(c.transform.position.x) > 3f).ToArray();
        Until(game, () => side.Any(c => c.isCollected), 10f);
        Assert.Equal(0, Runner.CurrentLane);
    }

    /// <summary>Missions that a short run does not finish (runs of 5000, 3000 and 2000 m).</summary>
    internal const string LongMissions = "A18:0|A13:0|A08:0";

    [Fact]
    public void HitOffersKeepGoingForTokensCountsDownAndEndsWithoutTokensOrAd()
    {
        using var game = new Game("TutorialCompleted", true, "Tokens", 1, "MiActive", LongMissions);
        StartRun(game);
        // With no steering, the run goes on until a hit brings up the offer.
        Until(game, () => Game.State == GameStates.KEEP_GOING);
        Assert.True(game.Shows("KeepGoing"));
        Assert.Equal("1", game.Text("TokenCost"));
        Assert.NotNull(game.Text("TokenButton"));
        Assert.NotNull(game.Text("WatchAdButton"));

        // Paying starts a 3, 2, 1 countdown, one number per second. Then the state is RUNNING and
        // the label is gone.
        game.Do("tap CanvasControllerKeepGoing.ButtonToken", "wait 0.5");
        Assert.Equal(GameStates.COUNTDOWN, Game.State);
        Assert.Equal("0", game.Text("Tokens"));
        Assert.Equal("3", game.Text("CountDown"));
        game.Do("wait 1");
        Assert.Equal("2", game.Text("CountDown"));
        game.Do("wait 1");
        Assert.Equal("1", game.Text("CountDown"));
        game.Do("wait 1");
        Assert.Equal(GameStates.RUNNING, Game.State);
        Assert.Null(game.Text("CountDown"));

        // No tokens left: only the ad is offered; after it, the next hit ends the run.
        Until(game, () => Game.State == GameStates.KEEP_GOING);
        Assert.Null(game.Text("TokenButton"));
        // The output of the ad tap must mention that an ad was shown.
        Assert.Contains("Ad shown", game.Do("tap CanvasControllerKeepGoing.ButtonRewardAds", "wait 0.1"));
        Assert.Equal(GameStates.COUNTDOWN, Game.State);
        // Waits past the countdown and the running that follows. With no tokens and the ad used,
        // the next state must be game over.
        Until(game, () => Game.State != GameStates.COUNTDOWN && Game.State != GameStates.RUNNING);
        Assert.Equal(GameStates.GAME_OVER, Game.State);
        Assert.True(game.Shows("GameOver"));
        Assert.False(game.Shows("KeepGoing"));
    }

    [Fact]
    public void GameOverShowsTheRunSavesTotalsAndNamesTheTopTenPlace()
    {
        // The saved HighScore of 1 is beaten by any score above 1. The saved entries 100000 and 1
        // leave place 2 open for this run.
        using var game = new Game("TutorialCompleted", true, "MiActive", LongMissions, "HighScore", 1, "Leaderboard0", "100000|Bob", "Leaderboard1", "1|Cy");
        StartRun(game);
        Collect(game, Treasure()[0]);
        Until(game, () => Game.State == GameStates.KEEP_GOING);
        // Values are read while the offer is open, before declining ends the run.
        int score = Score(game), meters = GameManager.Instance.GetDistance();
        var time = TimeSpan.FromSeconds(GameManager.Instance.RunTime);
        game.Do("tap CanvasControllerKeepGoing.XButton");

        Assert.Equal(GameStates.GAME_OVER, Game.State);
        Assert.Equal(score.ToString(), game.Text("FinalScore"));
        Assert.Equal(meters.ToString(), game.Text("FinalDistance"));
        Assert.Equal($"{time.Minutes:D2}:{time.Seconds:D2}", game.Text("RunTime"));
        Assert.NotNull(game.Text("NewHighScore"));
        Assert.NotNull(game.Text("NewMaxDistance"));
        Assert.Equal(score, game.SavedInt("HighScore"));
        Assert.Equal(meters, game.SavedInt("MaxDistance"));
        // This is the first saved run, so the totals equal this run: TotalDistance is the meters,
        // TotalGames is 1 and TotalTime is the whole seconds.
        Assert.Equal(meters, game.SavedInt("TotalDistance"));
        Assert.Equal(1, game.SavedInt("TotalGames"));
        Assert.Equal((int)time.TotalSeconds, game.SavedInt("TotalTime"));

        // Second place, between the two saved scores, with the name hint on its row.
        Assert.Equal(new[] { "100000", score.ToString(), "1" }, new[] { game.Text("PreviewScore0"), game.Text("PreviewScore1"), game.Text("PreviewScore2") });
        Assert.Equal("2", game.Text("PreviewPlace1"));
        Assert.NotNull(game.Text("PreviewNameHint1"));
        Assert.Null(game.Text("PreviewNameHint0"));

        // Entering a name rewrites the new entry's slot and stores the name as the last one used.
        // Cy stays one place down, in slot 2.
        game.Do("tap CanvasControllerGameOver.NameInputFieldUpdated Ann");
        ObscuredPrefs.Save();
        Assert.Equal(score + "|Ann", ObscuredPrefs.GetString("Leaderboard1", ""));
        Assert.Equal("1|Cy", ObscuredPrefs.GetString("Leaderboard2", ""));
        Assert.Equal("Ann", ObscuredPrefs.GetString("HighScoreNameLastUsed", ""));
    }

    [Fact]
    public void MissionsProgressInTheRunAndCompletedOnesArePaidAndReplacedAtGameOver()
    {
        // A03 is at 1 of 3 runs and A11 at 9 of 10, so starting this run completes A11. A18 is a
        // long mission.
        using var game = new Game("TutorialCompleted", true, "MiActive", "A03:1|A11:9|A18:0", "MiCompleted", "C01|C02");
        StartRun(game);
        Assert.Equal("Mission progress!", game.Text("MissionProgress"));
        Assert.Equal("Start 10 runs", game.Text("MissionCompleted"));

        Until(game, () => Game.State == GameStates.KEEP_GOING);
        game.Do("tap CanvasControllerKeepGoing.XButton");
        // With a mission completed, declining goes to the missions list instead of game over.
        Assert.Equal(GameStates.MISSIONS, Game.State);
        Assert.Equal("2 / 3", game.Text("Mission1Progress"));
        Assert.Equal("Start 10 runs", game.Text("Mission2Name"));
        Assert.NotNull(game.Text("Mission2Complete"));
        Assert.Null(game.Text("Mission1Complete"));
        Assert.Equal("Update Missions", game.Text("ActionButton"));

        game.Do("tap CanvasControllerMissionsList.ActionButton", "wait 2.5");
        // Updating pays out the completed mission and replaces it; 2.5 s lets the change play.
        // Tokens then read 5.
        Assert.Equal("5", game.Text("Tokens"));
        Assert.Equal("Run 1000 m in one run", game.Text("Mission2Name"));
        Assert.Null(game.Text("Mission2Complete"));
        Assert.Equal("Continue", game.Text("ActionButton"));
        game.Do("tap CanvasControllerMissionsList.ActionButton");
        Assert.Equal(GameStates.GAME_OVER, Game.State);
        Assert.Equal(5, game.SavedInt("Tokens"));
        Assert.Equal("C01|C02|C11", ObscuredPrefs.GetString("MiCompleted", ""));
        // A11's slot is now A04 at 0. A18's progress depends on the distance run, so only its code
        // is checked.
        Assert.StartsWith("A03:2|A04:0|A18:", ObscuredPrefs.GetString("MiActive", ""));
    }

    [Fact]
    public void RestartingAllCompletedMissionsGivesThirtyTokens()
    {
        // Every code from C01 to C18, written with two digits.
        string all = string.Join("|", Enumerable.Range(1, 18).Select(i => "C" + i.ToString("D2")));
        using var game = new Game("MiCompleted", all, "Tokens", 4);
        game.Do("tap CanvasControllerMainMenu.MissionsButton");
        Assert.NotNull(game.Text("AllMissionsComplete"));
        Assert.Equal("N/A", game.Text("Mission1Name"));

        game.Do("tap CanvasControllerMissionsList.RestartAllButton");
        // 4 + 30 = 34, both shown and saved.
        Assert.Equal("34", game.Text("Tokens"));
        Assert.Equal(34, game.SavedInt("Tokens"));
        Assert.Null(game.Text("AllMissionsComplete"));
        Assert.Equal("Run 500 m in one run", game.Text("Mission1Name"));
        // After the restart every mission starts over at 0.
        Assert.Equal("0 / 3", game.Text("Mission3Progress"));
    }

    [Fact]
    public void LeaderboardShowsTheLocalTopTenAndRemembersTheOnlineSignIn()
    {
        using (var game = new Game("Leaderboard0", "500|Ann", "Leaderboard1", "300|Bob"))
        {
            game.Do("tap CanvasControllerMainMenu.LeaderboardButton");
            Assert.Equal(GameStates.LEADERBOARD, Game.State);
            Assert.Equal(new[] { "1", "Ann", "500", "2", "Bob", "300" },
                new[] { "Place0Number", "Place0Name", "Place0Score", "Place1Number", "Place1Name", "Place1Score" }.Select(game.Text));
            // Only two entries are saved, so the third place row shows no score.
            Assert.Null(game.Text("Place2Score"));

            // The online button's output mentions Leaderboard, and SocialAutoLogIn is saved as
            // true.
            Assert.Contains("Leaderboard", game.Do("tap CanvasControllerLeaderboard.ButtonOnlineLeaderboard"));
            ObscuredPrefs.Save();
            Assert.True(ObscuredPrefs.GetBool("SocialAutoLogIn", false));
            game.Do("tap CanvasControllerLeaderboard.XButton");
            Assert.Equal(GameStates.TITLE_SCREEN, Game.State);
        }

        using (new Game("SocialAutoLogIn", true))
        {
            // A new game with the flag saved is signed in without any tap.
            Assert.True(Object.FindObjectOfType<SocialManager>().IsLoggedIn);
        }
    }
}
