/*
 * Stores the player's saved progress as a serializable Data object on a component, and defines the
 * season enum that ObstaclePooler switches on.
 */
using UnityEngine;

public class SavedGame : MonoBehaviour {

    public Data data;

    [System.Serializable]
    public class Data
    {
        public string selectedBird;
        public bool[] birdsUnlocked;
        public int currency;
        public int highScore;
        public int bestDistance;
        public SEASON season;
        public bool lowres;
        public bool noAds;
        public bool multiplier2;
        public bool multiplier3;
        public bool multiplier4;
        public int lastUnlockedWithLight;
        public bool fall;
        public bool winter;
        public System.DateTime lastDailyUpdate;
        public int totalDaysPlayed;
        public int consecutiveDaysPlayed;
        public System.DateTime lastFacebookPost;
        public System.DateTime lastTweet;
        public int playerAcquiredPoints;
        public bool reviewComplete;
        public bool rewardClaimed;
        public int totalRuns;
        public System.DateTime lastReviewOffer;


        public Data()
        {
            // There are 18 bird slots and only index 2 is unlocked; lastUnlockedWithLight is set
            // to the same index.
            birdsUnlocked = new bool[18];
            birdsUnlocked[2] = true;
            selectedBird = "robin";
            currency = 0;
            highScore = 0;
            bestDistance = 0;
            season = SEASON.summer;
            lowres = false;
            noAds = false;
            multiplier2 = false;
            multiplier3 = false;
            multiplier4 = false;
            lastUnlockedWithLight = 2;
            // DateTime.MinValue marks a timestamp as never set.
            lastDailyUpdate = System.DateTime.MinValue;
            totalDaysPlayed = 0;
            consecutiveDaysPlayed = 0;
            lastFacebookPost = System.DateTime.MinValue;
            lastTweet = System.DateTime.MinValue;
            playerAcquiredPoints = 0;
            reviewComplete = false;
            // rewardClaimed starts true, so a new save has no pending reward.
            rewardClaimed = true;
            totalRuns = 0;
            lastReviewOffer = System.DateTime.MinValue;
        }

    }


    /// <summary>
    /// Underlying values follow declaration order: summer 0, winter 1, fall 2. Reordering the
    /// members changes what any stored number means.
    /// </summary>
    public enum SEASON
    {
        summer,
        winter,
        fall
    }

}
