/*
 * Runs a restore-purchases button. It enables or disables itself by IAP state, and on click starts
 * a restore through IAPController and animates dots until the restore ends. RestorePlayerPurchases
 * sets the shared checking flag and starts two coroutines. _CheckPurchases waits on
 * IAPController.restoring, then clears checking, which stops IterateWaitingVisual, and shows the
 * result.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;

public class PurchaseRestoreButton : MonoBehaviour
{
    private IAPController IAPControl;
    private TextMeshProUGUI text;

    /// <summary>
    /// Static, so one value is shared by every instance. It blocks a second restore and keeps the
    /// dot animation running.
    /// </summary>
    private static bool checking = false;

    private void Awake()
    {

        // Kept only on iPhone and macOS players; on other platforms the parent object is switched
        // off.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            return;

        transform.parent.gameObject.SetActive(false);

    }

    private void OnEnable()
    {
        checking = false;
        // Requires an object tagged IAP_Control that carries an IAPController.
        IAPControl = GameObject.FindGameObjectWithTag("IAP_Control").GetComponent<IAPController>();

        text = GetComponentInChildren<TextMeshProUGUI>();

        if (!IAPControl.IsInitialized())
        {
            GetComponent<Button>().interactable = false;
            text.text = "IAP Unavailable";
        }
        else
        {
            GetComponent<Button>().interactable = true;
            text.text = "Restore";
        }
    }

    public void RestorePlayerPurchases()
    {

        // Clicks are ignored while this button or IAPController reports a restore in progress.
        if (checking || IAPController.restoring)
        {
            Debug.Log("Checking: " + checking + " restoring: " + IAPController.restoring);
            return;
        }

        if (IAPControl != null && IAPControl.IsInitialized())
        {
            GameObject.Find("AudioControl").GetComponent<AudioControl>().ClickSound();
            checking = true;
            // The button stays non-interactable after the restore ends; only OnEnable turns it
            // back on.
            GetComponent<Button>().interactable = false;
            text.text = "Restoring...";
            IAPControl.RestorePurchases();
            CheckPurchases();
        }
    }

    private void CheckPurchases()
    {
        SetWaitingText();
        StartCoroutine(_CheckPurchases());
    }

    IEnumerator _CheckPurchases()
    {
        while (IAPController.restoring)
        {
            yield return null;
        }

        checking = false;
        // This one-frame gap lets the dot coroutine see checking as false and stop, so it cannot
        // overwrite the result text.
        yield return null;

        if (IAPController.restoredNothing)
        {
            text.text = "No Restores";
        }
        else
        {
            text.text = "Restored!";
        }

        checking = false;
    }

    private void SetWaitingText()
    {
        StartCoroutine(IterateWaitingVisual());
    }

    IEnumerator IterateWaitingVisual()
    {
        // Starts at 2 so the first pass wraps to 0. The dots then cycle through 0, 1, 2 every 0.3
        // s.
        int count = 2;

        while(checking)
        {
            if(count < 2)
            {
                count++;
            }
            else
            {
                count = 0;
            }

            switch(count)
            {
                case 0:
                    text.SetText(one);
                    break;
                case 1:
                    text.SetText(two);
                    break;
                case 2:
                    text.SetText(three);
                    break;
                default:
                    text.SetText(one);
                    break;
            }

            if(!checking)
            {
                yield break;
            }

            yield return new WaitForSeconds(.3f);
        }
    }

    /// <summary>
    /// Each string enlarges one of three dots to 120% using TextMeshPro size tags.
    /// </summary>
    private const string one = "<size=120%>.</size> <size=80%>.</size> <size=80%>.</size>";
    private const string two = "<size=80%>.</size> <size=120%>.</size> <size=80%>.</size>";
    private const string three = "<size=80%>.</size> <size=80%>.</size> <size=120%>.</size>";

}
