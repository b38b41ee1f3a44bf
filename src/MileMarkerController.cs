using TMPro;
using UnityEngine;

/// <summary>
/// Kilometre marker beside the parkway. It is a ParkwayItem, so a recycled stretch returns it to
/// the pool.
/// </summary>
public class MileMarkerController : ParkwayItem
{
    [SerializeField] private TMP_Text markerText;

    public void SetText(string kilometres)
    {
        markerText.text = kilometres;
    }
}
