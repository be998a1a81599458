/*
 * Shows the saved best distance once, 0.2 seconds after Start, so that GameControl's Start has
 * loaded the save first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class HighScoreDisplay : MonoBehaviour {

    private GameControl gc;
    private TextMeshProUGUI scoreText;

    // Use this for initialization
    void Start () {
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
        scoreText = GetComponent<TextMeshProUGUI>();
        StartCoroutine(delayedUpdate());
    }

    IEnumerator delayedUpdate()
    {
        yield return new WaitForSeconds(0.2f);
        // Read only once, so a better distance set later is not shown until this object starts
        // again.
        scoreText.text = gc.savedGame.bestDistance.ToString();
    }

}
