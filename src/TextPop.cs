using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TextPop : MonoBehaviour
{
    TextMeshProUGUI tmText;

    bool popping = false;
    bool setup = false;

    float targetSize;
    float normalSize;

    float elapsedPoppingTime;

    void Awake()
    {
        tmText = GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        StartCoroutine(_lateSetup());
    }


    /// <summary>
    /// Waits one frame so auto-sizing has settled before the normal size is captured, unless a pop
    /// already took it, then another before disabling auto-sizing.
    /// </summary>
    IEnumerator _lateSetup()
    {
        yield return null; 
        if (normalSize == 0)
            normalSize = tmText.fontSize;
        
        yield return null;
        tmText.enableAutoSizing = false;
        setup = true;
    }

    
    
    // Update is called once per frame
    void Update()
    {
        if (popping)
        {
            LerpTextFontToTargetSize();
        }
        else if (!popping && tmText.fontSize != normalSize && setup)
        {
            LerpTextFontToNormalSize();
        }
        
    }

    void LerpTextFontToTargetSize()
    {
        elapsedPoppingTime += Time.deltaTime;    
        // Multiplying by 4 makes the grow take a quarter second; Lerp clamps t, so fontSize lands
        // exactly on targetSize and ends the pop.
        tmText.fontSize = Mathf.Lerp(normalSize, targetSize, elapsedPoppingTime * 4);

        if (tmText.fontSize == targetSize)
        {
            popping = false;
            elapsedPoppingTime = 0;
        }

    }

    void LerpTextFontToNormalSize()
    {
        elapsedPoppingTime += Time.deltaTime;
        tmText.fontSize = Mathf.Lerp(targetSize, normalSize, elapsedPoppingTime * 4);

        // Resetting the timer only when the size is reached keeps the shrink running on elapsed
        // time until it settles.
        if (tmText.fontSize == normalSize)
        {
            elapsedPoppingTime = 0;
        }
    }

    //External call. Called by CollectableScript.cs
    public void pop()
    {
        // Disables auto-sizing so the scaled font size is not overridden; the target is 1.5 times
        // the normal size, e.g. 40 becomes 60. The first pop takes the current size as the normal
        // one; a later pop may find the text still enlarged from an earlier one.
        if (normalSize == 0)
            normalSize = tmText.fontSize;
        tmText.enableAutoSizing = false;
        popping = true;
        targetSize = normalSize * 1.5f;
        elapsedPoppingTime = 0;
    }
}
