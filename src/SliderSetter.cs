/*
 * Loads the stored music or ambient volume into this slider on Awake, falling back to 1 when none
 * is stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderSetter : MonoBehaviour
{
    Slider slider;
    public bool ismusic;
    void Awake()
    {
        slider = GetComponent<Slider>();
        if (ismusic) {
            slider.value = PlayerPrefs.GetFloat("music", 1);
        }
        else
        {
            slider.value = PlayerPrefs.GetFloat("ambient", 1);
        }
        
    }
    
}
