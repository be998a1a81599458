/*
 * Fades the screen by changing the alpha of a full-screen UI Image each frame, from opaque to
 * clear (fade-in) or from clear to opaque (fade-out). When a fade-out finishes, the flags set by
 * the method that started it choose what runs next: a terrain season swap with optional tutorial
 * setup, enabling the tutorial, or a level reload with a chance of an ad. Start caches the Image
 * and finds the ad and game controllers by tag, so the fade-starting methods rely on Start having
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenFade : MonoBehaviour {

    /// <summary>
    /// Starts at 1 so the screen begins fully covered.
    /// </summary>
    private float alphaValue = 1f;
    private bool fadingIn;
    private bool fadingOut;
    private Image screenFade;
    private float elapsedFadeTime;
    private Color tempColor;       //used to change alphaColor of the fade image
    private float speed = 1f;       //how fast to fade

    public AudioControl audioController;
    public TerrainControl terrainController;
    private bool resetLevel;
    private AdController ads;

    GameControl gameController;

    private bool TerrainFade;
    private bool TutorialFade;

    private bool InitTutorial;

    private bool ad = false;

    private void Awake()
    {//when first enters splash screen, screen is blank
        GetComponent<Image>().enabled = true;
    }

    // Use this for initialization
    void Start () {
        screenFade = GetComponent<Image>();
        // Color is a struct, so alpha edits to this copy take effect only when it is assigned back
        // to screenFade.color.
        tempColor = screenFade.color;
        ads = GameObject.FindGameObjectWithTag("AdController").GetComponent<AdController>();
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
    }
	
	// Update is called once per frame
	void Update () {
		// If both flags are set, only the fade-in runs until it finishes.
		if(fadingIn)
        {
            FadeIn();
        }
		else if(fadingOut)
        {
            FadeOut();
        }
	}


    public void TerrainControllerStartFadeOut(bool init = false)
    {
        TerrainFade = true;
        fadingOut = true;
        // Lets the image block UI clicks while the screen darkens; only a finished fade-in turns
        // this off again.
        screenFade.raycastTarget = true;
        elapsedFadeTime = 0;
        if(init)
        {
            InitTutorial = true;
        }
    }
    public void TutorialStartFadeOut()
    {
        TutorialFade = true;
        fadingOut = true;
        screenFade.raycastTarget = true;
        elapsedFadeTime = 0;
        Debug.Log("tutorial fade");
    }


    public void TerrainControllerFadeOutComplete()
    {
        TerrainFade = false;
    }

    public void StartFadingIn()
    {
        fadingIn = true;
            elapsedFadeTime = 0;
    }

    public void FadeOutBegin(bool delay = true)
    {
        ads.HideBanner();
        
        StartCoroutine(DelayedFadeOut(delay));
    }

    public void CanPlayAd()
    {
        ad = true;
    }

    private void FadeIn()
    {

        // t is the elapsed time plus this frame's deltaTime times speed, and Lerp clamps t to
        // 0..1, so the fade lasts about one second; for example, elapsed 0.5 and deltaTime 0.02
        // give t 0.52 and alpha 0.48.
        alphaValue = Mathf.Lerp(1, 0, elapsedFadeTime + Time.deltaTime * speed);    //fade between two values
        elapsedFadeTime += Time.deltaTime;

        tempColor.a = alphaValue;
        screenFade.color = tempColor;
            
        if(alphaValue <= 0)
        {
            fadingIn = false;
            screenFade.raycastTarget = false;
            tempColor.a = 0;
            screenFade.color = tempColor;
        }

    }

    private void FadeOut()
    {
        alphaValue = Mathf.Lerp(0, 1, elapsedFadeTime + Time.deltaTime * speed);    //fade between two values
        elapsedFadeTime += Time.deltaTime;

        tempColor.a = alphaValue;
        screenFade.color = tempColor;

        // Lerp returns exactly 1 once t reaches 1, which ends the fade here.
        if(alphaValue >= 1)
        {
            fadingOut = false;
            tempColor.a = 1;
            screenFade.color = tempColor;

            // Once DelayedFadeOut sets resetLevel, every later fade-out that completes starts the
            // reset coroutine.
            if(resetLevel)
            {
                StartCoroutine(reset());
            }

            if(TerrainFade)
            {
                terrainController.beginSeasonSwap();
                TerrainFade = false;
                if (InitTutorial)
                {
                    terrainController.SetInitTutorial();
                    InitTutorial = false;
                }
            }
            if(TutorialFade)
            {
                terrainController.SetTutorial();
                TutorialFade = false;
            }

        }
    }

    IEnumerator reset()
    {
        DecideOnAd();

        // Waits one second before loading scene build index 1.
        yield return new WaitForSeconds(1f);
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
    }

    IEnumerator DelayedFadeOut(bool delay)
    {
        audioController.FadeVolumeOut();

        // With delay, the audio fades for two seconds before the screen starts to darken.
        if(delay)
        {
            yield return new WaitForSeconds(2f);
        }

        fadingOut = true;
        elapsedFadeTime = 0;
        resetLevel = true;
        ads.HideBanner();
    }

    void DecideOnAd()
    {
        // No ad is considered until CanPlayAd has been called.
        if(!ad)
        {
            return;
        }

        bool watchAd = false;
        // The integer overload excludes the maximum, so results are 0 to 10. Thresholds of 3, 5
        // and 7 give chances of 4/11, 6/11 and 8/11.
        int randomResult = Random.Range(0, 11);
        Debug.Log("gameController.savedGame.totalDaysPlayed: " + gameController.savedGame.totalDaysPlayed);
        // Applies only while the first bird is locked, and needs either more than 50 points with
        // more than one day played, or more than 175 points.
        if(gameController.savedGame.playerAcquiredPoints > 50 && gameController.savedGame.totalDaysPlayed > 1 && !gameController.savedGame.birdsUnlocked[0] ||
           gameController.savedGame.playerAcquiredPoints > 175 && !gameController.savedGame.birdsUnlocked[0])
        {
            if (gameController.savedGame.totalDaysPlayed <= 2 && randomResult <= 3)
            {
                watchAd = true;
            }
            else if (gameController.savedGame.totalDaysPlayed == 3 && randomResult <= 5)
            {
                watchAd = true;
            }
            else if (gameController.savedGame.totalDaysPlayed > 3 && randomResult <= 7)
            {
                watchAd = true;
            }

            if (watchAd)
            {
                ads.ShowAd();
            }
        }





    }

}
