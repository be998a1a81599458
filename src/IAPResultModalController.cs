/*
 * Shows a title and description that callers set through SetTitle and SetDescription; Back hides
 * the dialog's parent object and plays a click through the scene's AudioControl.
 */
using UnityEngine;
using TMPro;

public class IAPResultModalController : MonoBehaviour {

    
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Description;
    
    private AudioControl soundControl;

    private int purchaseIdentifierIndex;


    void Start() {
        soundControl = GameObject.Find("AudioControl").GetComponent<AudioControl>();
        
    }

    public void Back() {
        transform.parent.gameObject.SetActive(false);
        soundControl.ClickSound();
    }

    public void SetTitle(string title) {
        Title.text = title;
    }

    public void SetDescription(string d) {
        Description.text = d;
    }
}
