/*
 * Sells three consumable token packs through Unity IAP. InitializePurchasing registers the three
 * product ids, and OnInitialized stores the controller that AttemptPurchase needs before it can
 * map an IAPTypes value to a product id. The store then calls ProcessPurchase, which adds the
 * pack's tokens, raises that pack's saved purchase count, commits the prefs and refreshes the shop
 * before reporting Complete. A missing controller or a failed purchase brings up the user message
 * canvas; a failed initialization is only logged.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the three token packs through the store. A paid pack adds its tokens, counts the purchase
/// and commits; anything the store does not complete is told to the player.
/// </summary>
public class UnityIAPManager : MonoBehaviour, IStoreListener
{
    private const string TokenPileId = "token_pile";
    private const string TokenMoundId = "token_mound";
    private const string TokenHeapId = "token_heap";

    [SerializeField] private CanvasControllerShop canvasControllerShop;
    [SerializeField] private CanvasControllerUserMessage canvasControllerUserMessage;
    [SerializeField] private int tokenPileAmount = 50;
    [SerializeField] private int tokenMoundAmount = 150;
    [SerializeField] private int tokenHeapAmount = 400;

    private IStoreController storeController;

    /// <summary>
    /// Called each time the shop's token tab opens; the store is set up once.
    /// </summary>
    public void InitializePurchasing()
    {
        // The controller is set only by OnInitialized, so after OnInitializeFailed it is still
        // null and the next opening of the token tab tries again.
        if (storeController != null)
        {
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(TokenPileId, ProductType.Consumable);
        builder.AddProduct(TokenMoundId, ProductType.Consumable);
        builder.AddProduct(TokenHeapId, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void AttemptPurchase(IAPTypes iapType)
    {
        // Still null while initialization is pending or after it failed.
        if (storeController == null)
        {
            TellPlayer("Store unavailable", "The store could not be reached. Please try again later.");
            return;
        }

        // An IAPTypes value other than the three packs starts no purchase and shows no message.
        switch (iapType)
        {
            case IAPTypes.TOKEN_PILE:
                storeController.InitiatePurchase(TokenPileId);
                break;
            case IAPTypes.TOKEN_MOUND:
                storeController.InitiatePurchase(TokenMoundId);
                break;
            case IAPTypes.TOKEN_HEAP:
                storeController.InitiatePurchase(TokenHeapId);
                break;
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    /// <summary>
    /// Returning Complete tells the store the purchase is finished, so it is not delivered again.
    /// An unknown product id adds no tokens but still commits, refreshes the shop and returns
    /// Complete.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        PersistenceManager persistenceManager = PersistenceManager.Instance;
        GameManager gameManager = GameManager.Instance;

        switch (args.purchasedProduct.definition.id)
        {
            case TokenPileId:
                gameManager.AddTokens(tokenPileAmount, false);
                // The stored count plus one, so a third pile purchase saves 3.
                persistenceManager.SaveTokenPilePurchases(persistenceManager.LoadTokenPilePurchases() + 1);
                break;
            case TokenMoundId:
                gameManager.AddTokens(tokenMoundAmount, false);
                persistenceManager.SaveTokenMoundPurchases(persistenceManager.LoadTokenMoundPurchases() + 1);
                break;
            case TokenHeapId:
                gameManager.AddTokens(tokenHeapAmount, false);
                persistenceManager.SaveTokenHeapPurchases(persistenceManager.LoadTokenHeapPurchases() + 1);
                break;
        }

        persistenceManager.CommitPrefs();
        canvasControllerShop.TokenSuccessfulPurchaseRefresh();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        TellPlayer("Purchase not completed", "No payment was taken and no tokens were added.");
    }

    /// <summary>
    /// The message canvas blanks its texts when shown, so they are set after showing it.
    /// </summary>
    private void TellPlayer(string title, string message)
    {
        UIManager.Instance.SetCanvasActive(CanvasTypes.USER_MESSAGE, true);
        canvasControllerUserMessage.SetUserMessageInfo(title, message);
    }
}
