/*
 * Each fact builds a Game from saved key/value pairs and drives it through taps, waits and direct
 * manager calls. It then checks the screen text and the values stored in ObscuredPrefs. Saved
 * flushes pending writes before each read, so an assertion sees what a manager has just stored.
 * The keep-going facts reuse the RunTests helpers: they start a run with the tutorial done and
 * missions that a short run cannot finish. Hit triggers a collision at a chosen moment, so these
 * facts never wait for an obstacle to come along.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules a run rests on: mission saving, leaderboard placing, keep-going offers, camera shake, touches and landing.</summary>
public class RulesRunTests
{
    /// <summary>
    /// Saving first matters because the managers write through ObscuredPrefs. Without the flush,
    /// GetString could return the value from before the write. A key that was never written returns
    /// the default given here.
    /// </summary>
    static string Saved(string key)
    {
        ObscuredPrefs.Save();
        return ObscuredPrefs.GetString(key, "");
    }

    /// <summary>
    /// Gives one "name progress" string for each of slots 1 to 3, for example "Start 3 runs 1 / 3".
    /// A slot with no text adds its null as an empty part in the concatenation.
    /// </summary>
    static string[] MissionRows(Game game) =>
        Enumerable.Range(1, 3).Select(i => game.Text("Mission" + i + "Name") + " " + game.Text("Mission" + i + "Progress")).ToArray();

    /// <summary>
    /// Reports a hit straight to GameManager with a zero first argument and placeholder strings, in
    /// place of a real collision with an obstacle.
    /// </summary>
    static void Hit() => GameManager.Instance.HitSomething(0, "test", "test");

    [Fact]
    public void MissionsSaveCodeAndProgressAndARestartLoadsThemBack()
    {
        string active, completed;
        // Seeds two active missions as code:progress pairs and two completed codes. The final
        // saves of this block are kept in active and completed, so the second Game can start from
        // them as a restart would.
        using (var game = new Game("MiActive", "A03:1|A16:12", "MiCompleted", "C01|C02"))
        {
            // The saved two (12 meets A16's target of 10, so it starts again at 0), then the first neither completed nor active.
            game.Do("tap CanvasControllerMainMenu.MissionsButton");
            Assert.Equal(new[] { "Start 3 runs 1 / 3", "Use 10 shields or speed powerups 0 / 10", "Run 1000 m in one run 0 / 1000" }, MissionRows(game));

            MissionManager missions = MissionManager.Instance;
            // One run started and one shield used, then GameOver: A03 goes from 1 to 2, the
            // restarted A16 goes from 0 to 1, and the newly filled third slot A04 is saved at 0.
            missions.ReceiveMissionEvent(MissionEvents.RUN_STARTED);
            missions.ReceiveMissionEvent(MissionEvents.SHIELD_USED);
            missions.GameOver();
            Assert.Equal("A03:2|A16:1|A04:0", Saved("MiActive"));
            // No mission finished yet, so the completed list is stored unchanged.
            Assert.Equal("C01|C02", Saved("MiCompleted"));

            // A03 completes: its code joins the completed ones and the next available mission takes its slot.
            missions.ReceiveMissionEvent(MissionEvents.RUN_STARTED);
            missions.GameOver();
            active = Saved("MiActive");
            completed = Saved("MiCompleted");
            // A05 takes A03's first position. A16 and A04 keep their positions and progress, so
            // the order of codes follows the slots.
            Assert.Equal("A05:0|A16:1|A04:0", active);
            Assert.Equal("C01|C02|C03", completed);
        }

        using (var game = new Game("MiActive", active, "MiCompleted", completed))
        {
            game.Do("tap CanvasControllerMainMenu.MissionsButton");
            // After the reload the slots may be listed in another order, so the rows are sorted
            // before comparing. A16's progress of 1 / 10 survived the restart.
            Assert.Equal(new[] { "Narrowly miss 10 obstacles 0 / 10", "Run 1000 m in one run 0 / 1000", "Use 10 shields or speed powerups 1 / 10" }, MissionRows(game).OrderBy(r => r));
        }
    }

    [Fact]
    public void LeaderboardPlacesScoresBelowEqualOnesAndDropsTheEleventh()
    {
        // Ten full places: Leaderboard0 to Leaderboard9 hold "score|name" entries with scores
        // 1000, 900, down to 100 and names P0 to P9. HighScoreNameLastUsed supplies the name given
        // to each new entry.
        object[] saved = Enumerable.Range(0, 10).SelectMany(i => new object[] { "Leaderboard" + i, 1000 - 100 * i + "|P" + i })
            .Concat(new object[] { "HighScoreNameLastUsed", "Me" }).ToArray();
        using var game = new Game(saved);
        var board = Object.FindObjectOfType<LeaderboardManager>();

        // 100 ties the tenth place and must go below it, which is past the end, so the call
        // returns -1 and Leaderboard9 is untouched.
        Assert.Equal(-1, board.PlaceScore(100));
        Assert.Equal("100|P9", Saved("Leaderboard9"));
        // 800 ties P2 at index 2 and is placed below it at index 3. P3 to P8 shift down one place
        // and P9 drops off, which leaves 200|P8 at index 9.
        Assert.Equal(3, board.PlaceScore(800));
        Assert.Equal(new[] { "800|P2", "800|Me", "700|P3", "200|P8" }, new[] { 2, 3, 4, 9 }.Select(i => Saved("Leaderboard" + i)));
        // 5000 beats every entry and goes to index 0. Everything shifts again, so index 9 now
        // holds 300|P7, and the count stays capped at 10.
        Assert.Equal(0, board.PlaceScore(5000));
        Assert.Equal(new[] { "5000|Me", "1000|P0", "300|P7" }, new[] { 0, 1, 9 }.Select(i => Saved("Leaderboard" + i)));
        Assert.Equal(10, board.GetLeaderboardEntryCount());
    }

    [Fact]
    public void GameOverPreviewShowsThreeRowsAroundThePlaceAndBlanksEmptyPlaces()
    {
        // Leaderboard1 holds a value that is not "score|name". The board is expected to count only
        // one entry, so that slot is treated as empty.
        using var game = new Game("Leaderboard0", "900|Ann", "Leaderboard1", "not a place", "HighScoreNameLastUsed", "Me");
        var board = Object.FindObjectOfType<LeaderboardManager>();
        var over = Object.FindObjectOfType<CanvasControllerGameOver>();
        Assert.Equal(1, board.GetLeaderboardEntryCount());
        UIManager.Instance.SetCanvasActive(CanvasTypes.GAME_OVER, true);
        // Builds each preview row as "place name score" and appends " <" when that row's name hint
        // is shown. An empty row interpolates its null texts as nothing and reads as two spaces.
        string[] Rows() => Enumerable.Range(0, 3).Select(j => $"{game.Text("PreviewPlace" + j)} {game.Text("PreviewName" + j)} {game.Text("PreviewScore" + j)}"
            + (game.Text("PreviewNameHint" + j) != null ? " <" : "")).ToArray();

        // 1000 takes first place and Ann moves to second. There is no third entry, so the third
        // row is blank.
        over.PopulateLeaderBoardPreview(board.PlaceScore(1000));
        Assert.Equal(new[] { "1 Me 1000 <", "2 Ann 900", "  " }, Rows());
        // 500 goes below Ann to third place. The window still starts at the top, so the new row is
        // the last of the three.
        over.PopulateLeaderBoardPreview(board.PlaceScore(500));
        Assert.Equal(new[] { "1 Me 1000", "2 Ann 900", "3 Me 500 <" }, Rows());
        over.PopulateLeaderBoardPreview(board.PlaceScore(950));
        Assert.Equal(new[] { "1 Me 1000", "2 Me 950 <", "3 Ann 900" }, Rows());
        // 10 is fifth of five entries. With nothing below it, the preview shows places 3 to 5 and
        // puts the new score on the bottom row.
        over.PopulateLeaderBoardPreview(board.PlaceScore(10));
        Assert.Equal(new[] { "3 Ann 900", "4 Me 500", "5 Me 10 <" }, Rows());
    }

    [Fact]
    public void KeepGoingCostsOneTokenThenTwoOffersTheAdOnceAndEndsAfterThreeRestarts()
    {
        // Ten tokens cover every offer here, and the long missions keep any mission from
        // completing during the run.
        using var game = new Game("TutorialCompleted", true, "Tokens", 10, "MiActive", RunTests.LongMissions);
        RunTests.StartRun(game);
        // Taps a keep-going button, then runs frames until the countdown ends and the state is
        // RUNNING again.
        void Continue(string button)
        {
            game.Do("tap CanvasControllerKeepGoing." + button);
            RunTests.Until(game, () => Game.State == GameStates.RUNNING);
        }

        Hit();
        Assert.Equal(("1", true), (game.Text("TokenCost"), game.Text("WatchAdButton") != null));
        Continue("ButtonToken");
        Hit();
        // After one paid continue the cost is still 1.
        Assert.Equal(("1", true), (game.Text("TokenCost"), game.Text("WatchAdButton") != null));
        Continue("ButtonRewardAds");
        // The ad continue charged nothing: of the 10 tokens, only the single token paid at the
        // first offer is gone.
        Assert.Equal("9", game.Text("Tokens"));
        // Paused past the 30 s between ads: still no second ad in this run.
        game.Do("tap CanvasControllerGame.PauseButton", "wait 31", "tap CanvasControllerPause.PlayButton");
        RunTests.Until(game, () => Game.State == GameStates.RUNNING);
        Hit();
        // Third offer: the cost has risen to 2 and no ad button is shown, because this run already
        // used its ad.
        Assert.Equal(("2", false), (game.Text("TokenCost"), game.Text("WatchAdButton") != null));
        Continue("ButtonToken");
        // Paying 2 of the remaining 9 leaves 7.
        Assert.Equal("7", game.Text("Tokens"));

        // After three continues, the next hit goes straight to game over without an offer, even
        // though 7 tokens remain.
        Hit();
        Assert.Equal(GameStates.GAME_OVER, Game.State);
        Assert.False(game.Shows("KeepGoing"));
    }

    [Fact]
    public void KeepGoingNeedsEnoughTokensOrAnAdThirtySecondsAfterTheLast()
    {
        // With only two tokens, the ad covers the first hit and one token covers the second,
        // leaving one token against a cost of 2 at the third hit.
        using var game = new Game("TutorialCompleted", true, "Tokens", 2, "MiActive", RunTests.LongMissions);
        RunTests.StartRun(game);
        Hit();
        game.Do("tap CanvasControllerKeepGoing.ButtonRewardAds");
        RunTests.Until(game, () => Game.State == GameStates.RUNNING);
        Hit();
        game.Do("tap CanvasControllerKeepGoing.ButtonToken");
        RunTests.Until(game, () => Game.State == GameStates.RUNNING);

        // Cost 2 with one token left, and this run's ad used: no offer.
        Hit();
        Assert.Equal(GameStates.GAME_OVER, Game.State);
        Assert.Equal("1", game.Text("Tokens"));

        // A new run within 30 s of the ad: tokens only.
        game.Do("tap CanvasControllerGameOver.ReloadButton");
        RunTests.Until(game, () => Game.State == GameStates.RUNNING);
        Hit();
        // One token covers the cost of 1 for a new run's first continue, so the offer appears, but
        // without the ad button.
        Assert.Equal(GameStates.KEEP_GOING, Game.State);
        Assert.Null(game.Text("WatchAdButton"));
        // Declining, then waiting 30 s before restarting, puts the last ad far enough back for the
        // ad to be offered again.
        game.Do("tap CanvasControllerKeepGoing.XButton", "wait 30", "tap CanvasControllerGameOver.ReloadButton");
        RunTests.Until(game, () => Game.State == GameStates.RUNNING);
        Hit();
        Assert.NotNull(game.Text("WatchAdButton"));
    }

    [Fact]
    public void ASecondShakeDuringAShakeLeavesTheCameraWhereItWas()
    {
        using var game = MenuTests.Running();
        // The assertions treat the main camera's parent transform as the thing a shake moves.
        Transform shaker = Object.FindObjectOfType<MainCameraController>().transform.parent;
        Vector3 rest = shaker.position;
        CameraManager.Instance.ShakeCameras();
        game.Do("wait 0.05");
        // A second shake starts 0.05 s into the first. After 0.5 s the parent must be back at
        // exactly the position from before the first shake.
        CameraManager.Instance.ShakeCameras();
        game.Do("wait 0.5");
        Assert.Equal(rest, shaker.position);
    }

    [Fact]
    public void ATapDoesNotCountAsASwipeAndAJumpLandsOnTheGround()
    {
        using var game = MenuTests.Running();
        void Touch(float x, TouchPhase phase)
        {
            // Each call sets one touch at height 400 and runs one frame of about 1/60 s, so each
            // phase lasts exactly one frame.
            Input.SetTouches(new Touch { position = new Vector2(x, 400f), phase = phase });
            game.Do("wait 0.017");
        }

        // A tap, then a touch at another point: neither moves the runner.
        Touch(540f, TouchPhase.Began);
        Touch(540f, TouchPhase.Ended);
        Touch(300f, TouchPhase.Began);
        // Clears all touches. The touch that began at 300 never moved or ended, and the runner
        // must still be in lane 0.
        Input.SetTouches();
        Assert.Equal(0, RunTests.Runner.CurrentLane);

        // With a shield picked up, the runner jumps and two seconds pass. After that, the follow
        // point must be back at height 0.
        PowerupManager.Instance.PowerupPickedUp(PowerupTypes.SHIELD);
        game.Do("swipe up", "wait 2");
        Assert.Equal(0f, RunTests.Runner.CameraFollowTransform.position.y);
    }
}
