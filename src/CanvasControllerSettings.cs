/*
 * Settings menu. Each time it opens, it syncs its two volume sliders from AudioManager and shows a
 * logout control only while SocialManager reports a login. The slider callbacks truncate the
 * slider value to an integer. Only when that differs from the current volume do they apply it to
 * AudioManager and save it through PersistenceManager. Every button acts only in the SETTINGS_MENU
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasControllerSettings : CanvasController
{
    private PersistenceManager persistenceManager;
    private AudioManager audioManager;

    [SerializeField] private CanvasControllerShop canvasControllerShop;
    [SerializeField] private SocialManager socialManager;


    [SerializeField] private Slider soundsFxVolumeSlider;
    [SerializeField] private Slider musicVolumeSlider;

    [SerializeField] private GameObject socialLogoutGo;

    #region INITIALIZATION
    protected override void Start()
    {
        base.Start();
        persistenceManager = PersistenceManager.Instance;
        audioManager = AudioManager.Instance;

    }
    #endregion

    #region ANIMATE
    public override void EnableCanvas(bool doAnimate = true)
    {
        base.EnableCanvas(doAnimate);

        SetVolumeSliderValues();

        SetSocialLogoutSettings();
    }
    #endregion

    private void SetSocialLogoutSettings()
    {
        // Hidden first and then shown only when logged in, so the control always ends up matching
        // the current login status.
        socialLogoutGo.SetActive(false);
        if (socialManager.IsLoggedIn)
        {
            socialLogoutGo.SetActive(true);
        }
    }

    private void SetVolumeSliderValues()
    {
        // Setting a Slider's value raises its onValueChanged when the value changes. The integer
        // comparison in the callbacks below makes such a call do nothing when the volume is
        // already equal.
        soundsFxVolumeSlider.value = audioManager.GetSoundEffectsVolume();
        musicVolumeSlider.value = audioManager.GetBackgroundMusicVolume();
    }

    public void XButton()
    {
        if(GameManager.GameState == GameStates.SETTINGS_MENU)
        {
            uIManager.SetCanvasActive(CanvasTypes.SETTINGS, false);
        }
    }

    #region BUTTONS_HANDLING
    public void ButtonCharacterShop()
    {
        if (GameManager.GameState == GameStates.SETTINGS_MENU)
        {
            // The shop canvas is opened over settings and then switched to its characters area.
            uIManager.SetCanvasActive(CanvasTypes.SHOP, true);
            canvasControllerShop.SetActiveArea(ShopAreas.CHARACTERS);
        }
    }
    #endregion

    #region SINGLE_CANVAS_SLIDERS
    /// <summary>
    /// Called by slider instead of UIManager to save persistence
    /// </summary>
    /// <param name="inVolume"></param>
    public void SoundEffectsVolumeSlider(float inVolume)
    {
        // Both sides are truncated before comparing. With the volume at 7 and the slider at 7.9,
        // both give 7, so nothing is applied or saved. At 8.0 the new value 8 is set and
        // persisted.
        if ((int)audioManager.GetSoundEffectsVolume() != (int)inVolume)
        {
            audioManager.SetSoundEffectsVolume((int)inVolume);
            persistenceManager.SaveSoundFxVolume((int)inVolume);
        }
    }

    /// <summary>
    /// Called by slider instead of UIManager to save persistence
    /// </summary>
    /// <param name="inVolume"></param>
    public void BackgroundMusicVolumeSlider(float inVolume)
    {
        // Same truncate-and-compare rule as the sound effects slider, applied to music volume.
        if ((int)audioManager.GetBackgroundMusicVolume() != (int)inVolume)
        {
            audioManager.SetBackgroundMusicVolume((int)inVolume);
            persistenceManager.SaveMusicVolume((int)inVolume);
        }
    }
    #endregion

    #region LOGOUT

    public void ButtonLogoutSocial()
    {
        if (GameManager.GameState == GameStates.SETTINGS_MENU)
        {
            socialManager.LogOut();

            // Re-checks the login status after logging out, so the logout control hides once
            // SocialManager no longer reports a login.
            SetSocialLogoutSettings();
        }
    }
    #endregion
}
