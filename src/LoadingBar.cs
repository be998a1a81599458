using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour
{
    Image image;
    // Use this for initialization
    void Awake()
    {
        //this is how we instance the Image slider property on the loading screen
        image = GetComponent<Image>();
    }

    public void UpdateProgress(float progress)
    {
        // The Image must use the Filled type. Progress is expected in the range 0 to 1.
        image.fillAmount = progress;
    }
}
