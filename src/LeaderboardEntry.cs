using UnityEngine;

/// <summary>
/// One place of the local leaderboard. A LeaderScore of -1 marks an empty place.
/// </summary>
public class LeaderboardEntry
{
    public string LeaderName = "";
    public int LeaderScore = -1;
}
