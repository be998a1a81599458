/*
 * Routes touch input to the player and switches the menu, privacy and tutorial panels on and off.
 * Awake reads the "tutorial" PlayerPrefs key: at 0 it opens the policy modal, and Update then
 * samples the frame rate and, once the policy is accepted, shows either the graphics pop-up or the
 * tutorial start button; any other value shows the main menu directly. Presses reach
 * AvianPlayerController only after gameOn is set by StartFlying, ReplayTutorial or the delayed
 * coroutine from StartTutorial. Menu buttons call the Show and Back methods, which toggle
 * GameObjects and play a click through the AudioControl found in Start.
 */
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine;

public class PlayerInputHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    AvianPlayerController player;
    /// <summary>
    /// Gates pointer input; within this class it is only ever set to true, by StartFlying,
    /// ReplayTutorial or DelayedInput.
    /// </summary>
    bool gameOn;
    AudioControl soundControl;
    public AudioControl audioControl;
    /// <summary>
    /// True while the first-run chain is pending; Update runs the frame-rate check only while it is
    /// set.
    /// </summary>
    bool initTuorial;
    bool tutorialComplete;
    public CameraLerper camScript;

    //UI ELEMENTS ---TOGGLE-------
    public GameObject StartButton;
    public GameObject InstructionText; 
    public GameObject Title;
    public GameObject BirdSelect;
    public GameObject TotalsPanel;
    public GameObject mainMenu;
    public GameObject backButton;
    public GameObject playingDistance;
    public GameObject playingScore;
    public GameObject SeasonSelection;
    public GameObject StorePanel; 
    public GameObject energybar;

    public GameObject SettingsMenu;
    public GameObject GraphicsPopUp;
    public GameObject TutorialInitButton;
    public GameObject TutorialEndButton;
    public GameObject IAPModal;
    public GameObject IAPResultModal;
    public GameObject PolicyModal;

    TerrainControl TC;

    /// <summary>
    /// Sampling state: frames and elapsed seconds accumulate until checkTime reaches
    /// fpsCheckDuration.
    /// </summary>
    int frameCount;
    float fps;
    float fpsCheckDuration = 3.5f;
    float checkTime;
    /// <summary>
    /// Set by PrivacyAccept; the frame-rate result is held back until it is true.
    /// </summary>
    bool policyAccepted;

    private void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<AvianPlayerController>();

        //Tutorial Check
        if (PlayerPrefs.GetInt("tutorial", 0) == 0)
        {
            initTuorial = true;
            //Start the privacy policy part of the tutorial chain
            PrivacyPolicyInitialize();
        }
        else
        {
            ShowMainMenu();
            initTuorial = false;
        }
    }
    void Start()
    {
        // Looked up by scene object name; the button handlers below play their click through it,
        // so they depend on Start having run.
        soundControl = GameObject.Find("AudioControl").GetComponent<AudioControl>();
    }

    void Update()
    {
        if (initTuorial)
        {
            CheckPerformanceAndInitializeTutorial();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Taps before flight starts are dropped, so menu touches do not drive the player.
        if (!gameOn)
        {
            return;
        }
        // Press maps to UpInput and release to DownInput.
        player.UpInput();
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!gameOn)
        {
            return;
        }
        player.DownInput();
    }

    public void StartFlying()
    {
        gameOn = true;
        //Green Light For Cammera
        
        camScript.startMoving();
        DisableMenuUI();
        playingDistance.GetComponentInChildren<ScoreControl>().StartScoreAtSavedValue();
        soundControl.ClickSound();
    }

    public void StartTutorial()
    {
        // gameOn stays false for the first three seconds of the tutorial, and DelayedInput then
        // enables it.
        StartCoroutine(DelayedInput());
        player.AnimatedEnergyFill(2.8f);
        camScript.startMoving();
        DisableMenuUI();
        // DisableMenuUI just turned the distance and score HUD on, so they are hidden again after
        // it; reversing the order would leave them visible.
        playingDistance.SetActive(false);
        playingScore.SetActive(false);
        soundControl.ClickSound();
        player.SetTutorialMode();
        // Must follow DisableMenuUI, which turns this button off.
        TutorialEndButton.SetActive(true);
        PlayerPrefs.SetInt("tutorial", 0);

    }

    IEnumerator DelayedInput()
    {

        yield return new WaitForSeconds(3f);
        gameOn = true;
    }

    public void ReplayTutorial()
    {
        gameOn = true;
        camScript.startMoving();
        DisableMenuUI();
        playingDistance.SetActive(false);
        playingScore.SetActive(false);
        soundControl.ClickSound();
        ScreenFade ScreenFade = GameObject.Find("screenFade").GetComponent<ScreenFade>();
        ScreenFade.TutorialStartFadeOut();
        player.SetTutorialMode();
        TutorialEndButton.SetActive(true);
    }

    public void ShowMainMenu()
    {
        StartButton.SetActive(true);
        Title.SetActive(true);
        mainMenu.SetActive(true);
        TotalsPanel.SetActive(true);
        TotalsPanel.GetComponentInChildren<ScoreControl>().StartScoreAtSavedValue();
    }

    /// <summary>
    /// Hides every menu and modal and shows the in-flight HUD; callers that need part of the HUD
    /// hidden or a button shown must change it afterwards.
    /// </summary>
    public void DisableMenuUI()
    {
        //Removes the Start, to main menu UI. 
        StartButton.SetActive(false);
        TutorialInitButton.SetActive(false);
        Title.SetActive(false);
        SettingsMenu.SetActive(false);
        BirdSelect.SetActive(false);
        SeasonSelection.SetActive(false);
        backButton.SetActive(false);
        TotalsPanel.SetActive(false);
        mainMenu.SetActive(false);
        GraphicsPopUp.SetActive(false);
        TutorialEndButton.SetActive(false);
        StorePanel.SetActive(false);
        IAPModal.SetActive(false);
        IAPResultModal.SetActive(false);
        playingDistance.SetActive(true);
        playingScore.SetActive(true);
        energybar.SetActive(true);

    }

    public void ShowBirdSelection()
    {
        mainMenu.SetActive(false);
        StorePanel.SetActive(false);
        BirdSelect.SetActive(true);
        backButton.SetActive(true);
        soundControl.ClickSound();
    }

    public void ShowSeasonSelection()
    {
        mainMenu.SetActive(false);
        BirdSelect.SetActive(false);
        StorePanel.SetActive(false);
        SeasonSelection.SetActive(true);
        backButton.SetActive(true);
        soundControl.ClickSound();
    }
    public void ShowStore()
    {
        mainMenu.SetActive(false);
        BirdSelect.SetActive(false);
        SeasonSelection.SetActive(false);
        backButton.SetActive(true);
        StorePanel.SetActive(true);
        soundControl.ClickSound();
    }
    public void ShowSettings()
    {
        mainMenu.SetActive(false);
        SettingsMenu.SetActive(true);
        backButton.SetActive(true);
        soundControl.ClickSound();
    }

    /// <summary>
    /// Restores the main menu screen by closing each sub-panel and the graphics pop-up.
    /// </summary>
    public void BackButton()
    {
        mainMenu.SetActive(true);
        BirdSelect.SetActive(false);
        StorePanel.SetActive(false);
        backButton.SetActive(false);
        SeasonSelection.SetActive(false);
        SettingsMenu.SetActive(false);
        StartButton.SetActive(true);
        Title.SetActive(true);
        TotalsPanel.SetActive(true);
        GraphicsPopUp.SetActive(false);
        soundControl.ClickSound();

    }

    /// <summary>
    /// Keeps the current settings and moves the first-run chain on to the tutorial start button.
    /// </summary>
    public void GraphicsNoButton()
    {
        TutorialInitButton.SetActive(true);
        GraphicsPopUp.SetActive(false);
        soundControl.ClickSound();
    }

    public void SetLowResButton()
    {
        // Stores the low-resolution choice in PlayerPrefs before asking TerrainControl to switch.
        PlayerPrefs.SetInt("res", 1);
        TC = GameObject.Find("TerrainControl").GetComponent<TerrainControl>();
        TC.ToggleResolution(false, false);
        TutorialInitButton.SetActive(true);
        GraphicsPopUp.SetActive(false);
        soundControl.ClickSound();
    }

    void PrivacyPolicyInitialize()
    {
        PolicyModal.SetActive(true);
    }

    public void PrivacyAccept()
    {
        policyAccepted = true;
        PolicyModal.SetActive(false);
        soundControl.ClickSound();
    }

    private void CheckPerformanceAndInitializeTutorial()
    {
        // Counting stops once checkTime reaches the duration even if the policy modal is still
        // open; the count then waits here until PrivacyAccept.
        if (checkTime < fpsCheckDuration)
        {
            frameCount += 1;
            checkTime += Time.deltaTime;
        }
        else if (checkTime >= fpsCheckDuration && policyAccepted)///The privacy policy needs to be accepted otherwise there is a chance to show the fps warning popup underneath the privacy policy menu
        {
            //Check Fps to see if resources need changeing - Checking too early results in a lower fps
            fps = frameCount / fpsCheckDuration;
            // Clearing initTuorial stops Update from calling this again, so the check runs once
            // per scene load.
            frameCount = 0;
            checkTime = 0;
            initTuorial = false;
            Debug.Log("fps " + fps);

            // fps divides the frame count by the fixed 3.5 seconds, not the measured time: 66
            // frames gives about 18.9 and opens the graphics pop-up, 67 gives about 19.1 and shows
            // the tutorial button.
            if (fps < 19)
            {
                GraphicsPopUp.SetActive(true);
            }
            else
            {
                TutorialInitButton.SetActive(true);
            }
        }
    }

    public void EndTutorialButton()
    {
        soundControl.ClickSound();
        player.GetComponent<AvianPlayerController>().EndTutorial();
    }

}
