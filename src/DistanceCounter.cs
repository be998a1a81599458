/*
 * Shows the run's distance as whole units travelled along z since Start, divided by 10, and
 * updates the text only when that number rises. RunFinished hands the final value to GameControl
 * and stores the earlier best. CheckHighScore must be called after RunFinished, since it compares
 * those two stored values.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DistanceCounter : MonoBehaviour {

    private TextMeshProUGUI distanceText;
    private Transform playerLocation;
    private int currentDistance;
    private float startingDistance;
    private GameControl gc;
    private AvianPlayerController pc;
    private int currentScore;

    private int finalDistance;
    private int prevHighScore;

    // Use this for initialization
    void Start () {
        distanceText = GetComponent<TextMeshProUGUI>();
        playerLocation = GameObject.FindGameObjectWithTag("Player").transform;
        pc = playerLocation.gameObject.GetComponent<AvianPlayerController>();
        pc.SetDistanceCounter(this);
        startingDistance = playerLocation.position.z;
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
	}
	
	// Update is called once per frame
	void Update () {
		// Recomputes only after more than one unit past the last whole distance. For example, 57.3
		// units travelled gives currentDistance 57 and a shown score of 5.
		if(playerLocation.position.z - startingDistance - currentDistance > 1)
        {
            currentDistance = (int) (playerLocation.position.z - startingDistance);
            if(currentDistance/10 > currentScore)
            {
                distanceText.text = (currentDistance / 10).ToString();
                currentScore = currentDistance / 10;
            }
        }
	}

    public void RunFinished()
    {
        prevHighScore = gc.savedGame.bestDistance;
        finalDistance = currentDistance / 10;
        gc.FinishRun(finalDistance);
    }

    public bool CheckHighScore()
    {
        Debug.Log("fd " + finalDistance);
        // Counts as a new record only when it beats the earlier best and is above 20, so 21
        // against a best of 15 qualifies.
        if (finalDistance > prevHighScore && finalDistance > 20)
        {
            return true;
        }

        return false;
    }
}
