/*
 * Wraps the game's saved settings, statistics, purchases, missions and leaderboard in Load/Save
 * pairs over ObscuredPrefs. Each pair is tied to one fixed key, and each Load passes a default
 * that is returned when that key is absent. The Save methods do not flush, so CommitPrefs forces
 * the write with ObscuredPrefs.Save and callers such as Player call it after writing. The two
 * mission strings keep an in-memory copy so that saving an unchanged value skips the write. An
 * alteration event from ObscuredPrefs is forwarded to GameManager, and the delete routines wipe
 * every key used here and commit at once.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PersistenceManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake. Player reads it in its own Awake, so this object's Awake
    /// has to run before Player's, and a second instance would overwrite it.
    /// </summary>
    public static PersistenceManager Instance;

    /// <summary>
    /// Last mission strings read or written. Null means unknown, so the next Save for that key
    /// always writes, because a non-null input never equals null.
    /// </summary>
    string                              savedMiActive, savedMiCompleted;

    GameManager                         gameManager;

    void Awake()
    {
        Instance                        = this;
    }

    void Start()
    {
        // Read in Start, after every Awake in the scene has run; PrefAlterationDetected covers
        // events that arrive earlier.
        gameManager                     = GameManager.Instance;
    }

    void OnEnable()
    {
        // The event is static, so the handler is added on enable and removed in OnDisable. Without
        // the removal, a disabled or destroyed manager would still be called.
        ObscuredPrefs.OnAlterationDetected += PrefAlterationDetected;
    }
    
    void OnDisable()
    {
        ObscuredPrefs.OnAlterationDetected -= PrefAlterationDetected;
    }

    void PrefAlterationDetected()
    {
        // A value read during another object's Awake is checked before Start has run.
        if(gameManager == null)
        {
            gameManager                 = GameManager.Instance;
        }
        // Reporting is left to GameManager.PrefsErrorDetected; nothing is deleted or reset here.
        gameManager.PrefsErrorDetected();
    }

    /// <summary>
    /// Removes every key this class reads or writes, including leaderboard slots 0 to 9, so each
    /// later Load returns its default. It then commits, so the deletion is flushed to disk straight
    /// away.
    /// </summary>
    void DeleteAllMyPrefs()
    {
        ObscuredPrefs.DeleteKey("Character");
        ObscuredPrefs.DeleteKey("CharactersUnlocked");
        ObscuredPrefs.DeleteKey("SoundFXVolume");
        ObscuredPrefs.DeleteKey("MusicVolume");
        ObscuredPrefs.DeleteKey("HighScore");
        ObscuredPrefs.DeleteKey("HighScoreNameLastUsed");
        ObscuredPrefs.DeleteKey("TotalGames");
        ObscuredPrefs.DeleteKey("TotalTime");
        ObscuredPrefs.DeleteKey("TotalDistance");
        ObscuredPrefs.DeleteKey("Tokens");
        ObscuredPrefs.DeleteKey("PowerupShieldLevel");
        ObscuredPrefs.DeleteKey("PowerupMagnetLevel");
        ObscuredPrefs.DeleteKey("PowerupMultiplierLevel");
        ObscuredPrefs.DeleteKey("PowerupMultiplierValue");
        ObscuredPrefs.DeleteKey("MaxDistance");
        ObscuredPrefs.DeleteKey("MiActive");
        ObscuredPrefs.DeleteKey("MiCompleted");
        ObscuredPrefs.DeleteKey("Leaderboard0");
        ObscuredPrefs.DeleteKey("Leaderboard1");
        ObscuredPrefs.DeleteKey("Leaderboard2");
        ObscuredPrefs.DeleteKey("Leaderboard3");
        ObscuredPrefs.DeleteKey("Leaderboard4");
        ObscuredPrefs.DeleteKey("Leaderboard5");
        ObscuredPrefs.DeleteKey("Leaderboard6");
        ObscuredPrefs.DeleteKey("Leaderboard7");
        ObscuredPrefs.DeleteKey("Leaderboard8");
        ObscuredPrefs.DeleteKey("Leaderboard9");
        ObscuredPrefs.DeleteKey("TokenPilePurchases");
        ObscuredPrefs.DeleteKey("TokenMoundPurchases");
        ObscuredPrefs.DeleteKey("TokenHeapPurchases");
        ObscuredPrefs.DeleteKey("SocialAutoLogIn");
        ObscuredPrefs.DeleteKey("TutorialCompleted");
        // The mission caches go too, so the next mission save is written.
        savedMiActive                   = null;
        savedMiCompleted                = null;
        CommitPrefs();
    }

    /// <summary>
    /// Both public entry points run the same full wipe and commit.
    /// </summary>
    public void CheatDeletePrefs()
    {
        DeleteAllMyPrefs();
    }

    public void CorruptDeletePrefs()
    {
        DeleteAllMyPrefs();
    }

    public string LoadCharacter()
    {
        // An unset key yields the default character id, which Player also treats as always
        // unlocked.
        return ObscuredPrefs.GetString("Character", "Bruce");
    }

    public void SaveCharacter(string inValue)
    {
        ObscuredPrefs.SetString("Character", inValue);
    }
    
    public string LoadCharactersUnlocked()
    {
        return ObscuredPrefs.GetString("CharactersUnlocked", "Bruce");
    }

    public void SaveCharactersUnlocked(string inString)
    {
        // A null list becomes the default id alone, so the stored value is never null.
        if(inString == null)
        {
            inString                    = "Bruce";
        }

        ObscuredPrefs.SetString("CharactersUnlocked", inString);
    }
    
    public float LoadSoundFXVolume()
    {
        return ObscuredPrefs.GetFloat("SoundFXVolume", 0);
    }

    public void SaveSoundFxVolume(float inValue)
    {
        ObscuredPrefs.SetFloat("SoundFXVolume", inValue);
    }

    public float LoadMusicVolume()
    {
        // Defaults differ per volume: 0 for effects and -5 for music, used until a value is saved.
        return ObscuredPrefs.GetFloat("MusicVolume", -5);
    }

    public void SaveMusicVolume(float inValue)
    {
        ObscuredPrefs.SetFloat("MusicVolume", inValue);
    }

    public int LoadHighScore()
    {
        return ObscuredPrefs.GetInt("HighScore", 0);
    }

    public void SaveHighScore(int inValue)
    {
        // Stores whatever is passed; no comparison with the previous high score is done here.
        ObscuredPrefs.SetInt("HighScore", inValue);
    }

    public int LoadTokens()
    {
        return ObscuredPrefs.GetInt("Tokens", 0);
    }

    public void SaveTokens(int inValue)
    {
        ObscuredPrefs.SetInt("Tokens", inValue);
    }

    public string LoadHighScoreNameLastUsed()
    {
        return ObscuredPrefs.GetString("HighScoreNameLastUsed", "");
    }

    public void SaveHighScoreNameLastUsed(string inString)
    {
        if(inString == null)
        {
            inString                    = "";
        }

        ObscuredPrefs.SetString("HighScoreNameLastUsed", inString);
    }

    public int LoadTotalGames()
    {
        return ObscuredPrefs.GetInt("TotalGames", 0);
    }

    public void SaveTotalGames(int inValue)
    {
        ObscuredPrefs.SetInt("TotalGames", inValue);
    }

    public int LoadTotalTime()
    {
        return ObscuredPrefs.GetInt("TotalTime", 0);
    }

    public void SaveTotalTime(int inValue)
    {
        ObscuredPrefs.SetInt("TotalTime", inValue);
    }

    public int LoadTotalDistance()
    {
        return ObscuredPrefs.GetInt("TotalDistance", 0);
    }

    public void SaveTotalDistance(int inValue)
    {
        ObscuredPrefs.SetInt("TotalDistance", inValue);
    }

    public int LoadPowerupShieldLevel()
    {
        // Power-up levels default to 1 and the multiplier value to 2, unlike the counters that
        // default to 0.
        return ObscuredPrefs.GetInt("PowerupShieldLevel", 1);
    }

    public void SavePowerupShieldLevel(int inValue)
    {
        ObscuredPrefs.SetInt("PowerupShieldLevel", inValue);
    }

    public int LoadPowerupMagnetLevel()
    {
        return ObscuredPrefs.GetInt("PowerupMagnetLevel", 1);
    }

    public void SavePowerupMagnetLevel(int inValue)
    {
        ObscuredPrefs.SetInt("PowerupMagnetLevel", inValue);
    }

    public int LoadPowerupMultiplierLevel()
    {
        return ObscuredPrefs.GetInt("PowerupMultiplierLevel", 1);
    }

    public void SavePowerupMultiplierLevel(int inValue)
    {
        ObscuredPrefs.SetInt("PowerupMultiplierLevel", inValue);
    }

    public int LoadPowerupMultiplierValue()
    {
        return ObscuredPrefs.GetInt("PowerupMultiplierValue", 2);
    }

    public void SavePowerupMultiplierValue(int inValue)
    {
        ObscuredPrefs.SetInt("PowerupMultiplierValue", inValue);
    }

    public int LoadMaxDistance()
    {
        return ObscuredPrefs.GetInt("MaxDistance", 0);
    }

    public void SaveMaxDistance(int inValue)
    {
        ObscuredPrefs.SetInt("MaxDistance", inValue);
    }

    public int LoadTokenPilePurchases()
    {
        return ObscuredPrefs.GetInt("TokenPilePurchases", 0);
    }

    public void SaveTokenPilePurchases(int inValue)
    {
        ObscuredPrefs.SetInt("TokenPilePurchases", inValue);
    }

    public int LoadTokenMoundPurchases()
    {
        return ObscuredPrefs.GetInt("TokenMoundPurchases", 0);
    }

    public void SaveTokenMoundPurchases(int inValue)
    {
        ObscuredPrefs.SetInt("TokenMoundPurchases", inValue);
    }

    public int LoadTokenHeapPurchases()
    {
        return ObscuredPrefs.GetInt("TokenHeapPurchases", 0);
    }

    public void SaveTokenHeapPurchases(int inValue)
    {
        ObscuredPrefs.SetInt("TokenHeapPurchases", inValue);
    }

    public bool LoadTutorialCompleted()
    {
        return ObscuredPrefs.GetBool("TutorialCompleted", false);
    }

    public void SaveTutorialCompleted(bool inValue)
    {
        ObscuredPrefs.SetBool("TutorialCompleted", inValue);
    }

    public bool LoadSocialAutoLogIn()
    {
        return ObscuredPrefs.GetBool("SocialAutoLogIn", false);
    }

    public void SaveSocialAutoLogIn(bool inValue)
    {
        ObscuredPrefs.SetBool("SocialAutoLogIn", inValue);
    }

    public string LoadMissionActive()
    {
        // Reading also refreshes the cache, so a following Save with the same string does no
        // write. An unset key gives "0:0".
        savedMiActive                   = ObscuredPrefs.GetString("MiActive", "0:0");
        return savedMiActive;
    }

    public void SaveMissionActive(string inString)
    {
        if(inString == null)
        {
            inString                    = "0:0";
        }
        
        // C# string != compares contents, so an equal string from elsewhere still counts as
        // unchanged and is not rewritten.
        if(savedMiActive != inString)
        {
            ObscuredPrefs.SetString("MiActive", inString);
            savedMiActive               = inString;
        }
    }

    public string LoadMissionCompleted()
    {
        savedMiCompleted                = ObscuredPrefs.GetString("MiCompleted", "0");
        return savedMiCompleted;
    }

    public void SaveMissionCompleted(string inString)
    {
        if(inString == null)
        {
            inString                    = "0";
        }

        // Same change check as the active mission, with "0" as both the null replacement and the
        // unset default.
        if(savedMiCompleted != inString)
        {
            ObscuredPrefs.SetString("MiCompleted", inString);
            savedMiCompleted            = inString;
        }
    }

    public string LoadLeaderboardEntry(int leaderboardEntryIndex)
    {
        // Valid slots are 0 to 9, the same keys DeleteAllMyPrefs removes. Index 3 reads key
        // Leaderboard3, while -1 or 10 returns an empty string without touching storage.
        if(leaderboardEntryIndex < 0 || leaderboardEntryIndex > 9)
        {
            return "";
        }
        else
        {
            return ObscuredPrefs.GetString("Leaderboard" + leaderboardEntryIndex, "");
        }
    }

    public void SaveLeaderboardEntry(int leaderboardEntryIndex, string inString)
    {
        if(inString == null)
        {
            // Null is replaced before the range check. An index outside 0 to 9 is dropped
            // silently, so nothing is stored.
            inString                    = "";
        }

        if(leaderboardEntryIndex < 0 || leaderboardEntryIndex > 9)
        {
            return;
        }

        ObscuredPrefs.SetString("Leaderboard" + leaderboardEntryIndex, inString);
    }

    public void CommitPrefs()
    {
        // Flushes pending sets and deletes to disk. No Save method here calls this itself, so
        // callers commit after a batch of writes.
        ObscuredPrefs.Save();
    }
}
