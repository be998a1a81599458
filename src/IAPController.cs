/*
 * Registers a fixed list of non-consumable store products with Unity IAP and turns the store's
 * callbacks into unlock flags on the saved game. Buy requests go through BuyProductID, which only
 * starts a purchase after OnInitialized has filled the two static store fields. The outcome
 * arrives later in ProcessPurchase or OnPurchaseFailed. ProcessPurchase maps the product ID to a
 * savedGame flag or a birdsUnlocked slot, then notifies an open IAP modal. RestorePurchases and a
 * timeout coroutine drive the public static restoring and restoredNothing flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Implements IStoreListener so that UnityPurchasing.Initialize(this, builder) can call back into
/// OnInitialized, OnInitializeFailed, ProcessPurchase and OnPurchaseFailed on this object.
/// </summary>
public class IAPController : MonoBehaviour, IStoreListener
{
    // Unity IAP objects 
    private static IStoreController m_StoreController; 
    /// <summary>
    /// Both store fields are static, so they are shared by every instance and survive scene
    /// reloads. OnInitialized sets them together, and IsInitialized needs both of them to be
    /// non-null.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;


    /// <summary>
    /// Set to true when a restore starts. ProcessPurchase or RestorePurchaseTimeout sets it back to
    /// false. While it is true, further RestorePurchases calls return at once.
    /// </summary>
    public static bool restoring;
    /// <summary>
    /// Becomes true only when the restore timeout expires with restoring still true. It then stays
    /// true for about 0.3 s before RestorePurchaseTimeout resets it.
    /// </summary>
    public static bool restoredNothing;


    //remove ads itap code
    public static string kProductIDConsumable =   "consumable";
    public static string kProductIDNonConsumable =   "nonconsumable";
    public static string kProductIDSubscription =  "subscription";
    /// <summary>
    /// These IDs are registered in InitializePurchasing and compared ordinally in ProcessPurchase,
    /// so a changed string must match in both places. removeAdsID unlocks birdsUnlocked[0] rather
    /// than any ads flag.
    /// </summary>
    public static  string removeAdsID =        "tech.zenravia.forestflight.noads";
    public static  string multiplier2ID =      "tech.zenravia.forestflight.multiplier2";
    public static  string multiplier3ID =      "tech.zenravia.forestflight.multiplier3";
    public static  string multiplier4ID =      "tech.zenravia.forestflight.multiplier4";
    public static  string fallID =             "tech.zenravia.forestflight.fall";
    public static  string winterID =           "tech.zenravia.forestflight.winter";
    public static  string barnOwlID =          "tech.zenravia.forestflight.barnowl";
    public static  string blueBirdID =         "tech.zenravia.forestflight.bluebird";
    public static  string gullID =             "tech.zenravia.forestflight.gull";
    public static  string pigeonID =           "tech.zenravia.forestflight.pigeon";
    public static  string bowerBirdID =        "tech.zenravia.forestflight.bowerbird";
    public static  string crowID =             "tech.zenravia.forestflight.crow";
    public static  string blueJayID =          "tech.zenravia.forestflight.bluejay";
    public static  string secretaryBirdID =    "tech.zenravia.forestflight.secretarybird";
    public static  string redCrownedCraneID =  "tech.zenravia.forestflight.redcrownedcrane";
    public static  string whiteRavenID =       "tech.zenravia.forestflight.whiteraven";
    public static  string cardinalID =         "tech.zenravia.forestflight.cardinal";
    public static  string harpyEagleID =       "tech.zenravia.forestflight.harpyeagle";
    public static  string swanID =             "tech.zenravia.forestflight.swan";
    public static  string baldEagleID =        "tech.zenravia.forestflight.baldeagle";
    void Awake()
    {
        // Keeps this object alive across scene loads, so the store listener passed to
        // UnityPurchasing stays valid.
        DontDestroyOnLoad(gameObject);
    }
    // Start is called before the first frame update
    void Start()
    {
        
        // Because the controller field is static, a later instance created after initialization
        // has finished skips initialization entirely.
        if (m_StoreController == null)
        {
                InitializePurchasing();
            
        }
    }

    public void InitializePurchasing() 
    {
        // Once both store references exist, initializing again would only re-register the same
        // products, so the method returns early.
        if (IsInitialized())
        {
            return;
        }
        // The standard purchasing module chooses the platform's store. The builder collects the
        // product definitions that are passed to Initialize.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Only IDs added here are known to the store controller. products.WithID returns null for
        // any other ID, and BuyProductID then logs a failure.
        builder.AddProduct(removeAdsID, ProductType.NonConsumable);
        builder.AddProduct(multiplier2ID, ProductType.NonConsumable);
        builder.AddProduct(multiplier3ID, ProductType.NonConsumable);
        builder.AddProduct(multiplier4ID, ProductType.NonConsumable);
        builder.AddProduct(fallID, ProductType.NonConsumable);
        builder.AddProduct(winterID, ProductType.NonConsumable);
        builder.AddProduct(barnOwlID, ProductType.NonConsumable);
        builder.AddProduct(blueBirdID, ProductType.NonConsumable);
        builder.AddProduct(gullID, ProductType.NonConsumable);
        builder.AddProduct(pigeonID, ProductType.NonConsumable);
        builder.AddProduct(bowerBirdID, ProductType.NonConsumable);
        builder.AddProduct(crowID, ProductType.NonConsumable);
        builder.AddProduct(blueJayID, ProductType.NonConsumable);
        builder.AddProduct(secretaryBirdID, ProductType.NonConsumable);
        builder.AddProduct(redCrownedCraneID, ProductType.NonConsumable);
        builder.AddProduct(whiteRavenID, ProductType.NonConsumable);
        builder.AddProduct(cardinalID, ProductType.NonConsumable);
        builder.AddProduct(harpyEagleID, ProductType.NonConsumable);
        builder.AddProduct(swanID, ProductType.NonConsumable);
        builder.AddProduct(baldEagleID, ProductType.NonConsumable);

        // Initialization is asynchronous. IsInitialized stays false until OnInitialized runs, and
        // OnInitializeFailed is called if setup fails.
        UnityPurchasing.Initialize(this, builder);
    }


    public bool IsInitialized()
    {
        // Used as the readiness check by BuyProductID, GetProductLocalizedPriceString,
        // RestorePurchases and IAPButtonScript's polling coroutine.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyNoAds()
    {
        // Buy the product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(removeAdsID);
    }

    /// <summary>
    /// Each Buy method only forwards its fixed ID to BuyProductID. Saved data changes only later,
    /// when ProcessPurchase runs.
    /// </summary>
    public void BuyMultiplier2()
    {
        BuyProductID(multiplier2ID);
    }

    public void BuyMultiplier3()
    {
        BuyProductID(multiplier3ID);
    }

    public void BuyMultiplier4()
    {
        BuyProductID(multiplier4ID);
    }

    public void BuyFallSeason()
    {
        BuyProductID(fallID);
    }

    public void BuyWinterSeason()
    {
        BuyProductID(winterID);
    }

    public void BuyBarnOwlID()
    {
        BuyProductID(barnOwlID);
    }

    public void BuyBlueBird()
    {
        BuyProductID(blueBirdID);
    }

    public void BuyGull()
    {
        BuyProductID(gullID);
    }

    public void BuyPigeon()
    {
        BuyProductID(pigeonID);
    }

    public void BuyBowerBird()
    {
        BuyProductID(bowerBirdID);
    }
    public void BuyCrow()
    {
        BuyProductID(crowID);
    }

    public void BuyBlueJay()
    {
        BuyProductID(blueJayID);
    }

    public void BuySecretaryBird()
    {
        BuyProductID(secretaryBirdID);
    }

    public void BuyRedCrownedCrane()
    {
        BuyProductID(redCrownedCraneID);
    }

    public void BuyWhiteRaven()
    {
        BuyProductID(whiteRavenID);
    }

    public void BuyCardinal()
    {
        BuyProductID(cardinalID);
    }

    public void BuyHarpyEagle()
    {
        BuyProductID(harpyEagleID);
    }

    public void Buyswan()
    {
        BuyProductID(swanID);
    }
    public void BuyBaldEagle()
    {
        BuyProductID(baldEagleID);
    }


    /// <summary>
    /// Starts a store purchase for the given ID. The method returns before the purchase completes,
    /// and the result comes back through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // initiate purchase flow
            Product product = m_StoreController.products.WithID(productId);
            // A product can be registered and still be unavailable, for example when the store did
            // not return it during initialization. Both cases fall through to the log below.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // Hands the product to the platform store, which shows its own purchase UI.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                // Failures here are only logged. No modal is shown and no listener callback
                // follows, so the UI gets no signal.
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Returns the localized price string for a given productID (e.g. "$4.99")
    // Returns "..." while purchasing is not initialized.
    public string GetProductLocalizedPriceString(string productID)
    {
        if (IsInitialized())
        {
            // The store supplies the price string already formatted for the user's locale and
            // currency.
            return m_StoreController.products.WithID(productID).metadata.localizedPriceString;
        }
        else
        {
            // IAPButtonScript shows this placeholder at first and replaces it with SetPrice once
            // its polling sees IsInitialized become true.
            return "...";
        }
    }

    public void RestorePurchases()
    {
        // Re-entrancy guard: a second tap during an ongoing restore does nothing.
        if(restoring){
            return;
        }
        restoring = true;
        // The timeout is started before the initialization check. If the store is not ready,
        // restoring stays true for 8 s, then restoredNothing is true for about 0.3 s.
        StartCoroutine(RestorePurchaseTimeout());

        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            // Exits without calling the store, but the flags still follow the timeout timeline
            // started above.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                if(result){
                 // A true result only means the restore request succeeded. Each restored product
                 // then arrives separately through ProcessPurchase, which clears restoring.
                 Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                }else{
                    // A failed restore is only logged. The timeout later reports it as
                    // restoredNothing.
                    Debug.Log("Restore purchase fail " + result + ".");
                }
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Timeline example: restoring is set at t=0. If no ProcessPurchase arrives by t=8 s,
    /// restoredNothing becomes true and restoring false, and at t=8.3 s restoredNothing returns to
    /// false. If a purchase arrived earlier, restoredNothing stays false throughout.
    /// </summary>
    IEnumerator RestorePurchaseTimeout(){
        yield return new WaitForSeconds(8.0f);
        if(restoring){
            restoredNothing = true;
            restoring = false;
        }
        yield return new WaitForSeconds(0.3f);
        restoredNothing = false;
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");
        
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// After a failure, nothing retries initialization here. IsInitialized stays false, so buys log
    /// "Not initialized" and prices stay "...".
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        
    }

    /// <summary>
    /// Runs for new purchases and for products replayed by a restore. Any call clears restoring, so
    /// the timeout will not report restoredNothing.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        //stop restoring purchases so I have no time limit
        restoring = false;
        // The GameControl is looked up by tag on every call, so an object tagged GameController
        // must exist in the active scene when a purchase completes.
        GameControl gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
        // IDs are matched ordinally, so they must equal the constants exactly, including case.
        if (String.Equals(args.purchasedProduct.definition.id, removeAdsID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Uses the same slot that IAPButtonScript with index 0 checks to show this item as
            // purchased.
            gc.savedGame.birdsUnlocked[0] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, multiplier2ID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.multiplier2 = true;
            // This product sets two flags: the multiplier and bird slot 1.
            gc.savedGame.birdsUnlocked[1] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, multiplier3ID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.multiplier3 = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, multiplier4ID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.multiplier4 = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, fallID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.fall = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, winterID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.winter = true;
        }
        else if(String.Equals(args.purchasedProduct.definition.id, barnOwlID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Bird products fill consecutive slots from 4 (barn owl) through 17 (bald eagle).
            // Slots 2 and 3 are not set in this method.
            gc.savedGame.birdsUnlocked[4] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, blueBirdID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[5] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gullID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[6] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, pigeonID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[7] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, bowerBirdID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[8] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, crowID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[9] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, blueJayID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[10] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, secretaryBirdID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[11] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, redCrownedCraneID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[12] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, whiteRavenID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[13] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, cardinalID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[14] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, harpyEagleID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[15] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, swanID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[16] = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, baldEagleID, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gc.savedGame.birdsUnlocked[17] = true;
        }
        // Or ... an unknown product has been purchased by this user. Fill in additional products here....
        else
        {
            // An unrecognized ID still reaches the Complete return below, so the store treats the
            // transaction as delivered.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            // PopModal with an error of some sort.
            IAPResultModalController iapResultModal = GameObject.FindGameObjectWithTag("PlayerInput").GetComponent<PlayerInputHandler>().IAPResultModal.GetComponentInChildren<IAPResultModalController>(true);
            // The controller is found including inactive children, and its parent object is what
            // gets shown, so the modal appears even when it started hidden.
            iapResultModal.gameObject.transform.parent.gameObject.SetActive(true);
            iapResultModal.SetTitle("Problem with the purchase");
            iapResultModal.SetDescription("something went wrong with your purchase.\nWe could not find a record of this item." + args.purchasedProduct.definition.id);
        }
        // Runs after every product branch, including the unknown-product branch.
        gc.updateLastLight();
        // Lets an open purchase modal react after the saved flags are already set.
        InformIapModal();
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. For the moment just say we got it.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Only notifies a modal that is currently showing; otherwise it returns without doing
    /// anything.
    /// </summary>
    void InformIapModal(){
        //find the iap_modal if not found then dont do anything
        GameObject iapModal = GameObject.FindGameObjectWithTag("IAP_Modal");
        // FindGameObjectWithTag finds only active objects, so a hidden modal usually ends up here
        // with null.
        if(iapModal == null){
            return;
        }
        //find out if its active
        if(!iapModal.activeInHierarchy){
            // Covers a modal that is active itself but sits under an inactive parent.
            return;
        }
        //if so, call purchase success
        iapModal.GetComponentInChildren<IAPModalController>().PurchaseSuccess();
    }

    /// <summary>
    /// Shows the result modal with a message chosen by failure reason, then closes the purchase
    /// modal.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", 
            product.definition.storeSpecificId, failureReason));
        // Uses the same lookup as the unknown-product branch in ProcessPurchase, so it needs an
        // object tagged PlayerInput that has a PlayerInputHandler.
        IAPResultModalController iapResultModal = GameObject.FindGameObjectWithTag("PlayerInput").GetComponent<PlayerInputHandler>().IAPResultModal.GetComponentInChildren<IAPResultModalController>(true);
        iapResultModal.gameObject.transform.parent.gameObject.SetActive(true);
        // Every case sets the same title; only the description changes with the reason.
        switch (failureReason) {
            case PurchaseFailureReason.PurchasingUnavailable:
                iapResultModal.SetTitle("Problem with the purchase");
                iapResultModal.SetDescription("something went wrong with your purchase.\nThe purchasing system seems to be down.\nplease try back later!");
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                iapResultModal.SetTitle("Problem with the purchase");
                iapResultModal.SetDescription("something went wrong with your purchase.\nThere seems to be another purchase pending.\nplease try back later!");
                break;
            case PurchaseFailureReason.ProductUnavailable:
                iapResultModal.SetTitle("Problem with the purchase");
                iapResultModal.SetDescription("something went wrong with your purchase.\nThis product does not seem to be available on the store.\nIf you would be so kind, please email help@studio.example!");
                break;
            case PurchaseFailureReason.SignatureInvalid:
                iapResultModal.SetTitle("Problem with the purchase");
                iapResultModal.SetDescription("something went wrong with your purchase.\nThe digital signature came back as invalid.\nplease check your user info and try again!");
                break;
            case PurchaseFailureReason.UserCancelled:
                iapResultModal.SetTitle("Problem with the purchase");
                iapResultModal.SetDescription("something went wrong with your purchase.\nIt looks like you canceled the purchase.\nif you did not mean to, please try again!");
                break;
            case PurchaseFailureReason.PaymentDeclined:
                iapResultModal.SetTitle("Problem with the purchase");
                iapResultModal.SetDescription("something went wrong with your purchase.\n The payment method was declined.\nplease check your user info and try again!");
                break;
            case PurchaseFailureReason.DuplicateTransaction:
                iapResultModal.SetTitle("Problem with the purchase");
                string message = "something went wrong with your purchase.\n It seems this purchase has already happened!\nIf you don't see your purchase unlocked,\n";
                // Only Apple platforms are told to use restore, since RestorePurchases only calls
                // the store's restore on IPhonePlayer and OSXPlayer.
                if (Application.platform == RuntimePlatform.IPhonePlayer ||
                    Application.platform == RuntimePlatform.OSXPlayer){
                    message += "try hitting 'restore purchases' in settings.";
                }else{
                    message += "try restarting the game.";
                }
                iapResultModal.SetDescription(message);
                
                break;
            // Covers reasons without their own case, including Unknown.
            default:
                iapResultModal.SetTitle("Problem with the purchase");
                iapResultModal.SetDescription("something went wrong with your purchase.\nplease try again later!");
                break;
        }
        //find the iap_modal if not found then dont do anything
        GameObject iapModal = GameObject.FindGameObjectWithTag("IAP_Modal");
        // If no active IAP_Modal exists, the result modal is still shown and nothing more is
        // needed.
        if(iapModal == null){
            return;
        }
        // Stops the modal controller's coroutines before hiding the object, so no pending routine
        // on that controller resumes after the failure.
        iapModal.GetComponentInChildren<IAPModalController>().StopAllCoroutines();
        iapModal.SetActive(false);
    }
}
