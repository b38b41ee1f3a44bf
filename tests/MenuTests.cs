using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Shop, settings, info, pause, back key, saved data, audio, analytics, cheats.</summary>
public class MenuTests
{
    /// <summary>
    /// Prefix for a shop control; the control's name is appended straight after the dot.
    /// </summary>
    const string Shop = "tap CanvasControllerShop.";

    /// <summary>Starts a run from the title (tutorial done) and waits until it is running.</summary>
    internal static Game Running()
    {
        var game = new Game("TutorialCompleted", true);
        game.Do("tap CanvasControllerMainMenu.StartButton", "wait 3");
        GameStates state = Game.State;
        if (state != GameStates.RUNNING) game.Dispose();
        Assert.Equal(GameStates.RUNNING, state);
        return game;
    }

    static string SavedText(Game game) => File.ReadAllText(Path.Combine(game.SaveDir, "prefs.txt"));

    [Fact]
    public void ShopUpgradesUnlocksCharactersAndSellsTokenPacks()
    {
        using var game = new Game("Tokens", 100);
        game.Do("tap CanvasControllerMainMenu.ShopButton", "wait 1");
        Assert.Equal(GameStates.SHOP, Game.State);
        Assert.Equal("4", game.Text("MagnetUpgradeCost"));
        game.Do(Shop + "ButtonUpgradeMagnet");
        // 100 tokens minus the magnet cost of 4 leaves 96. The next level then costs 8, and the
        // saved level becomes 2.
        Assert.Equal(("96", "8", 2), (game.Text("Tokens"), game.Text("MagnetUpgradeCost"), game.SavedInt("PowerupMagnetLevel")));

        game.Do(Shop + "ButtonCharacters", Shop + "ButtonNextCharacter");
        Assert.Equal("50", game.Text("UnlockPrice"));
        // The character previewed with ButtonNextCharacter is not yet owned, so no Selected text
        // is shown.
        Assert.Null(game.Text("CharacterSelected"));
        game.Do(Shop + "ButtonPurchaseCharacter", Shop + "XButton", "wait 1");
        // 96 tokens minus the 50 unlock price leaves 46.
        Assert.Equal("46", game.Text("Tokens"));
        Assert.Equal(46, game.SavedInt("Tokens"));
        // Unlocked characters are saved as one pipe-joined string, in the order they were
        // unlocked.
        Assert.Equal(("Ava", "Bruce|Ava"), (ObscuredPrefs.GetString("Character"), ObscuredPrefs.GetString("CharactersUnlocked")));
        Assert.Equal("Ava", Object.FindObjectOfType<Player>().GetCurrentCharacterSettings().TextId);

        game.Do("tap CanvasControllerMainMenu.ShopButton", "wait 1", Shop + "ButtonTokens", Shop + "ButtonPurchasePile");
        // With PaysPurchases still false, the store declines the purchase and the game shows a
        // message instead of adding tokens.
        Assert.Equal(GameStates.USER_MESSAGE, Game.State);
        Assert.Equal("Purchase not completed", game.Text("MessageTitle"));
        Assert.Equal("46", game.Text("Tokens"));
        game.Do("tap CanvasControllerUserMessage.ButtonX");
        Assert.Equal(GameStates.SHOP, Game.State);
        UnityPurchasing.PaysPurchases = true;
        game.Do(Shop + "ButtonPurchasePile");
        // A paid pile adds 50 tokens to the 46, giving 96, and counts one pile purchase.
        Assert.Equal("96", game.Text("Tokens"));
        Assert.Equal((96, 1), (game.SavedInt("Tokens"), game.SavedInt("TokenPilePurchases")));
    }

    [Fact]
    public void ClosingTheShopKeepsTheSavedCharacter()
    {
        // Opening and closing the shop must leave the saved character active, not fall back to the
        // default one.
        using var game = new Game("Character", "Ava", "CharactersUnlocked", "Bruce|Ava");
        game.Do("tap CanvasControllerMainMenu.ShopButton", "wait 1", Shop + "XButton", "wait 1");
        Assert.Equal("Ava", Object.FindObjectOfType<Player>().GetCurrentCharacterSettings().TextId);
    }

    [Fact]
    public void SettingsSaveVolumesOpenTheCharacterShopAndSignOut()
    {
        // SocialAutoLogIn makes the settings screen start signed in; the saved music volume of -3
        // should appear on the slider.
        using var game = new Game("SocialAutoLogIn", true, "MusicVolume", -3f);
        game.Do("tap CanvasControllerMainMenu.SettingsButton", "wait 1");
        Assert.Equal(GameStates.SETTINGS_MENU, Game.State);
        Assert.Contains("slider MusicVolume: -3", game.Screen());
        Assert.Equal("Sign out", game.Text("SignOutButton"));

        game.Do("tap CanvasControllerSettings.SoundEffectsVolumeSlider -12.6", "tap CanvasControllerSettings.BackgroundMusicVolumeSlider -20");
        // The slider value -12.6 is stored as -12. That is a cut toward zero, since rounding would
        // give -13.
        Assert.Equal((-12f, -20f), (AudioManager.Instance.GetSoundEffectsVolume(), AudioManager.Instance.GetBackgroundMusicVolume()));
        ObscuredPrefs.Save();
        Assert.Equal((-12f, -20f), (ObscuredPrefs.GetFloat("SoundFXVolume"), ObscuredPrefs.GetFloat("MusicVolume")));

        game.Do("tap CanvasControllerSettings.ButtonLogoutSocial");
        Assert.Null(game.Text("SignOutButton"));
        // The default of true means a missing key would fail this check; only an explicitly saved
        // false passes.
        Assert.False(ObscuredPrefs.GetBool("SocialAutoLogIn", true));

        game.Do("tap CanvasControllerSettings.ButtonCharacterShop", "wait 1");
        Assert.Equal(GameStates.SHOP, Game.State);
        Assert.Equal("Selected", game.Text("CharacterSelected"));
    }

    [Fact]
    public void InfoShowsTheVersionAndOpensLinksThroughTheConfirmPrompt()
    {
        using var game = new Game();
        game.Do("tap CanvasControllerMainMenu.InfoButton", "wait 1");
        Assert.Equal("Version 1.0 Android", game.Text("Version"));

        game.Do("tap CanvasControllerInfo.ButtonPrivacy");
        // Links go through the exit prompt. Answering Yes opens the URL and returns to INFO rather
        // than quitting.
        Assert.Equal(GameStates.EXIT_APPLICATION, Game.State);
        Assert.True(game.Shows("ExitPrompt"));
        Assert.Contains("OpenURL: http://www.gamestudio.example/privacy", game.Do("tap CanvasControllerExitApplication.ButtonYes"));
        Assert.Equal(GameStates.INFO, Game.State);
        Assert.False(game.Shows("ExitPrompt"));

        game.Do("tap CanvasControllerInfo.ButtonTerms");
        Assert.DoesNotContain("OpenURL", game.Do("tap CanvasControllerExitApplication.ButtonNo"));
        Assert.Equal(GameStates.INFO, Game.State);

        game.Do("tap CanvasControllerInfo.FaceBookButton");
        string opened = game.Do("tap CanvasControllerExitApplication.ButtonYes", "wait 2");
        Assert.Contains("OpenURL: fb://page/", opened);
        Assert.Contains("OpenURL: https://www.facebook.com/", opened);
    }

    [Fact]
    public void PauseResumeRestartAndHomeDuringARun()
    {
        using var game = Running();
        Animator runner = Object.FindObjectOfType<Player>().GetCurrentCharacterSettings().Anim;
        // Spawning this effect creates the pausable particle system that the checks below read.
        game.Do("tap SpawnManager.PutSpawnableEffectOrExtraAtPlayer GOT_SOMETHING_EFFECT");
        ParticleSystem sparkle = Object.FindObjectOfType<PauseResumeParticleSystem>().GetComponent<ParticleSystem>();
        game.Do("tap CanvasControllerGame.PauseButton", "wait 1");
        Assert.Equal(GameStates.PAUSED, Game.State);
        Assert.True(game.Shows("Pause"));
        Assert.False(runner.enabled || sparkle.isPlaying);
        float distance = GameManager.Instance.Distance;
        game.Do("wait 1");
        // While paused, distance must not grow over a full second of waiting.
        Assert.Equal(distance, GameManager.Instance.Distance);

        game.Do("tap CanvasControllerPause.PlayButton", "wait 0.5");
        Assert.Equal(GameStates.RUNNING, Game.State);
        Assert.True(runner.enabled && sparkle.isPlaying);
        Assert.True(GameManager.Instance.Distance > distance);

        game.Do("tap CanvasControllerGame.PauseButton", "tap CanvasControllerPause.ReloadButton");
        // Reload restarts at once: the state becomes STARTING_RUN and distance goes back to 0.
        Assert.Equal((GameStates.STARTING_RUN, 0f), (Game.State, GameManager.Instance.Distance));
        // Three seconds pass so the restarted run is RUNNING again before the second pause.
        game.Do("wait 3", "tap CanvasControllerGame.PauseButton", "tap CanvasControllerPause.HomeButton", "wait 1");
        Assert.Equal(GameStates.TITLE_SCREEN, Game.State);
        Assert.True(game.Shows("MainMenu"));
        Assert.False(game.Shows("Pause") || game.Shows("Game"));
    }

    [Fact]
    public void BackKeyClosesScreensAsksToQuitAndQuits()
    {
        using var game = new Game();
        // Escape on the settings screen returns to the title.
        game.Do("tap CanvasControllerMainMenu.SettingsButton", "wait 1", "key escape", "wait 1");
        Assert.Equal(GameStates.TITLE_SCREEN, Game.State);
        Assert.False(game.Shows("Settings"));

        // On the title, escape asks to quit. A second escape dismisses the prompt, and Yes after a
        // third escape sets Engine.QuitRequested.
        game.Do("key escape");
        Assert.Equal(GameStates.EXIT_APPLICATION, Game.State);
        Assert.True(game.Shows("ExitPrompt"));
        game.Do("key escape");
        Assert.Equal(GameStates.TITLE_SCREEN, Game.State);
        Assert.False(game.Shows("ExitPrompt"));

        game.Do("key escape", "tap CanvasControllerExitApplication.ButtonYes");
        Assert.True(Engine.QuitRequested);
    }

    /// <summary>A shop upgrade (committed at once), then a volume change, then quitting with the back key.</summary>
    [Fact]
    public void SavedDataIsKeptBetweenStarts()
    {
        using var game = new Game("Tokens", 30);
        // 30 tokens minus the shield cost of 4 leaves 26, and the next shield level costs 8. The
        // volume set to -7 must also survive the quit.
        game.Do("tap CanvasControllerMainMenu.ShopButton", "wait 1", Shop + "ButtonUpgradeShield", "key escape", "wait 1",
            "tap CanvasControllerMainMenu.SettingsButton", "wait 1", "tap CanvasControllerSettings.SoundEffectsVolumeSlider -7", "key escape", "wait 1",
            "key escape", "tap CanvasControllerExitApplication.ButtonYes");
        Assert.True(Engine.QuitRequested);

        // A second start over the same saved-data folder, as a player would relaunch after
        // quitting.
        new Host().Start(game.SaveDir);
        game.Do("wait 5", "tap CanvasControllerMainMenu.ShopButton", "wait 1");
        Assert.Equal(("26", "8"), (game.Text("Tokens"), game.Text("ShieldUpgradeCost")));
        Assert.Equal(-7f, AudioManager.Instance.GetSoundEffectsVolume());
    }

    [Fact]
    public void TamperedSavedValueShowsThePrefsErrorWhoseButtonWipesAndQuits()
    {
        using var game = new Game(false, "Tokens", 5, "HighScore", 900);
        string file = Path.Combine(game.SaveDir, "prefs.txt");
        // Only the value is changed; the stored hash still belongs to 5. "Tokens\t5\t…" becomes
        // "Tokens\t5000\t…", so reading the key fails the hash check and raises the alteration
        // event.
        File.WriteAllText(file, File.ReadAllText(file).Replace("Tokens\t5\t", "Tokens\t5000\t"));
        game.Do("wait 5");
        Assert.Equal(GameStates.PREFS_ERROR, Game.State);
        Assert.True(game.Shows("PrefsError"));
        Assert.DoesNotContain("5000", game.Text("Tokens"));

        // The reset wipes every saved key, including HighScore, which was never altered.
        game.Do("tap CanvasControllerPrefsError.ButtonResetAndExit");
        Assert.True(Engine.QuitRequested);
        Assert.DoesNotContain("Tokens", SavedText(game));
        Assert.DoesNotContain("HighScore", SavedText(game));
    }

    [Fact]
    public void AudioPlaysPooledSoundsByNamePausesThemAndSetsMixerVolumes()
    {
        using var game = new Game();
        AudioSource[] coins = Object.FindObjectsOfType<AudioSource>().Where(s => s.name.EndsWith("_Coin")).ToArray();
        int Playing() => coins.Count(s => s.isPlaying);
        // The sound pool holds three sources for the Coin sound.
        Assert.Equal(3, coins.Length);
        game.Do("tap AudioManager.PlaySound Coin", "tap AudioManager.PlaySound Coin");
        Assert.Equal(2, Playing());
        // Each played coin's volume lands within 0.05 of 1.
        Assert.All(coins.Where(s => s.isPlaying), s => Assert.InRange(s.volume, 0.95f, 1.05f));
        game.Do("wait 0.5", "tap AudioManager.PlaySound Coin", "tap AudioManager.PlaySound Coin", "wait 0.6");
        Assert.Equal(2, Playing());

        game.Do("tap AudioManager.PauseOrResumeAllSounds true", "wait 2");
        // Two seconds of pause leave nothing playing.
        Assert.Equal(0, Playing());
        game.Do("tap AudioManager.PauseOrResumeAllSounds false");
        // Resuming restarts the same two sounds, which then end within the next second.
        Assert.Equal(2, Playing());
        game.Do("wait 1");
        Assert.Equal(0, Playing());
        // An unknown sound name only prints a message.
        Assert.Contains("Could not find open sound with the name of Trumpet", game.Do("tap AudioManager.PlaySound Trumpet"));

        game.Do("tap AudioManager.SetBackgroundMusicVolume -15");
        Assert.Equal(-15f, AudioManager.Instance.GetBackgroundMusicVolume());
    }

    [Fact]
    public void AnalyticsPacketsForScreenVisitsStoreClicksAndHits()
    {
        // This game is disposed before Running makes the next one, since only one game may run at
        // a time.
        using (var menu = new Game())
        {
            Assert.Contains("Analytics: screen_visit {screen_name=Shop}", menu.Do("tap CanvasControllerMainMenu.ShopButton", "wait 1"));
            Assert.Contains("Analytics: store_item_click {item_id=token_heap}", menu.Do(Shop + "ButtonTokens", Shop + "ButtonPurchaseHeap"));
        }

        using var game = Running();
        var printed = new StringWriter();
        TextWriter shown = System.Console.Out;
        // HitSomething is called directly rather than through Do, so the console is redirected
        // here to capture what it prints.
        System.Console.SetOut(printed);
        GameManager.Instance.HitSomething(3, "Parkway2", "Cone");
        System.Console.SetOut(shown);
        // The score is 0 this early in the run, while distance and run_time are printed as whole
        // numbers.
        Assert.Matches(@"Analytics: hit_something \{parkways_processed=3, score=0, distance=\d+, run_time=\d+, parkway_name=Parkway2, hit_item_name=Cone\}", printed.ToString());
    }

    [Fact]
    public void CheatsCompleteAnActiveMissionAndDeleteAllSavedData()
    {
        using var game = new Game("Tokens", 12, "TutorialCompleted", true);
        // The cheat's index 0 is shown as Mission1, so the display numbers missions from 1.
        game.Do("tap MissionManager.CheatCompleteMission 0", "tap CanvasControllerMainMenu.MissionsButton", "wait 1");
        Assert.Equal(GameStates.MISSIONS, Game.State);
        Assert.Equal("Complete", game.Text("Mission1Complete"));
        Assert.Null(game.Text("Mission2Complete"));

        game.Do("tap PersistenceManager.CheatDeletePrefs");
        // Deleting all prefs also writes the emptied data to prefs.txt.
        Assert.DoesNotContain("Tokens", SavedText(game));
        Assert.DoesNotContain("TutorialCompleted", SavedText(game));
    }
}
