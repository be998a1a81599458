/*
 * Runs the title screen: fades a full-screen image from opaque to clear, waits, fades it back to
 * opaque, then loads scene 1. Start caches the image color and the color of the first text under
 * the parent. It then starts a four-second timer that ends the fade-in phase and begins the
 * fade-out. Update drives whichever phase is active. Both fades take the elapsed time as the Lerp
 * factor, so each one lasts about one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
public class TitleFade : MonoBehaviour
{
    /// <summary>
    /// Set only by StartGame, and cleared once the fader is fully opaque.
    /// </summary>
    private bool fadeOut = false;
    private bool starting = true;

    Image image;

    Color fadeColor;
    Color textColor;

    private float faderAlpha;
    private float textAlpha;

    private TextMeshProUGUI tmp_title;
    private TextMeshProUGUI tmp_subtitle;

    TextMeshProUGUI[] text;

    public GameObject loadingText;

    /// <summary>
    /// Shared by both fades. StartGame resets it so the fade-out also starts from 0.
    /// </summary>
    private float elapsedFadeOutTime;

    AsyncOperation LoadOperation;
    

    void Start()
    {
        image = GetComponent<Image>();
        fadeColor = image.color;
        text = transform.parent.GetComponentsInChildren<TextMeshProUGUI>();
        textColor = text[0].color;
        StartCoroutine(StartGame());
    }

    
    void Update()
    {
        if (starting)
        {
            FadeInScene();
        }

        if (fadeOut)
        {
            FadeOutScene();
        }
    }

    IEnumerator StartGame()
    {
        yield return new WaitForSeconds(4f);
        // Turning starting off first means the fade-in and fade-out never run in the same frame.
        starting = false;
        elapsedFadeOutTime = 0f;
        fadeOut = true;
    }
    void FadeInTitle()
    {

        textAlpha = Mathf.Lerp(textAlpha, 1f, Time.deltaTime);
        textColor.a = textAlpha;
        foreach (TextMeshProUGUI t in text)
        {
            t.color = textColor;
        }

        if (textAlpha > 0.98f)
        {
            textAlpha = 1f;
            textColor.a = textAlpha;
            foreach (TextMeshProUGUI t in text)
            {
                t.color = textColor;
            }
            starting = false;
        }
    }

    void FadeOutScene()
    {
        // Lerp clamps its factor to 1, so alpha reaches exactly 1 once elapsed time passes one
        // second. The alpha is worked out before the time is added, so the first frame uses alpha
        // 0.
        faderAlpha = Mathf.Lerp(0f,1f,elapsedFadeOutTime);
        elapsedFadeOutTime+=Time.deltaTime;
        fadeColor.a = faderAlpha;
        image.color = fadeColor;

        if (faderAlpha >= 1f)
        {
            fadeOut = false;
            fadeColor.a = 1f;
            image.color = fadeColor;
            // Scene 1 is loaded by build index. loadingText is activated right after the load
            // request.
            SceneManager.LoadScene(1);
            loadingText.SetActive(true);
            
        }
    }

    void FadeInScene()
    {
        // Alpha runs from 1 at time 0 down to 0 at one second. The fade-in then finishes and sets
        // starting to false.
        faderAlpha = Mathf.Lerp(1f,0f,elapsedFadeOutTime);
        elapsedFadeOutTime+=Time.deltaTime;
        fadeColor.a = faderAlpha;
        image.color = fadeColor;

        if (faderAlpha <= 0f)
        {
            starting = false;
            fadeColor.a = 0f;
            image.color = fadeColor;
        }
    }

    IEnumerator LoadSceneAsync()
    {
        LoadOperation = SceneManager.LoadSceneAsync(1);
        LoadOperation.allowSceneActivation = false;
        while (!LoadOperation.isDone)
        {
            Debug.Log(LoadOperation.progress);
            yield return null;
        }
        
        
    }
}
