/*
 * Fills the daily-gift modal with today's amount and a preview of tomorrow's, then pays out and
 * closes the modal when the gift is claimed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GiftScript : MonoBehaviour {

    public GameObject giftModal;
    public TextMeshProUGUI text;
    public TextMeshProUGUI buttonText;
    private string preface = "thanks for playing forest flyers! here's a free gift on us. check back in daily for even more!\n";
    private string nextGift = "tomorrow's gift: +";
    private GameControl gameController;
    AudioControl sound;
    private int rewardValue;


    private void Awake()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
        sound = GameObject.Find("AudioControl").GetComponent<AudioControl>();
    }

    public void SetModal(int gift)
    {
        rewardValue = gift;
        int tomorrowGift = gift;

        // Tomorrow adds 10 until the cap of 50: a 30 gift previews 40, and 50 previews 50.
        if (gift < 50)
        {
            tomorrowGift = gift + 10;
        }
                    
        text.text = preface + nextGift + tomorrowGift.ToString();
        buttonText.text = "+" + gift.ToString();  
    }

    public void GetGift()
    {
        // Set before RewardScore saves, so the claim is written with the reward.
        gameController.savedGame.rewardClaimed = true;
        // Goes through RewardScore, so the gift skips the score multiplier and refreshes the shown
        // currency.
        gameController.RewardScore(rewardValue);
        sound.ClickSound();
        giftModal.SetActive(false);
    }
}
