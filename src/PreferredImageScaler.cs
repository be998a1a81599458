using UnityEngine;

/// <summary>
/// Holds the target width and height percentages and flags; Start only reads the screen size and
/// applies nothing yet.
/// </summary>
public class PreferredImageScaler : MonoBehaviour
{
    public float imageWidthPercentage;
    public float imageHeightPercentage;
    public bool scaleheight;
    public bool scalewidth;
    public bool adjustGridCellSize;

    // Start is called before the first frame update
    void Start()
    {
        int screenWidth = Screen.width;
        int screenHeight = Screen.height;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
