/*
 * Lock overlay that sits on top of a store button. Unlocking turns off this overlay's own button,
 * makes the parent store button interactable and swaps in the open-lock sprite. It then waits two
 * seconds, fades the icon frame by frame in Update and finally hides the overlay. SetUnlocked
 * skips the animation and hides the overlay at once. AttemptUnlock and PurchaseSuccess forward to
 * the IAPButtonScript on the parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IAPStoreLockOverlay : MonoBehaviour {

    private GameControl gameControl;
    public Sprite unlockSprite;

    private Image lockImage;
    private Button lockButton;
    private Button IAPStoreButton;
    private bool fadeLockIcon;
    private float lockFadeTime;
    private float alphaValue = 1f;
    private Color tempColor;
    private bool unlocked;
    public int index;
    void Awake() {
        gameControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
        GetReferences();
    }
    /// <summary>
    /// Also called from SetUnlocked, so the references are set even if Awake has not run yet.
    /// </summary>
    void GetReferences() {
        lockButton = GetComponent<Button>();
        lockImage = GetComponent<Image>();
        IAPStoreButton = transform.parent.GetComponent<Button>();
    }

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (fadeLockIcon) {
            FadeOut();
        }
    }
    void FadeOut() {
        lockFadeTime += Time.deltaTime;
        
        // Lerp clamps its factor, so once lockFadeTime reaches 2 seconds alpha becomes exactly 0
        // and the check below ends the fade; before that, alpha falls by a larger share each
        // frame.
        alphaValue = Mathf.Lerp(alphaValue, 0, lockFadeTime * 0.5f);
        tempColor.a = alphaValue;
        lockImage.color = tempColor;
        if (alphaValue == 0) {
            fadeLockIcon = false;
        }
    }

    public void PurchaseSuccess() {
        IAPStoreButton.GetComponent<IAPButtonScript>().IAPPurchaseSuccess();
    }

    public void Unlock() {
        // An enabled lock button marks the locked state, so a second call does nothing.
        if (!lockButton.enabled) {
            return;
        }
        lockButton.enabled = false;
        IAPStoreButton.interactable = true;
        lockImage.sprite = unlockSprite;
        lockImage.raycastTarget = false;
        StartCoroutine(unlockfade());
        var images = GetComponentsInChildren<Image>();
        // Child images named "Image" are hidden right away, while the lock image itself stays
        // visible so it can fade.
        foreach (var image in images) {
            if (image.gameObject.name == "Image") {
                image.gameObject.SetActive(false);
            }
        }
    }

    public void SetUnlocked() {
        GetReferences(); 
        if (!lockButton.enabled) {
            return;
        }
        lockButton.enabled = false;
        IAPStoreButton.interactable = true;
        lockImage.enabled = false;
        gameObject.SetActive(false);
    }
    public void AttemptUnlock() {
        IAPStoreButton.gameObject.GetComponent<IAPButtonScript>().AttemptPurchase();
    }
    /// <summary>
    /// Runs about four seconds: two before the fade starts and two more for FadeOut to reach zero.
    /// </summary>
    IEnumerator unlockfade() {
        unlocked = true;
        yield return new WaitForSeconds(2f);
        StartIconFade();
        yield return new WaitForSeconds(2f);
        // The overlay is hidden only if its grandparent is still active when the four seconds are
        // up.
        if (transform.parent.parent.gameObject.activeSelf) {
            lockImage.enabled = false;
            gameObject.SetActive(false);
        }
    }
    void StartIconFade() {
        fadeLockIcon = true;
        // Copies the current color so the fade changes only alpha.
        tempColor = lockImage.color;
    }

    private void OnDisable() {
        // Once the unlock animation has begun, disabling the overlay leaves the lock hidden rather
        // than partly faded.
        if (unlocked) {
            lockImage.enabled = false;
            gameObject.SetActive(false);
        }
    }
}
