/*
 * Drives the purchase dialog shown for locked birds, seasons, multipliers and ad removal. A caller
 * first hands over the lock it came from (SetBirdLock or SetStoreLock, plus SetLockType), then
 * calls SetupModal, which fills in the title, text, image and localized price from IAPController
 * and decides whether buying is allowed. Buy starts a store purchase and animates a three-dot
 * waiting label. PurchaseSuccess passes the result to the stored lock and closes the dialog. The
 * static newSession flag is raised in OnEnable and cleared on Back or success, and it is what
 * keeps the waiting animation running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;

public class IAPModalController : MonoBehaviour {

    /// <summary>
    /// Selects which overlay PurchaseSuccess notifies: BIRD goes to birdLock, IAP goes to
    /// storeLock.
    /// </summary>
    public enum LockType {
        BIRD,
        IAP
    }
    private LockType lockType;


    public GameObject BackButton;
    public GameObject PurchaseButton;
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Description;
    public TextMeshProUGUI PurchaseText;

    public Image displayImage;

    private AudioControl soundControl;

    private int purchaseIdentifierIndex;
    private IAPController IAPControl;
    private string productIdentifier;
    private BirdLockOveraly birdLock;
    private IAPStoreLockOverlay storeLock;
    /// <summary>
    /// True only when the store is initialized and the product is not "tweety"; Buy does nothing
    /// while it is false.
    /// </summary>
    private bool IAP_avail;
    
    /// <summary>
    /// Three frames of the waiting label, each enlarging a different dot; IterateWaitingVisual
    /// cycles through them in order.
    /// </summary>
    const string one = "<size=120%>.</size> <size=80%>.</size> <size=80%>.</size>";
    const string two = "<size=80%>.</size> <size=120%>.</size> <size=80%>.</size>";
    const string three = "<size=80%>.</size> <size=80%>.</size> <size=120%>.</size>";

    /// <summary>
    /// Static, so it is shared by every instance of this dialog; it is the loop condition of the
    /// waiting coroutine.
    /// </summary>
    static bool newSession = false;
    
    void Start() {
        soundControl = GameObject.Find("AudioControl").GetComponent<AudioControl>();

    }

    void OnEnable() {
        // SetupModal reads IAPControl, so this lookup must have run, meaning the dialog must have
        // been enabled at least once before SetupModal is called.
        IAPControl = GameObject.FindGameObjectWithTag("IAP_Control").GetComponent<IAPController>();
        newSession = true;
    }

    public void Back() {
        newSession = false;
        soundControl.ClickSound();
        // Stopping coroutines and clearing newSession ends the dot animation before the dialog's
        // parent is hidden.
        StopAllCoroutines();
        transform.parent.gameObject.SetActive(false);
    }
    public void Buy() {

        if (!IAP_avail) {
            return;
        }
        soundControl.ClickSound();
        // Disables the purchase button and starts the dot animation; the button stays disabled
        // until SetupModal runs again.
        SetWaitingText();
        IAPControl.BuyProductID(productIdentifier);
    }

    public void SetTitle(string title) {
        Title.text = title;
    }

    public void SetDescription(string d) {
        Description.text = d;
    }
    public void SetPurchasePriceText(string price) {
        
        // For example, a price string of "$0.99" makes the label read "Unlock $0.99".
        PurchaseText.text = "Unlock "+price;
    }
    public void SetImage(Sprite im) {
        displayImage.sprite = im;       
    }


    public  void SetupModal(Sprite image, string productID) {
        productIdentifier = productID;
        // Resets state left over from an earlier purchase attempt: the button is re-enabled and
        // the label falls back to "Offline" unless a price can be shown.
        PurchaseButton.GetComponent<Button>().interactable = true;
        PurchaseText.text = "Offline";
        IAP_avail= false;
        // The "tweety" bird is never sold, so it never gets a price or becomes buyable, even when
        // the store is ready.
        if (IAPControl.IsInitialized() &&productID!="tweety") {
            IAP_avail = true;
            SetPurchasePriceText(IAPControl.GetProductLocalizedPriceString(productID));
        }
        SetImage(image);
        //enable price by default
        PurchaseText.transform.parent.gameObject.SetActive(true);
        switch (productID) {
            case "tech.zenravia.forestflight.noads":
                SetTitle("Remove Ads");
                SetDescription("Remove all non-rewarded ads from the game and unlock the Phoenix! You won't be shown any unasked-for ads again in this game. Plus the Phoenix is really cool.");
                break;

            case "tech.zenravia.forestflight.multiplier2":
                SetTitle("Multiplier x2");
                SetDescription("Unlock the paper airplane, and permanently increase the points you recieve by 2x for each point of light you collect!");
                break;

            case "tech.zenravia.forestflight.multiplier3":
                SetTitle("Multiplier x3");
                SetDescription("Permanently increase the points you recieve by 3x for each point of light you collect!");
                break;

            case "tech.zenravia.forestflight.multiplier4":
                SetTitle("Multiplier x4");
                SetDescription("Permanently increase the points you recieve by 4x for each point of light you collect!");
                break;

            case "tech.zenravia.forestflight.fall":
                SetTitle("Fall Season");
                SetDescription("you don't have enough points of light to unlock the fall season yet. If you want to, you can unlock it immediately through an in-app purchase. Variety is the spice of life! Fly through a beautiful auburn and maroon landscape.");
                break;

            case "tech.zenravia.forestflight.winter":
                SetTitle("Winter Season");
                SetDescription("you don't have enough points of light to unlock the winter season yet. If you want to, you can unlock it immediately through an in-app purchase. BRRR! Fly through a winter wonderland!");
                break;

            case "tweety":
                //special case
                SetTitle("Unlock Your First Bird");
                SetDescription("You haven't collected enough points of light to unlock this bird yet. Keep collecting points in the game!");
                PurchaseText.transform.parent.gameObject.SetActive(false);
                break;

            default:
                SetTitle("Unlock Bird");
                string d = "collected enough points of light";
                // For any product id not listed above, birdLock is dereferenced here, so
                // SetBirdLock must have been called first.
                if(!birdLock.LightPurchaseUnlocked()){
                    d = "progressed far enough";
                }

                SetDescription("You haven't " + d + " to unlock this bird yet. You can keep collecting points and work your way towards unlocking it, or you can buy it immediately with an in-app purchase!");
                break;
        }

        // Checked after the switch, so a lost connection overrides both the price and the
        // "Offline" text and also blocks the button.
        if(Application.internetReachability == NetworkReachability.NotReachable) {
            PurchaseButton.GetComponent<Button>().interactable = false;
            PurchaseText.text = "Can't connect";
        }
    }

    public void SetLockType(LockType l) {
        lockType = l;
    }
    public void SetBirdLock(BirdLockOveraly b) {
        birdLock = b;
    }
    public void SetStoreLock(IAPStoreLockOverlay s) {
        storeLock = s;
    }

    public void PurchaseSuccess() {
        
        switch (lockType) {
            case LockType.BIRD:
                // The lock is told only if it still exists and is active and enabled, so an
                // overlay that has closed in the meantime is skipped.
                if(birdLock != null && birdLock.isActiveAndEnabled) {
                    birdLock.IAPUnlock();
                }
                break;
            case LockType.IAP:
                if (storeLock != null && storeLock.isActiveAndEnabled) {
                    storeLock.PurchaseSuccess();
                }
                break;
        }
        
        // Closes the dialog the same way Back does, but without the click sound.
        StopAllCoroutines();
        newSession = false;
        transform.parent.gameObject.SetActive(false);
    }
    public BirdLockOveraly GetBirdLock() {
        return birdLock;
    }

    /// <summary>
    /// Reuses the dialog as a share prompt. Setting BIRD means a later PurchaseSuccess goes to
    /// birdLock, and points picks the score-sharing text instead of the unlock text.
    /// </summary>
    public void SetFacebook(Sprite image, bool points=false) {
        SetLockType(LockType.BIRD);
        SetTitle("Share on Facebook");
        SetImage(image);
        if (!points) {
            SetDescription("Share on facebook to unlock this paper plane! Sharing helps us grow our player base, which lets us build and maintain awesome games. We appreciate your help!");
        } else {
            SetDescription("Tell your friends about us on Facebook! Sharing helps us grow our player base, which lets us build and maintain awesome games. We appreciate your help!");

        }
    }
    /// <summary>
    /// Works the same as SetFacebook, but with text for the other service.
    /// </summary>
    public void SetTwitter(Sprite image, bool points=false) {
        SetLockType(LockType.BIRD);
        SetTitle("Share on Twitter");
        SetImage(image);
        if (!points) {
            SetDescription("Share on twitter to unlock this tweety bird! Sharing helps us grow our player base, which lets us build and maintain awesome games. We appreciate your help! Requires the twitter app installed on your device.");
        } else {
            SetDescription("Share on twitter and show your friends your high score! Sharing helps us grow our player base, which lets us build and maintain awesome games. We appreciate your help! Requires the twitter app installed on your device.");
        }
    }

    void SetWaitingText() {
        StartCoroutine(IterateWaitingVisual());
        PurchaseButton.GetComponent<Button>().interactable = false;
    }
    //iterates from frame 1 to 3 so that it looks like the purchase is loading
    IEnumerator IterateWaitingVisual() {
        // Starting at 2 makes the first pass wrap to 0, so the first frame shown is one; the label
        // then cycles through one, two and three every 0.3 seconds.
        int index = 2;
        while (newSession) {
            if (index<2) {
                index++;
            } else {
                index = 0;
            }
            switch (index) {
                case 0:
                    PurchaseText.SetText(one);
                    break;
                case 1:
                    PurchaseText.SetText(two);
                    break;
                case 2:
                    PurchaseText.SetText(three);
                    break;
                default:
                    PurchaseText.SetText(one);
                    break;
            }
            // Checked again before the wait, so a cleared flag ends the loop without another 0.3
            // second delay.
            if (!newSession) {
                yield break;
            }
            yield return new WaitForSeconds(.3f);
        }
    }

}
