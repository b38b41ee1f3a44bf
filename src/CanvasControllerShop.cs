/*
 * Drives the shop canvas, which has three tabs: powerup upgrades, character unlocks and token
 * bundles. Opening the canvas always shows the upgrades tab, and each tab switch hides every area
 * and resets every tab tint before showing and refreshing one. Upgrade and character purchases
 * check the balance through gameManager, spend tokens, update PowerupManager or Player, then
 * redraw the affected area and the separate token display. While the player browses characters the
 * live player model is swapped, and lastUnlockedCharacterId keeps the owned character that XButton
 * restores on exit. Every button does nothing unless the game state is SHOP.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CanvasControllerShop : CanvasController
{
    #region Serialized Fields

    [SerializeField]
    private Player player = null;

    #endregion

    #region Private Variables

    private PersistenceManager persistenceManager = null;
    private AudioManager audioManager = null;
    private UnityAnalyticsManager unityAnalyticsManager;


    [SerializeField]
    private PowerupManager powerupManager = null;

    [SerializeField]
    private CanvasControllerTokenDisplay canvasControllerTokenDisplay = null;

    [SerializeField]
    private UnityIAPManager unityIAPManager = null;


    [SerializeField]
    private GameObject areaUpgrades = null;

    [SerializeField]
    private GameObject areaCharacters = null;

    [SerializeField]
    private GameObject areaTokens = null;


    [SerializeField]
    private Image imageAreaUpgrades = null;

    [SerializeField]
    private Image imageAreaCharaceters = null;

    [SerializeField]
    private Image imageAreaTokens = null;


    [SerializeField]
    private Color normalTopButtonColorTint;

    [SerializeField]
    private Color activeTopButtonColorTint;


    [SerializeField]
    private Sprite LevelOnSprite = null;

    [SerializeField]
    private Sprite LevelOffSprite = null;


    [SerializeField]
    private Color UpgradeAvailableColor;

    [SerializeField]
    private Color UpgradeNotAvailableColor;


    [SerializeField]
    private Image[] magnetLevelImages;

    [SerializeField]
    private Image magnetButtonBackgroundImage = null;


    [SerializeField]
    private TMP_Text magentUpgradeAmountText = null;
    [SerializeField]
    private GameObject magnetPurchaseButton = null;


    [SerializeField]
    private Image[] shieldLevelImages;

    [SerializeField]
    private Image shieldButtonBackgroundImage = null;


    [SerializeField]
    private TMP_Text shieldUpgradeAmountText = null;
    [SerializeField]
    private GameObject shieldPurchaseButton = null;


    [SerializeField]
    private Image[] multiplierLevelImages;

    [SerializeField]
    private Image multiplierButtonBackgroundImage = null;


    [SerializeField]
    private TMP_Text multiplierUpgradeAmountText = null;
    [SerializeField]
    private GameObject multiplierPurchaseButton = null;


    [SerializeField]
    private GameObject characterSelectedGo = null;

    [SerializeField]
    private GameObject characterPurchaseButton = null;

    [SerializeField]
    private Image characterPurchaseButtonBackgroundImage = null;

    [SerializeField]
    private TMP_Text characterPurchaseUnlockPriceText = null;


    /// <summary>
    /// The character shown in the characters area; ButtonPurchaseCharacter spends tokens on this
    /// one. It is set when the characters tab opens and on each browse press.
    /// </summary>
    private CharacterSettings currentShopActiveCharacterSettings;

    /// <summary>
    /// Text id of the unlocked character that XButton puts back on the player, so leaving the shop
    /// while a locked character is on display reverts to an owned one.
    /// </summary>
    private string lastUnlockedCharacterId;

    /// <summary>
    /// Tells UpdateCharacter whether the call came from browsing: only then does it replace the
    /// shop's active character, swap the player's model and save the choice. Opening the tab and
    /// buying clear it so those calls only redraw the area.
    /// </summary>
    private bool characterChangedViaButton = false;

    /// <summary>
    /// Character count cached once in Start and used to wrap the browsing index at both ends.
    /// </summary>
    private int numCharacters;

    #endregion

    protected override void Start()
    {
        base.Start();

        persistenceManager = PersistenceManager.Instance;

        unityAnalyticsManager = UnityAnalyticsManager.Instance;

        audioManager = AudioManager.Instance;

        numCharacters = player.GetNumCharacters();

        // The player's own character until the player unlocks or browses to an unlocked one.
        lastUnlockedCharacterId = player.GetCurrentCharacterSettings().TextId;
    }

    /// <summary>
    /// Public Method From UIManager does canvases and other stuff
    /// </summary>
    /// <param name="doAnimate"></param>
    public override void EnableCanvas(bool doAnimate = true)
    {
        // Every open lands on the upgrades tab, which also redraws its pips, prices and colours
        // from the current token balance.
        base.EnableCanvas(doAnimate);

        // Do any setup stuff here
        SetActiveArea(ShopAreas.UPGRADES);
    }


    #region handle upgrades shop area for shop

    /// <summary>
    ///  sets active area for shop - handle shop area for shop
    /// </summary>
    /// <param name="shopArea"></param>
    public void SetActiveArea(ShopAreas shopArea)
    {
        // All areas are hidden and all tints reset first, so one area and one tint are active
        // after the switch; a value the switch does not handle leaves every area hidden.
        areaUpgrades.SetActive(false);
        areaCharacters.SetActive(false);
        areaTokens.SetActive(false);

        imageAreaUpgrades.color = normalTopButtonColorTint;
        imageAreaCharaceters.color = normalTopButtonColorTint;
        imageAreaTokens.color = normalTopButtonColorTint;

        switch (shopArea)
        {
            case ShopAreas.UPGRADES:
                areaUpgrades.SetActive(true);
                UpdateUpgradesItems();
                imageAreaUpgrades.color = activeTopButtonColorTint;
                break;

            case ShopAreas.CHARACTERS:
                player.AnimatorActiveOrFalse(false);
                player.AnimatorActiveOrFalse(true);
                areaCharacters.SetActive(true);
                imageAreaCharaceters.color = activeTopButtonColorTint;
                // Cleared so UpdateCharacter only redraws the player's current character, without
                // swapping or saving it.
                characterChangedViaButton = false;

                currentShopActiveCharacterSettings = player.GetCurrentCharacterSettings();
                UpdateCharacter(currentShopActiveCharacterSettings);
                break;

            case ShopAreas.TOKENS:
                // Purchasing is initialised each time the tokens tab opens, not once at startup.
                unityIAPManager.InitializePurchasing();
                areaTokens.SetActive(true);
                imageAreaTokens.color = activeTopButtonColorTint;
                break;

            default:

                break;
        }
    }


    /// <summary>
    /// Handle Magnets, Shields, and Multipliers
    /// </summary>
    private void UpdateUpgradesItems()
    {
        // The level arrays are indexed 0 to 4 below, so each needs at least five images, one pip
        // per level.
        int magnetLevel = powerupManager.GetMagnetLevel();
        int shieldLevel = powerupManager.GetShieldLevel();
        int multiplierLevel = powerupManager.GetMultiplierLevel();

        // Pip j is lit when j is below the level: at level 3, pips 0, 1 and 2 get LevelOnSprite
        // and pips 3 and 4 get LevelOffSprite.
        for (int j = 0; j < 5; j++)
        {
            SetLevelImageToOnOrOff(magnetLevelImages[j], j < magnetLevel);
            SetLevelImageToOnOrOff(shieldLevelImages[j], j < shieldLevel);
            SetLevelImageToOnOrOff(multiplierLevelImages[j], j < multiplierLevel);
        }

        // Prices are formatted with the invariant culture, so the text does not depend on the
        // device locale.
        magentUpgradeAmountText.text = powerupManager.GetMagnetUpgradeAmount().ToString(CultureInfo.InvariantCulture);
        shieldUpgradeAmountText.text = powerupManager.GetShieldUpgradeAmount().ToString(CultureInfo.InvariantCulture);
        multiplierUpgradeAmountText.text = powerupManager.GetMultiplierUpgradeAmount().ToString(CultureInfo.InvariantCulture);

        // Level 5 is the cap; at the cap the purchase button is hidden.
        if (shieldLevel == 5) shieldPurchaseButton.SetActive(false);
        else shieldPurchaseButton.SetActive(true);

        if (magnetLevel == 5) magnetPurchaseButton.SetActive(false);
        else magnetPurchaseButton.SetActive(true);

        if (multiplierLevel == 5) multiplierPurchaseButton.SetActive(false);
        else multiplierPurchaseButton.SetActive(true);

        // The colour marks affordability only: below the cap and with tokens at least the current
        // price. Example: 120 tokens against a price of 150 gives UpgradeNotAvailableColor, yet
        // the button stays visible because only the level decides visibility.
        if (shieldLevel < 5 &&
            gameManager.GetTokens() >= powerupManager.GetShieldUpgradeAmount())
        {
            shieldButtonBackgroundImage.color = UpgradeAvailableColor;
        }
        else
        {
            shieldButtonBackgroundImage.color = UpgradeNotAvailableColor;
        }

        if (magnetLevel < 5 &&
            gameManager.GetTokens() >= powerupManager.GetMagnetUpgradeAmount())
        {
            magnetButtonBackgroundImage.color = UpgradeAvailableColor;
        }
        else
        {
            magnetButtonBackgroundImage.color = UpgradeNotAvailableColor;
        }

        if (multiplierLevel < 5 &&
           gameManager.GetTokens() >= powerupManager.GetMultiplierUpgradeAmount())
        {
            multiplierButtonBackgroundImage.color = UpgradeAvailableColor;
        }
        else
        {
            multiplierButtonBackgroundImage.color = UpgradeNotAvailableColor;
        }
    }

    /// <summary>
    /// Chooses the on or off sprite for one level pip.
    /// </summary>
    private void SetLevelImageToOnOrOff(Image image, bool onImageTrue)
    {
        if (onImageTrue) image.sprite = LevelOnSprite;
        else image.sprite = LevelOffSprite;
    }

    #endregion

    #region buttons

    /// <summary>
    /// Button To sset our Active Shop Area
    /// </summary>
    public void ButtonUpgrades()
    {
        // Tab presses are ignored outside the SHOP state, like every other button here.
        if (GameManager.GameState == GameStates.SHOP)
        {
            SetActiveArea(ShopAreas.UPGRADES);
        }
    }

    /// <summary>
    /// Button To sset our Active Shop Area
    /// </summary>
    public void ButtonCharacters()
    {
        if (GameManager.GameState == GameStates.SHOP)
        {
            SetActiveArea(ShopAreas.CHARACTERS);
        }
    }

    /// <summary>
    /// Button To sset our Active Shop Area
    /// </summary>
    public void ButtonTokens()
    {
        if (GameManager.GameState == GameStates.SHOP)
        {
            SetActiveArea(ShopAreas.TOKENS);
        }
    }

    #region Characters
    /// <summary>
    /// Button To Purchase Characters
    /// </summary>
    public void ButtonPurchaseCharacter()
    {
        if (GameManager.GameState == GameStates.SHOP)
        {
            // Tokens and cost are read first, then the guards run in order: already unlocked, not
            // sold for tokens (cost zero or less), not affordable. Any failure returns with
            // nothing spent.
            int playersTokenCount = gameManager.GetTokens();
            int characterTokenUnlockCost = currentShopActiveCharacterSettings.TokenCostToUnlock;

            // If already unlocked don't continue - do nothing
            if (currentShopActiveCharacterSettings.IsUnlocked) return;

            // If can't be unlocked via token price not set.
            if (currentShopActiveCharacterSettings.TokenCostToUnlock <= 0) return;

            // Check player has enough tokens
            if (playersTokenCount < characterTokenUnlockCost) return;


            // MADE IT HERE? ALL GOOD !!!
            // Subtract the tokens
            gameManager.RemoveTokens(characterTokenUnlockCost, false);


            // Unlock the character
            player.UnlockCharacter(currentShopActiveCharacterSettings.ArrayIndex);
            // Unlocks in Player by array index and also marks this settings object, because
            // UpdateCharacter reads IsUnlocked from it to swap the buy button for the selected
            // marker.
            currentShopActiveCharacterSettings.IsUnlocked = true;

            // Cleared so the following UpdateCharacter only redraws; the model swap and save
            // happen explicitly below.
            characterChangedViaButton = false;

            UpdateCharacter(currentShopActiveCharacterSettings);

            // The bought character becomes both the one XButton restores and the player's current
            // character.
            lastUnlockedCharacterId = currentShopActiveCharacterSettings.TextId;
            player.SetCharacter(lastUnlockedCharacterId);

            //----------- sssssssave!!!--------------

            persistenceManager.SaveCharacter(currentShopActiveCharacterSettings.TextId);

            // A purchase commits the prefs straight after saving the character, which the browsing
            // save in UpdateCharacter does not do.
            persistenceManager.CommitPrefs();

            // sssssssave complete<<<<<<<<<<<---------------

            canvasControllerTokenDisplay.RefreshTokenAmountText();

            // The token display was refreshed just above; the characters area was redrawn earlier.
            audioManager.PlaySound("ShopPurchase");
        }
    }

    #endregion

    #region Upgrades
    /// <summary>
    /// Button To Upgrade
    /// </summary>
    public void ButtonUpgradeMagnet()
    {
        if (GameManager.GameState == GameStates.SHOP)
        {
            // Guards: level below 5, a positive price and enough tokens; otherwise nothing is
            // spent and no sound plays.
            int currentLevel = powerupManager.GetMagnetLevel();
            int tokenCount = gameManager.GetTokens();

            int upgradeAmount = powerupManager.GetMagnetUpgradeAmount();

            if (currentLevel >= 5) return;
            if (upgradeAmount <= 0) return;

            if (tokenCount < upgradeAmount) // not enough tokens
            {
                return;
            }

            // upgradeAmount was read before UpgradeMagnet, so the charge is the price that was on
            // display, not the next level's price.
            audioManager.PlaySound("ShopPurchase");

            powerupManager.UpgradeMagnet();
            gameManager.RemoveTokens(upgradeAmount, true);

            canvasControllerTokenDisplay.RefreshTokenAmountText();

            // Redraws pips, the next price and all three button colours, since the lower balance
            // may make the other upgrades unaffordable too.
            UpdateUpgradesItems();
        }
    }

    /// <summary>
    /// Button To Upgrade
    /// </summary>
    public void ButtonUpgradeShield()
    {
        // Same flow as ButtonUpgradeMagnet, for the shield.
        if (GameManager.GameState == GameStates.SHOP)
        {
            int currentLevel = powerupManager.GetShieldLevel();
            int tokenCount = gameManager.GetTokens();

            int upgradeAmount = powerupManager.GetShieldUpgradeAmount();

            if (currentLevel >= 5) return;
            if (upgradeAmount <= 0) return;

            if (tokenCount < upgradeAmount) // not enough tokens
            {
                return;
            }

            audioManager.PlaySound("ShopPurchase");

            powerupManager.UpgradeShield();
            gameManager.RemoveTokens(upgradeAmount, true);

            canvasControllerTokenDisplay.RefreshTokenAmountText();

            UpdateUpgradesItems();
        }
    }

    /// <summary>
    /// Button To Upgrade
    /// </summary>
    public void ButtonUpgradeMultiplier()
    {
        // Same flow as ButtonUpgradeMagnet, for the multiplier.
        if (GameManager.GameState == GameStates.SHOP)
        {
            int currentLevel = powerupManager.GetMultiplierLevel();
            int tokenCount = gameManager.GetTokens();

            int upgradeAmount = powerupManager.GetMultiplierUpgradeAmount();

            if (currentLevel >= 5) return;
            if (upgradeAmount <= 0) return;

            if (tokenCount < upgradeAmount) // not enough tokens
            {
                return;
            }

            audioManager.PlaySound("ShopPurchase");

            powerupManager.UpgradeMultiplier();
            gameManager.RemoveTokens(upgradeAmount, true);

            canvasControllerTokenDisplay.RefreshTokenAmountText();

            UpdateUpgradesItems();
        }
    }
    #endregion

    #region Tokens
    /// <summary>
    /// Plays the purchase sound and refreshes the token display; it does not redraw upgrade colours
    /// or character prices.
    /// </summary>
    public void TokenSuccessfulPurchaseRefresh()
    {
        audioManager.PlaySound("ShopPurchase");
        canvasControllerTokenDisplay.RefreshTokenAmountText();
    }

    /// <summary>
    /// Button To Purchase Tokens
    /// </summary>
    public void ButtonPurchasePile()
    {
        if (GameManager.GameState == GameStates.SHOP)
        {
            // The click is sent before the purchase attempt, so it is logged whatever the
            // attempt's outcome.
            unityAnalyticsManager.SendStoreItemClickPacket("token_pile");
            unityIAPManager.AttemptPurchase(IAPTypes.TOKEN_PILE);
        }
    }

    /// <summary>
    /// Button To Purchase Tokens
    /// </summary>
    public void ButtonPurchaseMound()
    {
        if (GameManager.GameState == GameStates.SHOP)
        {
            unityAnalyticsManager.SendStoreItemClickPacket("token_mound");
            unityIAPManager.AttemptPurchase(IAPTypes.TOKEN_MOUND);
        }
    }

    /// <summary>
    /// Button To Purchase Tokens
    /// </summary>
    public void ButtonPurchaseHeap()
    {
        if (GameManager.GameState == GameStates.SHOP)
        {
            unityAnalyticsManager.SendStoreItemClickPacket("token_heap");
            unityIAPManager.AttemptPurchase(IAPTypes.TOKEN_HEAP);
        }
    }
    #endregion

    public void ButtonNextCharacter()
    {
        if (GameManager.GameState == GameStates.SHOP)
        {
            // The step starts from the player's current character, not from
            // currentShopActiveCharacterSettings; since browsing also sets the player's character,
            // repeated presses keep advancing.
            int currentIndex = player.GetCurrentCharacterSettings().ArrayIndex;

            characterChangedViaButton = true;

            // Wraps past the end: with 4 characters, index 3 becomes 0.
            if (currentIndex + 1 >= numCharacters)
            {
                currentIndex = 0;
            }
            else
            {
                currentIndex++;
            }

            UpdateCharacter(player.GetCharacterSettings(currentIndex));
        }
    }

    public void ButtonPreviousCharacter()
    {
        if (GameManager.GameState == GameStates.SHOP)
        {
            int currentIndex = player.GetCurrentCharacterSettings().ArrayIndex;

            characterChangedViaButton = true;

            // Wraps below zero: with 4 characters, index 0 becomes 3.
            if (currentIndex - 1 < 0)
            {
                currentIndex = numCharacters - 1;
            }
            else
            {
                currentIndex--;
            }

            UpdateCharacter(player.GetCharacterSettings(currentIndex));
        }
    }

    /// <summary>
    /// Redraws the characters area for one character and, when browsing, makes it the shop's active
    /// character and puts it on the player.
    /// </summary>
    private void UpdateCharacter(CharacterSettings thisCharacterSettings)
    {
        if (characterChangedViaButton)
        {
            currentShopActiveCharacterSettings = thisCharacterSettings;

            // Change the actual character
            player.SetCharacter(thisCharacterSettings.TextId);
        }

        // Set rotation
        player.SetRotation(Quaternion.Euler(thisCharacterSettings.RotationEulerSettings));

        characterSelectedGo.SetActive(thisCharacterSettings.IsUnlocked);
        characterPurchaseButton.SetActive(!thisCharacterSettings.IsUnlocked);

        // Compares tokens with the unlock cost; the button is hidden for unlocked characters, so
        // the colour only matters for locked ones.
        characterPurchaseButtonBackgroundImage.color = gameManager.GetTokens() >= thisCharacterSettings.TokenCostToUnlock ? UpgradeAvailableColor : UpgradeNotAvailableColor;

        characterPurchaseUnlockPriceText.text = thisCharacterSettings.TokenCostToUnlock.ToString();

        // Only unlocked characters become the restore target and get saved, so browsing onto a
        // locked one never saves it.
        if (thisCharacterSettings.IsUnlocked)
        {
            lastUnlockedCharacterId = thisCharacterSettings.TextId;

            if (characterChangedViaButton)
            {
                //----------- sssssssave!!!--------------
                persistenceManager.SaveCharacter(thisCharacterSettings.TextId);

                // sssssssave complete<<<<<<<<<<<---------------
            }
        }
    }

    /// <summary>
    /// Button To Exit The Shop
    /// </summary>
    public void XButton()
    {
        if (GameManager.GameState == GameStates.SHOP)
        {
            // Puts back the last unlocked character before closing, undoing any locked character
            // left on the player by browsing.
            player.SetCharacter(lastUnlockedCharacterId);
            uIManager.SetCanvasActive(CanvasTypes.SHOP, false);
        }
    }

    #endregion
}
