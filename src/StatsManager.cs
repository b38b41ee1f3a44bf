/*
 * Holds the player's five lifetime stats in memory, loads them from PersistenceManager in Start,
 * and writes back only those that have grown since the last save, followed by one commit. Each
 * stat has a last-saved copy that PersistIfNecessary compares against and updates after writing.
 */
using UnityEngine;

public class StatsManager : MonoBehaviour
{
    private int lastTotalGames;
    private int lastHighScore;
    private int lastMaxDistance;
    private int lastTotalDistance;
    private int lastTotalTime;

    public int TotalGames { get; set; }
    public int HighScore { get; set; }
    public int MaxDistance { get; set; }
    public int TotalDistance { get; set; }
    public int TotalTime { get; set; }

    private PersistenceManager persistenceManager;

    private void Awake()
    {
        // Awake only caches the reference, which needs PersistenceManager.Instance to be assigned
        // already, and the loading waits for Start.
        persistenceManager = PersistenceManager.Instance;
    }

    private void Start ()
    {
        TotalGames = persistenceManager.LoadTotalGames();
        lastTotalGames = TotalGames;
        HighScore = persistenceManager.LoadHighScore();
        lastHighScore = HighScore;
        MaxDistance = persistenceManager.LoadMaxDistance();
        lastMaxDistance = MaxDistance;
        TotalDistance = persistenceManager.LoadTotalDistance();
        lastTotalDistance = TotalDistance;
        TotalTime = persistenceManager.LoadTotalTime();
        lastTotalTime = TotalTime;
    }

    /// <summary>
    /// Only persist to PlayerPrefs if we need a disk write. 
    /// Avoid unnecessary disk writes to save battery life & long-term SSD life (?)
    /// </summary>
    public void PersistIfNecessary()
    {
        bool commitNeeded = false;

        // Only an increase counts as a change, so a stat set lower than its last saved value is
        // never written. Example: with lastTotalGames 10 and TotalGames 11, 11 is saved and a
        // commit is marked; a second call with no change writes nothing.
        if (lastTotalGames < TotalGames)
        {
            persistenceManager.SaveTotalGames(TotalGames);
            lastTotalGames = TotalGames;
            commitNeeded = true;
        }

        if (lastTotalTime < TotalTime)
        {
            persistenceManager.SaveTotalTime(TotalTime);
            lastTotalTime = TotalTime;
            commitNeeded = true;
        }

        if (lastHighScore < HighScore)
        {
            persistenceManager.SaveHighScore(HighScore);
            lastHighScore = HighScore;
            commitNeeded = true;
        }

        if (lastMaxDistance < MaxDistance)
        {
            persistenceManager.SaveMaxDistance(MaxDistance);
            lastMaxDistance = MaxDistance;
            commitNeeded = true;
        }

        if (lastTotalDistance < TotalDistance)
        {
            persistenceManager.SaveTotalDistance(TotalDistance);
            lastTotalDistance = TotalDistance;
            commitNeeded = true;
        }

        // The commit runs once after all five checks rather than once per stat, and is skipped
        // when nothing grew.
        if (commitNeeded)
        {
            persistenceManager.CommitPrefs();
        }
    }
}
