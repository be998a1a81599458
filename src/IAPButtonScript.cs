using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One store button. index picks the saved flag it reads and writes: 0 is birdsUnlocked[0], 1 to 3
/// are multiplier2 to multiplier4, 4 is fall and 5 is winter. Any other index is never marked owned
/// and never saved.
/// </summary>
public class IAPButtonScript : MonoBehaviour
{
    private IAPController IAPControl;
    public TextMeshProUGUI purchaseText;
    public GameObject IAPModalGameObject;
    public int index;
    public string productID;
    private IAPModalController modalController;
    private Image image;
    private GameControl gc;
    //if the next item has a lock, that means the 'you need to buy other items first.' line is present to block you from buying this. so we need to bathe able to unlock the next item.
    public bool hasNextLock;
    public IAPButtonScript nextLock;
    private IAPStoreLockOverlay lockOverlay;
    private bool isPurchased;
    private bool IAP_init;

    public bool LightUnlock;
    //when changing life price, make sure to also change that on the  IAPModalController.cs
    public int LightCost = 200;

    private AudioControl soundControl;

    void Awake()
    {
        image = GetComponent<Image>();
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
        lockOverlay = GetComponentInChildren<IAPStoreLockOverlay>();
        soundControl = GameObject.Find("AudioControl").GetComponent<AudioControl>();
    }

    void OnEnable()
    {
        // This is looked up on every enable. The controller object persists across scene loads.
        IAPControl = GameObject.FindGameObjectWithTag("IAP_Control").GetComponent<IAPController>();
        CheckPurchased();
    }

    /// <summary>
    /// SetPrice runs before the owned check so that SetPurchased can overwrite the price with the
    /// owned text. Reversing the order would show a price on an item that is already owned.
    /// </summary>
    private void CheckPurchased(){
        SetPrice();
        if (this.index == 0)
        {
            if (gc.savedGame.birdsUnlocked[0])
            {
                SetPurchased();
            }else{
                StartCoroutine(checkIAPisInit());
            }
        }
        else if (this.index == 1)
        {
            if (gc.savedGame.multiplier2)
            {
                SetPurchased();
            }
            else
            {    
                StartCoroutine(checkIAPisInit());
            }
        }
        else if (this.index == 2)
        {
            if (gc.savedGame.multiplier3)
            {
                SetPurchased();
            }
            else
            {    
                StartCoroutine(checkIAPisInit());
            }
        }
        else if (this.index == 3)
        {
            if (gc.savedGame.multiplier4)
            {
                SetPurchased();
            }
            else
            {    
                StartCoroutine(checkIAPisInit());
            }
        }
        else if (this.index == 4)
        {
            if (gc.savedGame.fall)
            {
                SetPurchased();
            }else{
                StartCoroutine(checkIAPisInit());
            }
        }
        else if (this.index == 5)
        {
            if (gc.savedGame.winter)
            {
                SetPurchased();
            }else{
                StartCoroutine(checkIAPisInit());
            }
        }
    }

    /// <summary>
    /// This matches IAPPurchaseSuccess except that the overlay gets SetUnlocked here and Unlock
    /// there.
    /// </summary>
    public void SetPurchased(){
        //called when we know its already purchased
        isPurchased = true;
        // Owned light unlocks show no text, and store items show "purchased".
        if(LightUnlock){
            SetPurchasedText(string.Empty);
        }else{
            SetPurchasedText("purchased");
        }
        if(lockOverlay != null){
            lockOverlay.SetUnlocked();
        }
        // nextLock must be assigned whenever hasNextLock is true.
        if(hasNextLock){
            //we finished this purchase, open the next purchase for purchase
            nextLock.GetComponent<Button>().interactable = true;
        }
    }

    public void IAPPurchaseSuccess(){
        //this function is for when you have just purchased this item
        isPurchased = true;
        if(LightUnlock){
            SetPurchasedText(string.Empty);
        }else{
            SetPurchasedText("purchased");
        }
        if(lockOverlay != null){
            lockOverlay.Unlock();
        }
        if(hasNextLock){
            //we finished this purchase, open the next purchase for purchase
            nextLock.GetComponent<Button>().interactable = true;
        }   
    }

    public void AttemptPurchase()
    {
        //if its purchased, or not interactable, do nothing
        if(isPurchased || !GetComponent<Button>().interactable){
            return;
        }
        //if this is a light unlock, and i have enough light to buy it, buy it
        if(LightUnlock && gc.savedGame.currency >= LightCost){
            soundControl.ClickSound();
            lockOverlay.Unlock();
            SetPurchased();
            // SetPurchased sets isPurchased before the save, so repeated taps return early instead
            // of charging twice.
            UpdateGameControlWithNewUnlock(true);
        }else{
            //show a modal and purchase the item
            IAPModalGameObject.SetActive(true);
            soundControl.ClickSound();
            modalController = IAPModalGameObject.GetComponentInChildren<IAPModalController>();
            modalController.SetupModal(image.sprite, productID);
            modalController.SetLockType(IAPModalController.LockType.IAP);
            modalController.SetStoreLock(lockOverlay);
        }
    }

    /// <summary>
    /// Polls every 0.5 s until the store reports initialized, then refreshes the price once. Each
    /// retry starts a new coroutine instead of looping. The chain ends only when the store is ready
    /// or this object is disabled, which stops its coroutines.
    /// </summary>
    IEnumerator checkIAPisInit(){
        if(IAPControl.IsInitialized()){
            SetIAP_isInit();
            yield break;
        }
        yield return new WaitForSeconds(0.5f);
        Debug.Log("re-checking...");
        restartIAPCheckCoroutine();
    }

    void restartIAPCheckCoroutine(){
      StartCoroutine(checkIAPisInit());
    }

    void SetIAP_isInit(){
        IAP_init = true;
        // The price read before the store was ready is "...".
        if(!isPurchased){
            SetPrice();
        }
    }

    /// <summary>
    /// Until the store is initialized, the store price reads "...", and checkIAPisInit replaces it
    /// later.
    /// </summary>
    void SetPrice()
    {
        if(!LightUnlock){
            SetPurchasedText(IAPControl.GetProductLocalizedPriceString(productID));
        }else{
            SetPurchasedText(LightCost + "");
        }
    }

    public void SetPurchasedText(string text)
    {
        
        purchaseText.text = text;
    }

    void UpdateGameControlWithNewUnlock(bool boughtWithLight = false)
    {
        if (this.index == 0)
        {
            gc.savedGame.birdsUnlocked[0] = true;
        }
        else if (this.index == 1)
        {
            gc.savedGame.multiplier2 = true;
        }
        else if (this.index == 2)
        {
            gc.savedGame.multiplier3 = true;
        }
        else if (this.index == 3)
        {
            gc.savedGame.multiplier4 = true;
        }
        else if (this.index == 4)
        {
            gc.savedGame.fall = true;
        }
        else if (this.index == 5)
        {
            gc.savedGame.winter = true;
        }
        // Only light purchases cost currency. Save then persists both the unlock flag and the new
        // balance.
        if(boughtWithLight){
            gc.SubtractScore(LightCost);
        }
        gc.Save();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        //just going to then always check if we bought things unlocks on getting back into the app...
        if (!pauseStatus)
        {
            // Each resume re-runs the full check after 1 s, so store purchases processed while the
            // app was away show up.
            StartCoroutine(delayedCheck(1f));
        }
    }

    IEnumerator delayedCheck(float time){
        yield return new WaitForSeconds(time);
        CheckPurchased();
    }

}
