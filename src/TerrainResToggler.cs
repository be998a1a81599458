/*
 * Drives a settings toggle that switches terrain resolution and shows "low" or "high" on its
 * label. The initial state comes from the "res" preference.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class TerrainResToggler : MonoBehaviour
{
    bool lowres = false;

    TerrainControl TC;
    Toggle toggle;
    TextMeshProUGUI text;
    void Awake()
    {
        // Requires a scene object named exactly "TerrainControl".
        TC = GameObject.Find("TerrainControl").GetComponent<TerrainControl>();
        text = GetComponentInChildren<TextMeshProUGUI>();

        int lr = PlayerPrefs.GetInt("res", 0);

        if (lr != 0)
        {

            lowres = true;
        }

        SetText(lowres);
    }

    public void SetResolutionSetting()
    {
        lowres = !lowres;
        Debug.Log("toggling resolution");
        // highRes is the inverse of the new lowres value. ToggleResolution saves it and starts the
        // fade-out that leads to a rebuild.
        TC.ToggleResolution(!lowres,false);
        SetText(lowres);
    }

    public void SetText(bool lowRes)
    {
        // The label follows the lowres field.
        if (lowres)
        {
            text.text = "low";
        }
        else
        {
            text.text = "high";
        }
    }
}
