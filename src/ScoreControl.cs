/*
 * Shows an integer score on a TextMeshPro label and pops the font whenever the score changes.
 * SetScore sets a target size and turns on popping. Update grows or shrinks the font toward that
 * target, then eases it back to the resting size recorded by _lateSetup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

//NOTE: THIS SCRIPT IS FOR TEXTMESHPROS INSIDE OF WORLD SPACE

public class ScoreControl : MonoBehaviour
{

    private const float POPUPSPEED = 4f;

    private TextMeshProUGUI scoreText;
    private int score;
    private bool popping;
    private bool setup;
    private float targetSize;
    private float normalSize;

    private float elapsedPoppingTime;



    private Score savedScore;

    private GameControl gc;

    private void Awake()
    {
        scoreText = GetComponent<TextMeshProUGUI>();
        // Requires an object tagged GameController that carries a GameControl.
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(_lateSetup());

    }

    IEnumerator _lateSetup()
    {
        // Waits one frame before reading fontSize and another before turning off auto sizing.
        yield return null;

        normalSize = scoreText.fontSize;
        yield return null;
        scoreText.enableAutoSizing = false;

        setup = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (popping)
        {
            LerpTextFontToTargetSize();
        }
        else if (!popping && scoreText.fontSize != normalSize && setup)
        {
            // Shrinking back waits for setup, so normalSize has been recorded first.
            LerpTextFontToNormalSize();
        }
    }

    void LerpTextFontToTargetSize()
    {
        elapsedPoppingTime += Time.deltaTime;
        // t = 4 × elapsed reaches 1 after 0.25 s, where Lerp clamps.
        scoreText.fontSize = Mathf.Lerp(normalSize, targetSize, elapsedPoppingTime * POPUPSPEED);

        if(scoreText.fontSize == targetSize)
        {
            popping = false;
            elapsedPoppingTime = 0;
        }
    }

    void LerpTextFontToNormalSize()
    {
        elapsedPoppingTime += Time.deltaTime;
        scoreText.fontSize = Mathf.Lerp(targetSize, normalSize, elapsedPoppingTime * POPUPSPEED);

        if(scoreText.fontSize == normalSize)
        {
            elapsedPoppingTime = 0;
        }
    }

    public void SetScore(int newScore, bool popTextVisual = true)
    {
        // An equal score changes nothing.
        if (score > newScore)
        {
            score = newScore;
            scoreText.text = score.ToString();
            if(popTextVisual)
            popping = true;
            // A lower score shrinks the font to half and a higher one grows it to 1.5 times: a
            // size of 60 goes to 30 or 90. The if guards only popping; the target and timer reset
            // either way. The lerp restarts from normalSize, not from the current size.
            targetSize = normalSize * .5f;
            elapsedPoppingTime = 0;
        }else if (score < newScore)
        {
            score = newScore;
            scoreText.text = score.ToString();
            if (popTextVisual)
                popping = true;
            targetSize = normalSize * 1.5f;
            elapsedPoppingTime = 0;
        }
    }

    public void StartScoreAtSavedValue()
    {
        // Sets the score from the saved currency without a pop.
        score = gc.savedGame.currency;
        scoreText.text = score.ToString();
    }

}
