/*
 * Drives one menu button whose icon and click action switch between tutorial replay, a review
 * prompt, a rewarded ad, a share offer and a FENRATRA modal. ChooseCondition picks the state from
 * ad readiness, acquired points, the review timer and a random roll, and sets the sprite and
 * reward indicators to match. ClickConditionalMenuButton acts on the current state and then, for
 * most states, chooses again. Start also launches a daily gift check delayed by one frame and may
 * show a banner ad after one second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConditionalMenuButton : MonoBehaviour {

    public Sprite TutorialSprite;
    public Sprite ReviewSprite;
    public Sprite FacebookSprite;
    public Sprite TwitterSprite;
    public Sprite RewardedVideoSprite;
    public Sprite FENRATRASprite;
    public Sprite giftSprite;

    public GameObject tutorialText;
    public GameObject rewardIndicator;
    public GameObject rewardIndicatorImage;
    public TextMeshProUGUI rewardText;

    public PlayerInputHandler inputHandler;

    public GameObject giftModal;
    public GameObject twitterModal;
    public GameObject facebookModal;
    public GameObject FENRATRAModal;

    private bool tutorialIrrelevant;
    private bool hasBeenReviewed;
    Image icon;
    CONDITION condition;
    GameControl gameController;
    private bool online;

    private AudioControl soundControl;
    private AdController ads;

    // Use this for initialization
    void Start () {
        soundControl = GameObject.Find("AudioControl").GetComponent<AudioControl>();

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Error. Check internet connection!");
        }
        else
        {
            online = true;
        }

        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
        icon = GetComponent<Image>();
        // ChooseCondition runs before the ads lookup below, which is why it looks up the ad
        // controller itself.
        ChooseCondition();

        StartCoroutine(GiftCheck());

        ads = GameObject.FindGameObjectWithTag("AdController").GetComponent<AdController>();
        DecideOnBanner();
    }

    private void SetRewardValue(int v)
    {
        rewardText.text = "+" + v.ToString();
    }

    private void DecideOnBanner()
    {
        // The banner needs all three: more than 100 acquired points, more than 2 days played, and
        // the first bird still locked.
        if(gameController.savedGame.playerAcquiredPoints > 100 && gameController.savedGame.totalDaysPlayed > 2 && !gameController.savedGame.birdsUnlocked[0])
        {
            StartCoroutine(BannerDelay());
        }
    }

    IEnumerator BannerDelay()
    {
        yield return new WaitForSeconds(1);
        ads.ShowBanner();
    }

    IEnumerator GiftCheck()
    {
        // Waiting one frame lets every Start run, including GameControl's, which loads the save,
        // before totalRuns is read.
        yield return null;

        if(gameController.savedGame.totalRuns < 2)
        {
            Debug.Log("under 2 runs no gift " + gameController.savedGame.totalRuns);
            yield break;
        }

        // UpdateLastPlayed is true only on a new UTC day. The gift is 10 per consecutive day,
        // capped at 50: day 3 gives 30 and day 7 gives 50.
        bool showGiftModal = gameController.UpdateLastPlayed();
        if (showGiftModal)
        {
            Debug.Log("gift");
            giftModal.SetActive(true);
            GiftScript gift = giftModal.GetComponentInChildren<GiftScript>();
            int giftValue = Mathf.Clamp(gameController.savedGame.consecutiveDaysPlayed * 10, 0, 50);
            gift.SetModal(giftValue);
        }
    }

    void ChooseCondition()
    {
        ads = GameObject.FindGameObjectWithTag("AdController").GetComponent<AdController>();

        // With no rewarded ad ready, the button is always the tutorial replay with both reward
        // indicators hidden, whatever the points or review state.
        if (!ads.RewardReady())
        {
            condition = CONDITION.tutorial;
            icon.sprite = TutorialSprite;
            tutorialText.SetActive(true);
            rewardIndicator.SetActive(false);
            rewardIndicatorImage.SetActive(false);
            return;
        }

        //soft check for prev condition
        CONDITION prev = CONDITION.tutorial;
        // On the first pick prev stays tutorial, so the repeat checks in the switch only block
        // showing the same ad or share offer twice in a row.
        if (condition != CONDITION.tutorial)
        {
            prev = condition;
        }

        tutorialText.SetActive(false);
        rewardIndicator.SetActive(false);
        rewardIndicatorImage.SetActive(false);

        // Up to 20 acquired points keeps the tutorial; above that the review is offered when
        // ReviewShown returns false, and otherwise the random pick runs.
        if (gameController.savedGame.playerAcquiredPoints <= 20)
        {
            tutorialIrrelevant = false;
        }
        else
        {
            tutorialIrrelevant = true;
            hasBeenReviewed = ReviewShown();
        }
        
        if (!tutorialIrrelevant)
        {
            condition = CONDITION.tutorial;
            icon.sprite = TutorialSprite;
            tutorialText.SetActive(true);
        }
        else if (!hasBeenReviewed)
        {
            condition = CONDITION.review;
            icon.sprite = ReviewSprite;
        }
        else
        {
            // Range(0, 11) yields 0 to 10: 0, 2, 3 and 4 lead to the ad, 1 to the share offer, and
            // the rest to FENRATRA.
            switch (UnityEngine.Random.Range(0, 11))
            {
                case 0: //consolidating these
                case 2:
                    // Owners of the first bird never get the ad offer; they get FENRATRA.
                    if(prev == CONDITION.rewardedAd || gameController.savedGame.birdsUnlocked[0])
                    {
                        goto default;
                    }
                    
                    condition = CONDITION.rewardedAd;
                    icon.sprite = RewardedVideoSprite;
                    rewardIndicator.SetActive(true);
                    rewardIndicatorImage.SetActive(true);
                    SetRewardValue(20);
                    break;

                case 3:
                    if (prev == CONDITION.rewardedAd || gameController.savedGame.birdsUnlocked[0])
                    {
                        goto default;
                    }

                    condition = CONDITION.rewardedAd;
                    icon.sprite = RewardedVideoSprite;
                    rewardIndicator.SetActive(true);
                    rewardIndicatorImage.SetActive(true);
                    SetRewardValue(20);
                    break;

                case 4:
                    goto case 2;

                case 1:
                    // Shown last time, or tweeted with Days at most 1 (under 48 hours ago), sends
                    // the roll on to case 2, which may in turn fall to FENRATRA.
                    if (prev == CONDITION.twitter || (DateTime.UtcNow.Subtract(gameController.savedGame.lastTweet).Days <= 1))
                    {
                        goto case 2;
                    }

                    condition = CONDITION.twitter;
                    icon.sprite = TwitterSprite;
                    // The share offer hides the indicators but still sets the reward text to +20.
                    rewardIndicator.SetActive(false);
                    rewardIndicatorImage.SetActive(false);
                    SetRewardValue(20);
                    break;

                default:
                    condition = CONDITION.FENRATRA;
                    icon.sprite = FENRATRASprite;
                    break;

            }
            
        }
    }

    public void ClickConditionalMenuButton()
    {
        switch (condition)
        {
            // Only the tutorial branch plays no click sound and keeps its state without choosing
            // again.
            case CONDITION.tutorial:
                inputHandler.ReplayTutorial();
                break;

            case CONDITION.review:
                soundControl.ClickSound();
                PaperPlaneTools.RateBox.Instance.Show();
                // After the rating prompt the button switches straight to FENRATRA instead of
                // rolling again, so the review is not offered twice in a row.
                condition = CONDITION.FENRATRA;
                icon.sprite = FENRATRASprite;
                break;


            case CONDITION.rewardedAd:
                soundControl.ClickSound();
                ads.ShowRewardedAd();
                ChooseCondition();
                break;

            case CONDITION.facebook:
                soundControl.ClickSound();
                this.facebookModal.SetActive(true);
                IAPModalController modal2 = facebookModal.GetComponentInChildren<IAPModalController>();
                modal2.gameObject.GetComponentInChildren<FBShareButton>().SetBirdUnlock(false);
                modal2.SetFacebook(giftSprite, true);
                ChooseCondition();
                break;

            case CONDITION.twitter:
                // The screenshot is requested before the share modal appears, and the modal opens
                // several frames later.
                ScreenCapture.CaptureScreenshot("ForestFlyers.png");
                soundControl.ClickSound();
                StartCoroutine(DelayedTwitterModal());
                ChooseCondition();
                break;
            case CONDITION.gift:
                ChooseCondition();
                break;

            case CONDITION.FENRATRA:
                soundControl.ClickSound();
                this.FENRATRAModal.SetActive(true);
                ChooseCondition();
                break;

            default:
                ChooseCondition();
                break;
        }
    }

    IEnumerator DelayedTwitterModal()
    {
        int i = 0;
        // Five empty frames pass before the modal opens, so the capture requested on click is
        // taken without the modal on screen.
        while(i < 5)
        {
            yield return null;
            i++;
        }
        twitterModal.SetActive(true);
        IAPModalController modal = twitterModal.GetComponentInChildren<IAPModalController>();
        modal.SetTwitter(giftSprite, true);
        modal.gameObject.GetComponentInChildren<TwitterShareButton>().SetBirdUnlock(false);

    }

    private bool ReviewShown()
    {
        Debug.Log("reveiw shown d: " + DateTime.UtcNow.Subtract(gameController.savedGame.lastReviewOffer).Days + " h: " + DateTime.UtcNow.Subtract(gameController.savedGame.lastReviewOffer).Hours + " m: " + DateTime.UtcNow.Subtract(gameController.savedGame.lastReviewOffer).Minutes);
        // The offer becomes due once at least two minutes have passed since lastReviewOffer and
        // RateBox's own conditions hold. The time is then stamped in memory only, since nothing
        // here saves it.
        if (DateTime.UtcNow.Subtract(gameController.savedGame.lastReviewOffer).Days >= 1 || DateTime.UtcNow.Subtract(gameController.savedGame.lastReviewOffer).Hours >= 1  || DateTime.UtcNow.Subtract(gameController.savedGame.lastReviewOffer).TotalMinutes >= 2)
        {
            if (PaperPlaneTools.RateBox.Instance.CheckConditionsAreMet())
            {
                gameController.savedGame.lastReviewOffer = DateTime.UtcNow;
                // False means "not yet reviewed", which makes ChooseCondition pick the review
                // offer.
                return false;
            }
        }
        
        return true;
        
    }


    /// <summary>
    /// The state that sets both the icon and what a click does.
    /// </summary>
    private enum CONDITION
    {
        tutorial,
        review,
        facebook,
        twitter,
        rewardedAd,
        gift,
        FENRATRA
    }
}
