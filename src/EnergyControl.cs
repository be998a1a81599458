using UnityEngine;
using UnityEngine.UI;

public class EnergyControl : MonoBehaviour
{
    Image image;
    /// <summary>
    /// Kept between 0 and 1, matching the image's fill amount range.
    /// </summary>
    float energy = 1f;
    

    private void Awake() {
        image = GetComponent<Image>();
    }

    // increases energy by .25
    public void AddEnergy()
    {
        float amount = .25f;
        energy += amount;
        // Caps at full: 0.9 plus 0.25 gives 1, not 1.15.
        energy = Mathf.Clamp(energy, 0f, 1f);
        image.fillAmount = energy;
    }

    // sets energy to the given number
    public void SetEnergy(float e){
        // Fetched again so this works even if called before Awake.
        image = GetComponent<Image>();
        e = Mathf.Clamp(e, 0f, 1f);
        energy = e;
        image.fillAmount = energy;
    }
    
    // sets the bar to max energy
    public void FillEnergy()
    {
        energy = 1f; 
        image.fillAmount = energy;
    }

    /// Subtracts energy and updates the bar fill to the new energy amount.
    public void SubtractEnergy(float amount)
    {
        energy -= amount;
        energy = Mathf.Clamp(energy, 0f, 1f);
        image.fillAmount = energy;
    }

    // gets the current energy
    public float GetEnergy(){
        return energy;
    }

}
