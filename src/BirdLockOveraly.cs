/*
 * Controls the lock overlay on one bird button in a selection menu. When enabled, it reads the
 * saved unlock flags from GameControl: unlocked birds get the lock hidden and the button made
 * usable, while locked ones may show a purchase option. Tapping the lock either spends light
 * currency and unlocks, or opens the in-app purchase modal. Light purchases are chained, so a bird
 * above index 2 is offered only when the previous index was the last one bought with light, and
 * nextLock passes the offer along the row. After unlocking, the icon swaps, fades and is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class BirdLockOveraly : MonoBehaviour
{
    #region Variables
    GameControl gameControl;
    /// <summary>
    /// Next overlay in the light-purchase chain; ShowPurchaseOption and unlockfade forward the
    /// offer to it.
    /// </summary>
    public BirdLockOveraly nextLock;
    public Sprite unlockSprite;
    Image lockImage;
    Button button, birdButton;
    private AudioControl sound;

    public int index;
    public int price;
    public GameObject purchaseOption;
    /// <summary>
    /// Passed to the purchase modal to identify which product to buy.
    /// </summary>
    public string productIdentifier;
    private ScoreControl score;
    float alphaValue = 1;
    private bool fadeLockIcon;
    private float lockFadeTime;
    private Color tempColor;
    public GameObject iapModal, FacebookModal;

    private bool unlocked = false;
    #endregion

    #region Startup
    void Awake()
    {
        gameControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
        button = GetComponent<Button>();
        lockImage = GetComponent<Image>();
        birdButton = transform.parent.GetComponent<Button>();
        sound = GameObject.Find("AudioControl").GetComponent<AudioControl>();
    }
    #endregion

    void Update()
    {
        if (fadeLockIcon)
            FadeOut();
    }

    void OnEnable()
    {
        CheckLock();
    }

    IEnumerator delayedCheck()
    {
        yield return null;
        CheckLock();
    }

    void FadeOut()
    {
        lockFadeTime += Time.deltaTime;
        // The Lerp factor grows as lockFadeTime*0.5, so the fade speeds up. After 2 seconds the
        // factor reaches 1, alpha becomes exactly 0 and the check below stops the fade.
        alphaValue = Mathf.Lerp(alphaValue, 0, lockFadeTime * 0.5f);
        tempColor.a = alphaValue;
        lockImage.color = tempColor;

        if (alphaValue == 0)
        {
            fadeLockIcon = false;
            
        }
    }

    /// <summary>
    /// The purchase option is hidden first and re-shown only where ShowPurchaseOption's chain rules
    /// allow.
    /// </summary>
    void CheckLock()
    {
        purchaseOption.SetActive(false);
        if (!gameControl.savedGame.birdsUnlocked[index])
        {
            birdButton.interactable = false;
            ShowPurchaseOption();
        }

        else
        {
            button.enabled = false;
            lockImage.enabled = false;
            birdButton.interactable = true;
        }
    }

    /// <summary>
    /// Indices 0 and 1 always open the purchase modal, and index 2 does nothing here. Higher
    /// indices buy with light when currency and chain order allow, and otherwise open the modal.
    /// </summary>
    public void AttemptUnlock()
    {
        if (index == 0)
        {
            iapModal.SetActive(true);
            IAPModalController mod = iapModal.GetComponentInChildren<IAPModalController>();
            mod.SetupModal(transform.parent.GetComponent<Image>().sprite, productIdentifier);
            mod.SetLockType(IAPModalController.LockType.BIRD);
            mod.SetBirdLock(this);
            sound.ClickSound();
        }

        else if (index == 1)
        {
            iapModal.SetActive(true);
            IAPModalController mod = iapModal.GetComponentInChildren<IAPModalController>();
            mod.SetupModal(transform.parent.GetComponent<Image>().sprite, productIdentifier);
            mod.SetLockType(IAPModalController.LockType.BIRD);
            mod.SetBirdLock(this);
            sound.ClickSound();
        }

        else
        {
            if (index == 2)
            {
                return;
            }

            if (gameControl.savedGame.currency >= price && LightPurchaseUnlocked())
            {
                gameControl.SubtractScore(price);
                Unlock();
                gameControl.updateLastLight();
            }

            else if (gameControl.savedGame.currency < price || !LightPurchaseUnlocked())
            {
                iapModal.SetActive(true);
                IAPModalController mod = iapModal.GetComponentInChildren<IAPModalController>();
                mod.SetLockType(IAPModalController.LockType.BIRD);
                mod.SetBirdLock(this);
                mod.SetupModal(transform.parent.GetComponent<Image>().sprite, productIdentifier);
                sound.ClickSound();
            }
        }
    }

    IEnumerator DelayedTwitterModal()
    {
        for (int i = 0; i < 5; ++i)
        {
            yield return null;
        }

        FacebookModal.SetActive(true);
        IAPModalController modal = FacebookModal.GetComponentInChildren<IAPModalController>();
        modal.gameObject.GetComponentInChildren<TwitterShareButton>().SetBirdUnlock(true);
        modal.SetLockType(IAPModalController.LockType.BIRD);
        modal.SetBirdLock(this);
        modal.SetTwitter(transform.parent.GetComponent<Image>().sprite, false);
    }

    /// <summary>
    /// True when the previous bird is unlocked and was the most recent light purchase. For example,
    /// index 4 needs birdsUnlocked[3] and lastUnlockedWithLight == 3.
    /// </summary>
    public bool LightPurchaseUnlocked()
    {
        return gameControl.savedGame.birdsUnlocked[index-1] && (gameControl.savedGame.lastUnlockedWithLight == index - 1);
    }

    public void IAPUnlock()
    {
        Unlock();
    }

    void StartIconFade()
    {
        fadeLockIcon = true;
        tempColor = lockImage.color;
    }

    /// <summary>
    /// Updates the button and lock visuals, saves the unlock through GameControl.UnlockBird, then
    /// starts the fade sequence.
    /// </summary>
    public void Unlock()
    {
        unlocked = true;
        button.enabled = false;
        birdButton.interactable = true;
        lockImage.sprite = unlockSprite;
        lockImage.raycastTarget = false;
        gameControl.UnlockBird(index);
        purchaseOption.SetActive(false);
        sound.ClickSound();
        StartCoroutine(unlockfade());
    }

    /// <summary>
    /// Shows the unlock sprite for two seconds, fades for two more, and then hides the icon if the
    /// menu is still active. For birds from index 3 up to the second-last, it then offers the next
    /// one.
    /// </summary>
    IEnumerator unlockfade()
    {
        yield return new WaitForSeconds(2);
        StartIconFade();
        yield return new WaitForSeconds(2);
        if (transform.parent.parent.gameObject.activeSelf)
        {
            lockImage.enabled = false;
            if (index < gameControl.savedGame.birdsUnlocked.Length - 1 && index > 2)
            {
                nextLock.ShowPurchaseOption();
            }
                
        }
    }

    /// <summary>
    /// If this bird is not next in line, the offer passes to nextLock. The bird whose predecessor
    /// was last bought with light shows its price and becomes selectable, and locked indices 0 and
    /// 1 simply show their option.
    /// </summary>
    private void ShowPurchaseOption()
	{
        gameControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
		if ((gameControl.savedGame.lastUnlockedWithLight != index - 1) && index < gameControl.savedGame.birdsUnlocked.Length-1 && index > 2 )
		{
			nextLock.ShowPurchaseOption();
		}
		if (index > 2 && (gameControl.savedGame.lastUnlockedWithLight == index - 1) && !gameControl.savedGame.birdsUnlocked[index])
		{
			purchaseOption.SetActive(true);
			birdButton = transform.parent.GetComponent<Button>();
			birdButton.interactable = true;
			purchaseOption.GetComponentInChildren<TextMeshProUGUI>().SetText(price.ToString());
		}
        else if (index < 2 && !gameControl.savedGame.birdsUnlocked[index])
            purchaseOption.SetActive(true);
	}

    /// <summary>
    /// Once unlocked, the overlay switches itself off so that reopening the menu leaves it hidden.
    /// </summary>
    private void OnDisable()
    {
        if (unlocked)
        {
            lockImage.enabled = false;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// On resume, the lock state is rechecked after one second so the overlay matches the saved
    /// unlock flags.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            StartCoroutine(delayedCheck(1.0f));
        }
    }

    IEnumerator delayedCheck(float time)
    {
        yield return new WaitForSeconds(time);
        CheckLock();
    }
}
