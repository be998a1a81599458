/*
 * Pulses a TextMeshPro label and an image up and down for as long as the component is enabled.
 * Half a second after enable, _lateSetup records the resting font size and image scale, sets
 * larger targets and starts popping. Update then alternates between LerpToTargetSize and
 * LerpToNormalSize, and each one flips popping when it arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

//As opposed to ScoreControl, this script is for UI Textmeshpros

public class RewardScaleOscillator : MonoBehaviour
{

    private const float HORIZONTAL_POP_SPEED = 1.2f;

    private TextMeshProUGUI scoreText;
    public Image image;
    private bool popping;
    private bool setup;
    private float targetTextSize;
    private float normalTextSize;
    private Vector3 targetSize;
    private Vector3 normalSize;

    private float elapsedScaleTime;

    private void Awake()
    {
        scoreText = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!setup)
            return;

        if (popping)
        {
            LerpToTargetSize();
        }
        else if (!popping && scoreText.fontSize >= normalTextSize)
        {
            // The shrink step runs only while the font is at or above its resting size.
            LerpToNormalSize();
        }
    }

    private void OnEnable()
    {
        // Each enable starts another setup; the sizes are read on the first one only, as a later
        // enable can find the pulse enlarged.
        StartCoroutine(_lateSetup());
    }

    private IEnumerator _lateSetup()
    {
        yield return new WaitForSeconds(.5f);

        if (!setup)
        {
            normalTextSize = scoreText.fontSize;
            normalSize = image.rectTransform.localScale;
        }
        yield return null;

        // Example: a font size of 40 targets 54, and a scale of 1 targets 1.2.
        targetTextSize = normalTextSize * 1.35f;
        targetSize = normalSize * 1.2f;
        // Auto sizing is switched off so the fontSize written each frame is kept.
        scoreText.enableAutoSizing = false;
        setup = true;
        popping = true;
    }

    private void LerpToTargetSize()
    {
        elapsedScaleTime += Time.deltaTime;
        // t = 1.2 × elapsed reaches 1 after about 0.83 s. Mathf.Lerp clamps t, so the size settles
        // on the target and the 0.01 test ends this half.
        scoreText.fontSize = Mathf.Lerp(normalTextSize, targetTextSize, (HORIZONTAL_POP_SPEED * elapsedScaleTime));
        image.rectTransform.localScale = Vector3.Lerp(normalSize, targetSize, (HORIZONTAL_POP_SPEED * elapsedScaleTime));

        if (Mathf.Abs(scoreText.fontSize - targetTextSize) <= .01f)
        {
            popping = false;
            elapsedScaleTime = 0;
        }
    }

    private void LerpToNormalSize()
    {
        elapsedScaleTime += Time.deltaTime;
        scoreText.fontSize = Mathf.Lerp(targetTextSize, normalTextSize, (HORIZONTAL_POP_SPEED * elapsedScaleTime));
        image.rectTransform.localScale = Vector3.Lerp(targetSize, normalSize, (HORIZONTAL_POP_SPEED * elapsedScaleTime));

        if (Mathf.Abs(scoreText.fontSize - normalTextSize) <= .01f)
        {
            // Reaching rest flips straight back to growing, so the pulse repeats.
            popping = true;
            elapsedScaleTime = 0;
        }

    }
}
