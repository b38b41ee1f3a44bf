using UnityEngine;

/// <summary>
/// The local top ten, best first. Each place is kept through PersistenceManager as "score|name";
/// an empty string is an empty place.
/// </summary>
public class LeaderboardManager : MonoBehaviour
{
    public const int NumPlaces = 10;

    private readonly LeaderboardEntry[] entries = new LeaderboardEntry[NumPlaces];
    private PersistenceManager persistenceManager;
    private string highScoreNameLastUsed;

    /// <summary>
    /// Place of the last run given to PlaceScore, or -1 if it did not make the board.
    /// </summary>
    private int lastRunPlace = -1;

    /// <summary>
    /// The name new places get; setting it stages the save, UpdateName commits.
    /// </summary>
    public string HighScoreNameLastUsed
    {
        get { return highScoreNameLastUsed; }
        set
        {
            highScoreNameLastUsed = value;
            persistenceManager.SaveHighScoreNameLastUsed(value);
        }
    }

    private void Start()
    {
        persistenceManager = PersistenceManager.Instance;
        highScoreNameLastUsed = persistenceManager.LoadHighScoreNameLastUsed();

        for (int i = 0; i < NumPlaces; i++)
        {
            entries[i] = new LeaderboardEntry();
            string saved = persistenceManager.LoadLeaderboardEntry(i);
            int bar = saved.IndexOf('|');
            if (bar > 0 && int.TryParse(saved.Substring(0, bar), out int score))
            {
                entries[i].LeaderScore = score;
                entries[i].LeaderName = saved.Substring(bar + 1);
            }
        }
    }

    private void SaveEntry(int place)
    {
        LeaderboardEntry entry = entries[place];
        persistenceManager.SaveLeaderboardEntry(place, entry.LeaderScore == -1 ? "" : entry.LeaderScore + "|" + entry.LeaderName);
    }

    /// <summary>
    /// Number of filled places.
    /// </summary>
    public int GetLeaderboardEntryCount()
    {
        int count = 0;
        for (int i = 0; i < NumPlaces; i++)
        {
            if (entries[i].LeaderScore != -1)
            {
                count++;
            }
        }

        return count;
    }

    public LeaderboardEntry GetLeaderboardEntry(int place)
    {
        return entries[place];
    }

    /// <summary>
    /// Puts a run's score below every equal or better score, under HighScoreNameLastUsed, pushing
    /// the tenth place off. Returns the place (0 is first), or -1 when the score is too low. Saves
    /// the places; the caller commits.
    /// </summary>
    public int PlaceScore(int score)
    {
        lastRunPlace = -1;
        for (int i = 0; i < NumPlaces; i++)
        {
            if (entries[i].LeaderScore < score)
            {
                lastRunPlace = i;
                break;
            }
        }

        if (lastRunPlace == -1)
        {
            return -1;
        }

        for (int i = NumPlaces - 1; i > lastRunPlace; i--)
        {
            entries[i] = entries[i - 1];
        }

        entries[lastRunPlace] = new LeaderboardEntry { LeaderName = highScoreNameLastUsed, LeaderScore = score };

        for (int i = lastRunPlace; i < NumPlaces; i++)
        {
            SaveEntry(i);
        }

        return lastRunPlace;
    }

    /// <summary>
    /// Renames the last run's place, if it made the board, and commits.
    /// </summary>
    public void UpdateName(string newName)
    {
        if (lastRunPlace != -1)
        {
            entries[lastRunPlace].LeaderName = newName;
            SaveEntry(lastRunPlace);
        }

        persistenceManager.CommitPrefs();
    }
}
