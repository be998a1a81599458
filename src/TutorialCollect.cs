/*
 * Handles the tutorial's collectable hint text. The first trigger entry removes the hint text and
 * detaches this component from the sibling CollectableScript. UpdateDisplayText cycles the text
 * through four messages in a fixed loop.
 */
using UnityEngine;
using TMPro;
public class tutorialCollect : MonoBehaviour
{

    private bool textRemoved;

    /// <summary>
    /// Holds 0 to 3, the index of the message currently shown.
    /// </summary>
    private int displayIndex = 0;

    const string firstDisplay = "Collect the point of light!  ->";
    const string secondDisplay = "Make very small corrections  ->";
    const string thirdDisplay = "you'll get the hang of it    ->";
    const string fourthDisplay = "Don't give up!               ->";

    /// <summary>
    /// Runs only until the text has been removed. The CollectableScript reference is cleared before
    /// the text object is destroyed, and textRemoved blocks any repeat.
    /// </summary>
    private void OnTriggerEnter()
    {
        //hide "collect the star"
        if(!textRemoved)
        {
            GameObject gO = transform.parent.gameObject.GetComponentInChildren<TextMeshPro>().gameObject;
            transform.parent.gameObject.GetComponentInChildren<CollectableScript>().tutorialCollect = null;
            if (gO != null)
            {
                Destroy(gO);
                textRemoved = true;
            }
        }
        
        
    }

    //External Call from CollectableScript
    public void UpdateDisplayText(){
        TextMeshPro displayText = transform.parent.gameObject.GetComponentInChildren<TextMeshPro>();
        // Each call shows the next message and advances the index: 0 shows the second message,
        // then the third, then the fourth, and index 3 goes back to the first.
        switch (displayIndex)
        {
            case 0:
                displayText.SetText(secondDisplay);
                displayIndex = 1;
                break;
            case 1:
                displayText.SetText(thirdDisplay);
                displayIndex = 2;
                break;
            case 2:
                displayText.SetText(fourthDisplay);
                displayIndex = 3;
                break;
            case 3:
                displayText.SetText(firstDisplay);
                displayIndex = 0;
                break;
            default:
                break;
        }
    }
}
