using UnityEngine;

/// <summary>
/// Layout data for filling a level. Within each lane, the Objects, Positions and ExtraInfo arrays
/// are parallel, entry by entry.
/// </summary>
[CreateAssetMenu(fileName = "New FilledParkwaySo", menuName = "FilledParkwaySo")]
[System.Serializable]public class FilledParkwaySo : ScriptableObject
{
    // to help identify and organize filled levels
    public string Description;

    public string Notes;

    /// <summary>
    /// When set, SpawnManager never mirrors this fill's sides.
    /// </summary>
    public bool StaticSides;

    public FillItemTypes[] LaneOutsideOneObjects;
    public int[] LaneOutsideOnePositions;
    public float[] LaneOutsideOneExtraInfo;

    public FillItemTypes[] LaneOutsideTwoObjects;
    public int[] LaneOutsideTwoPositions;
    public float[] LaneOutsideTwoExtraInfo;

    public FillItemTypes[] MiddleRoadObjects;
    public int[] MiddleRoadPositions;
    public float[] MiddleRoadExtraInfo;

    public FillItemTypes[] MiddleGrassObjects;
    public int[] MiddleGrassPositions;
    public float[] MiddleGrassExtraInfo;
}
