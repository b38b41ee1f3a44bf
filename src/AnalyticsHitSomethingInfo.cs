/// <summary>
/// Snapshot of run progress plus the parkway and item hit, for analytics reporting.
/// </summary>
public struct AnalyticsHitSomethingInfo
{
  public int ParkwaysProcessed;
  public int CurrentScore;
  public int CurrentDistance;
  public int CurrentRunTime;
  public string ParkwayName;
  public string HitItemName;
}
