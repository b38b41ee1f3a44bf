/*
 * Shows an icon with a fill-based progress image for each of the shield, magnet and multiplier
 * powerups, and can move the icons between three screen slots. Awake records the icons' starting
 * local positions as slots 0 to 2. SetPowerupPosition then moves a given icon into one of those
 * slots. Progress values are written to each Image's fillAmount, which Unity clamps to the 0 to 1
 * range. A static Instance gives other code direct access.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasControllerPowerups : CanvasController
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one stored.
    /// </summary>
    public static CanvasControllerPowerups Instance;

    [SerializeField] private GameObject shieldPowerupGo;
    [SerializeField] private GameObject magentPowerupGo;
    [SerializeField] private GameObject multiplierPowerupGo;

    [SerializeField] private Image shieldProgressImage;
    [SerializeField] private Image magnetProgressImage;
    [SerializeField] private Image multiplierProgressImage;

    private Vector3[] powerupPositions;

    #region UNITY_CALLS
    protected override void Awake()
    {
        Instance = this;

        base.Awake();
        //Save powerup positions for placement
        powerupPositions = new Vector3[3];
        powerupPositions[0] = shieldPowerupGo.transform.localPosition;
        powerupPositions[1] = magentPowerupGo.transform.localPosition;
        powerupPositions[2] = multiplierPowerupGo.transform.localPosition;
    }
    #endregion

    
    public void ShieldPowerupGoActive(bool activeOrFalse)
    {
        shieldPowerupGo.SetActive(activeOrFalse);
    }
    public void MagnetPowerupGoActive(bool activeOrFalse)
    {
        magentPowerupGo.SetActive(activeOrFalse);
    }
    public void MultiplierPowerupGoActive(bool activeOrFalse)
    {
        multiplierPowerupGo.SetActive(activeOrFalse);
    }

    #region POWERUP_POSITION
    /// <summary>
    /// The index must be 0 to 2, or the array access throws. For example,
    /// SetPowerupPosition(MAGNET, 0) moves the magnet icon to where the shield icon started. NONE
    /// leaves everything in place.
    /// </summary>
    public void SetPowerupPosition(PowerupTypes powerupType, int powerupPositionIndex)
    {
        switch (powerupType)
        {
            case PowerupTypes.NONE:
                break;

            case PowerupTypes.MAGNET:
                magentPowerupGo.transform.localPosition = powerupPositions[powerupPositionIndex];
                break;

            case PowerupTypes.MULTIPLIER:
                multiplierPowerupGo.transform.localPosition = powerupPositions[powerupPositionIndex];
                break;

            case PowerupTypes.SHIELD:
                shieldPowerupGo.transform.localPosition = powerupPositions[powerupPositionIndex];
                break;
        }
    }
    #endregion

    /// <summary>
    /// Routes the value to the matching powerup's progress image. NONE does nothing.
    /// </summary>
    public void SetPowerupValueProgressValue(PowerupTypes powerupType, float inValue)
    {
        switch (powerupType)
        {
            case PowerupTypes.NONE:
                break;

            case PowerupTypes.MAGNET:
                SetMagnetPowerupProgressValue(inValue);
                break;

            case PowerupTypes.SHIELD:
                SetShieldPowerupProgressValue(inValue);
                break;

            case PowerupTypes.MULTIPLIER:
                SetMultiplierPowerupProgressValue(inValue);
                break;
        }
    }

    #region POWERUP_PROGRESS_VALUES
    public void SetShieldPowerupProgressValue(float inValue)
    {
        shieldProgressImage.fillAmount = inValue;
    }

    public void SetMagnetPowerupProgressValue(float inValue)
    {
        magnetProgressImage.fillAmount = inValue;
    }

    public void SetMultiplierPowerupProgressValue(float inValue)
    {
        multiplierProgressImage.fillAmount = inValue;
    } 
    #endregion
}
