/*
 * Tests that drive the game through the statically imported Game helpers. Each test builds a Game
 * in a using block, so it is disposed when the test ends. It sets state through the shared Save
 * fields or private members, then acts by calling components directly or by passing commands such
 * as "click X", "pause" or "resume" to game.Run. Results are read from UI text and active flags,
 * from Save or game.Saved(), and from the game log. Random choices are pinned with SeedFor just
 * before the code under test draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>A seed after which the next Random.Range(0, 11) gives the value.</summary>
    static int SeedFor(int value)
    {
        // Tries seeds from 0 upward with no bound and returns the first whose first
        // Random.Range(0, 11) equals the value. The int overload excludes 11, so only 0 to 10 can
        // match, and any other value keeps the loop running forever. The search leaves the
        // generator one draw past the last seed tried, so callers must call InitState with the
        // result themselves.
        for (int seed = 0; ; seed++)
        {
            // Reseeding on every try makes the checked value the first draw after InitState, so a
            // caller that reseeds with the result gets this value from its own first Range(0, 11)
            // call.
            UnityEngine.Random.InitState(seed);
            if (UnityEngine.Random.Range(0, 11) == value)
                return seed;
        }
    }

    /// <summary>
    /// Counts matching log lines, not matches within a line; tests compare a count taken before and
    /// after one action, so lines already in the log cancel out.
    /// </summary>
    static int Count(Game game, string text) { return game.Log.Split('\n').Count(l => l.Contains(text)); }

    /// <summary>
    /// Parses the value as a member of the enum type declared by the named non-public instance
    /// field, so SetPrivate gets a value of the right type without the test naming that type. A
    /// missing field makes GetField return null and the FieldType access throw; an unknown member
    /// name makes Enum.Parse throw.
    /// </summary>
    static object Enum(object target, string field, string value)
    {
        Type type = target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).FieldType;
        // The helper's own name Enum hides the System.Enum type inside this class, hence the full
        // name.
        return System.Enum.Parse(type, value);
    }

    [Fact]
    public void DailyStreak_CountsWholeDaysKeepsOrRestartsTheStreak()
    {
        using Game game = new Game();
        GameControl gc = Control;
        Assert.True(gc.UpdateLastPlayed());
        Assert.Equal((1, 1, false), (Save.totalDaysPlayed, Save.consecutiveDaysPlayed, Save.rewardClaimed));
        // 23 hours is short of a whole day, so the call returns false and the counters stay.
        Save.lastDailyUpdate = DateTime.UtcNow.AddHours(-23);
        Assert.False(gc.UpdateLastPlayed());
        Save.rewardClaimed = true;
        // 30 hours counts as one more day: (1, 1) becomes (2, 2), and the claimed flag set just
        // before is cleared.
        Save.lastDailyUpdate = DateTime.UtcNow.AddHours(-30);
        Assert.True(gc.UpdateLastPlayed());
        Assert.Equal((2, 2, false), (Save.totalDaysPlayed, Save.consecutiveDaysPlayed, Save.rewardClaimed));
        Save.rewardClaimed = true;
        // Three days breaks the streak: the total goes from 2 to 3 but the streak falls back to 1.
        Save.lastDailyUpdate = DateTime.UtcNow.AddDays(-3);
        Assert.True(gc.UpdateLastPlayed());
        // Read through game.Saved() rather than the live Save fields.
        Assert.Equal((3, 1, false), (game.Saved().totalDaysPlayed, game.Saved().consecutiveDaysPlayed, game.Saved().rewardClaimed));
    }

    /// <summary>
    /// The gift waits for at least two recorded runs; with a long streak, today's gift and
    /// tomorrow's preview are both 50.
    /// </summary>
    [Fact]
    public void GiftCheck_WaitsForTwoRunsAndCapsTheGiftAtFifty()
    {
        using Game game = new Game();
        Save.totalRuns = 1;
        Save.lastDailyUpdate = DateTime.UtcNow.AddHours(-25);
        // Saving before Restart lets the restarted game start from these values.
        Control.Save();
        game.Restart();
        Assert.False(Active("GiftModal"));
        // totalDaysPlayed still at 0 shows that with one run the day update itself was skipped,
        // not only the modal.
        Assert.Equal(0, Save.totalDaysPlayed);
        Save.totalRuns = 2;
        // With six days played and a five-day streak, both today's gift and tomorrow's preview
        // read +50, so at this streak the amount already sits at its cap.
        Save.totalDaysPlayed = 6;
        Save.consecutiveDaysPlayed = 5;
        Control.Save();
        game.Restart();
        Assert.Equal("+50", Text("ClaimText"));
        Assert.EndsWith("tomorrow's gift: +50", Text("GiftText"));
        game.Run("click ClaimGiftButton");
        // Claiming credits the +50 shown on the button to currency.
        Assert.Equal(50, game.Saved().currency);
    }

    /// <summary>
    /// Owning both the ×2 and ×4 multipliers makes AddScore add 4, not 8 or 6, so currency goes
    /// from 1 to 5. playerAcquiredPoints counts calls and ends at 2 after two. RewardScore and
    /// SubtractScore apply their amounts unmultiplied: 5 + 20 − 3 = 22.
    /// </summary>
    [Fact]
    public void Score_MultiplierTheHighestOwnedWinsRewardsAreNotMultiplied()
    {
        using Game game = new Game();
        GameControl gc = Control;
        gc.AddScore();
        Assert.Equal(1, Save.currency);
        Save.multiplier4 = Save.multiplier2 = true;
        gc.Save();
        gc.AddScore();
        Assert.Equal((5, 2), (Save.currency, Save.playerAcquiredPoints));
        gc.RewardScore(20);
        gc.SubtractScore(3);
        Assert.Equal(22, game.Saved().currency);
    }

    /// <summary>
    /// A pop upward targets 54, 1.5 times the resting 36, and the size is back at 36 after 0.6
    /// seconds.
    /// </summary>
    [Fact]
    public void Score_TextPopsUpOrDownOnlyOnAChangeAndBestsOnlyRise()
    {
        using Game game = new Game();
        ScoreControl score = Get<ScoreControl>("TotalScore");
        score.SetScore(5, true);
        Assert.Equal("5", Text("TotalScore"));
        Assert.True((bool)Private(score, "popping"));
        Assert.Equal(54f, (float)Private(score, "targetSize"));
        game.Wait(0.6f);
        Assert.Equal(36f, Get<TMPro.TMP_Text>("TotalScore").fontSize);
        // Setting the same score again starts no pop.
        score.SetScore(5, true);
        Assert.False((bool)Private(score, "popping"));
        // With false the text still updates and the target becomes 18, half of 36, while popping
        // reads false.
        score.SetScore(3, false);
        Assert.Equal("3", Text("TotalScore"));
        Assert.False((bool)Private(score, "popping"));
        Assert.Equal(18f, (float)Private(score, "targetSize"));

        GameControl gc = Control;
        // The high score keeps the larger of 9 and 4 and the best distance the larger of 30 and
        // 12. Each FinishRun adds one to totalRuns even when it sets no best.
        gc.UpdateScore(9);
        gc.UpdateScore(4);
        gc.FinishRun(30);
        gc.FinishRun(12);
        Assert.Equal((9, 30, 2), (game.Saved().highScore, game.Saved().bestDistance, game.Saved().totalRuns));
    }

    /// <summary>
    /// Distances are stored as currentDistance divided by ten and truncated: 150 gives 15 and 259
    /// gives 25. CheckHighScore is false at 15, true at 25 after a best of 15, and false again at
    /// 24.
    /// </summary>
    [Fact]
    public void HighScore_OnlyARunPastTwentyAndTheBestCounts()
    {
        using Game game = new Game();
        game.Run("click StartButton");
        DistanceCounter counter = Get<DistanceCounter>("DistanceText");
        SetPrivate(counter, "currentDistance", 150);
        counter.RunFinished();
        Assert.Equal(15, Save.bestDistance);
        Assert.False(counter.CheckHighScore());
        SetPrivate(counter, "currentDistance", 259);
        counter.RunFinished();
        Assert.Equal(25, game.Saved().bestDistance);
        Assert.True(counter.CheckHighScore());
        // 240 gives 24, which is above 20 but below the best of 25, so there is no high score and
        // the best stays.
        SetPrivate(counter, "currentDistance", 240);
        counter.RunFinished();
        Assert.False(counter.CheckHighScore());
        Assert.Equal(25, game.Saved().bestDistance);
    }

    /// <summary>
    /// With birds 3, 4 and 6 unlocked, updateLastLight gives 4, not 6. Bluebird, index 5, can then
    /// be bought with light while pigeon cannot. Clicking bluebird only opens its description, and
    /// index 5 stays locked.
    /// </summary>
    [Fact]
    public void LightUnlock_OrderFollowsTheLastBirdUnlockedWithLight()
    {
        using Game game = new Game();
        Save.birdsUnlocked[3] = Save.birdsUnlocked[4] = Save.birdsUnlocked[6] = true;
        Control.updateLastLight();
        Assert.Equal(4, game.Saved().lastUnlockedWithLight);
        Save.currency = 10;
        game.Run("click BirdsButton");
        Assert.True(Get<BirdLockOveraly>("bluebirdLock").LightPurchaseUnlocked());
        Assert.False(Get<BirdLockOveraly>("pigeonLock").LightPurchaseUnlocked());
        Assert.True(Active("bluebirdPurchaseOption"));
        Assert.False(Active("pigeonPurchaseOption"));
        Assert.True(Active("phoenixPurchaseOption"));
        // Barn owl is index 4, already unlocked, so its lock image is off.
        Assert.False(Get<Image>("barnowlLock").enabled);
        Assert.False(Get<Button>("pigeon").interactable);
        game.Run("click bluebird");
        Assert.Contains("collected enough points of light", Text("PurchaseDescription"));
        Assert.False(Save.birdsUnlocked[5]);
        game.Run("click PurchaseBackButton");
        // Phoenix is index 0, the same flag the ad-removal purchase sets, hence the title.
        game.Run("click phoenix");
        Assert.Equal("Remove Ads", Text("PurchaseTitle"));
    }

    /// <summary>
    /// The six non-bird products set index 0, index 1, the three multipliers, fall and winter.
    /// Afterwards indices 0 to 2 read unlocked and lastUnlockedWithLight is 2. After all bird
    /// purchases it is still 2, so paid unlocks do not move the light order.
    /// </summary>
    [Fact]
    public void Purchases_EachProductUnlocksItsItem()
    {
        using Game game = new Game();
        UnityPurchasing.PayForPurchasesInTest();
        IAPController iap = Get<IAPController>("IAPController");
        iap.BuyNoAds();
        iap.BuyMultiplier2();
        iap.BuyMultiplier3();
        iap.BuyMultiplier4();
        iap.BuyFallSeason();
        iap.BuyWinterSeason();
        Action[] birds = { iap.BuyBarnOwlID, iap.BuyBlueBird, iap.BuyGull, iap.BuyPigeon, iap.BuyBowerBird, iap.BuyCrow, iap.BuyBlueJay,
            iap.BuySecretaryBird, iap.BuyRedCrownedCrane, iap.BuyWhiteRaven, iap.BuyCardinal, iap.BuyHarpyEagle, iap.Buyswan, iap.BuyBaldEagle };
        SavedGame.Data saved = game.Saved();
        Assert.True(saved.birdsUnlocked[0] && saved.multiplier2 && saved.birdsUnlocked[1] && saved.multiplier3 && saved.multiplier4 && saved.fall && saved.winter);
        Assert.Equal(2, saved.lastUnlockedWithLight);
        for (int i = 0; i < birds.Length; i++)
        {
            birds[i]();
            // Bird purchase i unlocks index 4 + i and index 3 is never touched. After i = 2
            // (BuyGull), the expected array is true at 0, 1, 2, 4, 5 and 6 only.
            Assert.Equal(Enumerable.Range(0, 18).Select(b => b <= 2 || (b >= 4 && b <= 4 + i)), game.Saved().birdsUnlocked);
        }
        Assert.Equal(2, game.Saved().lastUnlockedWithLight);
    }

    /// <summary>
    /// Each failure reason shows its own message under a fixed title, closes the purchase modal and
    /// opens the result modal. Only a substring of each message is checked.
    /// </summary>
    [Fact]
    public void Purchases_EachFailureReasonIsExplainedAndClosesThePurchaseModal()
    {
        using Game game = new Game();
        IAPController iap = Get<IAPController>("IAPController");
        // Private is passed the IAPController type here, not an instance, to reach the store
        // controller.
        Product product = ((IStoreController)Private(typeof(IAPController), "m_StoreController")).products.WithID(IAPController.fallID);
        var expected = new Dictionary<PurchaseFailureReason, string>
        {
            [PurchaseFailureReason.PurchasingUnavailable] = "The purchasing system seems to be down.",
            [PurchaseFailureReason.ExistingPurchasePending] = "There seems to be another purchase pending.",
            [PurchaseFailureReason.ProductUnavailable] = "This product does not seem to be available on the store.",
            [PurchaseFailureReason.SignatureInvalid] = "The digital signature came back as invalid.",
            [PurchaseFailureReason.UserCancelled] = "It looks like you canceled the purchase.",
            [PurchaseFailureReason.PaymentDeclined] = "The payment method was declined.",
            [PurchaseFailureReason.DuplicateTransaction] = "try restarting the game.",
            [PurchaseFailureReason.Unknown] = "please try again later!",
        };
        foreach (var pair in expected)
        {
            // Reopening the purchase modal on each pass makes every reason show that it closes it.
            Object("IAPModal").SetActive(true);
            iap.OnPurchaseFailed(product, pair.Key);
            Assert.Equal("Problem with the purchase", Text("ResultTitle"));
            Assert.Contains(pair.Value, Text("ResultDescription"));
            Assert.False(Active("IAPModal"));
            Assert.True(Active("IAPResultModal"));
        }
        // With the platform variable set to IPhonePlayer, a duplicate transaction points to
        // restoring purchases instead of restarting.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
        iap.OnPurchaseFailed(product, PurchaseFailureReason.DuplicateTransaction);
        Assert.Contains("try hitting 'restore purchases' in settings.", Text("ResultDescription"));
        // None of the failures unlocked the fall season.
        Assert.False(game.Saved().fall);
    }

    /// <summary>
    /// While offline, the ad-removal offer reads "Can't connect" and its buy button ignores clicks;
    /// game.Run then returns a message instead. Back online, tweety shows no buy button, and
    /// leaving its page closes the purchase modal.
    /// </summary>
    [Fact]
    public void Purchases_OfflineAndTheFreeFirstBirdCannotBeBought()
    {
        using Game game = new Game();
        Application.internetReachability = NetworkReachability.NotReachable;
        game.Run("click StoreButton");
        game.Run("click NoAdsButton");
        Assert.Equal("Can't connect", Text("PurchasePurchaseText"));
        Assert.Equal("PurchasePurchaseButton is not interactable", game.Run("click PurchasePurchaseButton"));
        game.Run("click PurchaseBackButton");
        game.Run("click BackButton");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        game.Run("click BirdsButton");
        game.Run("click tweety");
        Assert.False(Active("PurchasePurchaseButton"));
        game.Run("click PurchaseBackButton");
        Assert.False(Active("IAPModal"));
    }

    /// <summary>
    /// After a paid purchase, winter is cleared and restore is pressed on the iPhone platform;
    /// within 0.1 seconds the flag is set again.
    /// </summary>
    [Fact]
    public void Restore_ReplaysPaidPurchasesOnAnIPhone()
    {
        using Game game = new Game(platform: "IPhonePlayer");
        UnityPurchasing.PayForPurchasesInTest();
        Get<IAPController>("IAPController").BuyWinterSeason();
        Save.winter = false;
        game.Run("click SettingsButton");
        game.Run("click RestoreButton");
        game.Wait(0.1f);
        Assert.Equal("Restored!", Text("RestoreText"));
        Assert.True(Save.winter);
    }

    /// <summary>
    /// Index 0 is unlocked during the pause. After resume and 1.1 seconds, the store shows ad
    /// removal as purchased and hides its lock.
    /// </summary>
    [Fact]
    public void ResumingTheApp_ShowsPurchasesMadeMeanwhile()
    {
        using Game game = new Game();
        game.Run("click StoreButton");
        Assert.Equal("$0.99", Text("NoAdsButtonPrice"));
        game.Run("pause");
        Save.birdsUnlocked[0] = true;
        game.Run("resume");
        game.Wait(1.1f);
        Assert.Equal("purchased", Text("NoAdsButtonPrice"));
        Assert.False(Active("NoAdsButtonLock"));
    }

    [Fact]
    public void AfterRunAd_NeedsALongRunAnEngagedPlayerAndTheDraw()
    {
        using Game game = new Game();
        ScreenFade fade = Get<ScreenFade>("screenFade");
        // Sets points, days played, phoenix ownership and the private long-run flag, pins the
        // draw, and calls DecideOnAd. It reports whether a new "ad shown: video" log line
        // appeared.
        bool Ad(int points, int days, bool phoenix, int draw, bool longRun = true)
        {
            Save.playerAcquiredPoints = points;
            Save.totalDaysPlayed = days;
            Save.birdsUnlocked[0] = phoenix;
            SetPrivate(fade, "ad", longRun);
            int before = Count(game, "ad shown: video");
            // SeedFor leaves the generator past the found seed, so it is reseeded with that seed
            // right before the decision draws.
            UnityEngine.Random.InitState(SeedFor(draw));
            Private(fade, "DecideOnAd");
            return Count(game, "ad shown: video") > before;
        }
        // No ad shows without the long-run flag or with phoenix owned, even at 200 points and four
        // days. At 60 points the highest draw that still shows one is 3 at two days, 5 at three
        // and 7 at four; one day gives none even at draw 0. At 200 points, one day is enough at
        // draw 3.
        Assert.False(Ad(200, 4, false, 0, longRun: false));
        Assert.True(Ad(60, 2, false, 3));
        Assert.False(Ad(60, 2, false, 4));
        Assert.False(Ad(60, 2, false, 7));
        Assert.True(Ad(60, 3, false, 5));
        Assert.False(Ad(60, 3, false, 6));
        Assert.True(Ad(60, 4, false, 7));
        Assert.False(Ad(60, 4, false, 8));
        Assert.False(Ad(60, 1, false, 0));
        Assert.True(Ad(200, 1, false, 3));
        Assert.False(Ad(200, 4, true, 0));
    }

    /// <summary>
    /// The banner shows at 101 points and three days, but not at 100 points, at two days, or with
    /// phoenix owned. Each case waits 1.1 seconds for it.
    /// </summary>
    [Fact]
    public void Banner_OnlyForPlayersPastAHundredPointsAndTwoDaysWithoutThePhoenix()
    {
        using Game game = new Game();
        ConditionalMenuButton offer = Get<ConditionalMenuButton>("OfferButton");
        bool Banner(int points, int days, bool phoenix)
        {
            Save.playerAcquiredPoints = points;
            Save.totalDaysPlayed = days;
            Save.birdsUnlocked[0] = phoenix;
            int before = Count(game, "banner shown");
            Private(offer, "DecideOnBanner");
            game.Wait(1.1f);
            return Count(game, "banner shown") > before;
        }
        Assert.True(Banner(101, 3, false));
        Assert.False(Banner(100, 3, false));
        Assert.False(Banner(101, 2, false));
        Assert.False(Banner(101, 3, true));
    }

    /// <summary>
    /// The result is the name of the offer button's sprite after ChooseCondition runs on the pinned
    /// draw.
    /// </summary>
    [Fact]
    public void OfferButton_ChoosesByPointsReviewAndTheDraw()
    {
        using Game game = new Game();
        ConditionalMenuButton offer = Get<ConditionalMenuButton>("OfferButton");
        string Choose(int draw, string previous = null)
        {
            // When previous is null, the condition left by the last call stays in place.
            if (previous != null)
                SetPrivate(offer, "condition", Enum(offer, "condition", previous));
            UnityEngine.Random.InitState(SeedFor(draw));
            Private(offer, "ChooseCondition");
            return Get<Image>("OfferButton").sprite.name;
        }
        // At 20 points the tutorial is chosen. At 21 the review offer wins and records the current
        // time in lastReviewOffer.
        Save.playerAcquiredPoints = 20;
        Assert.Equal("tutorial", Choose(0));
        Save.playerAcquiredPoints = 21;
        Assert.Equal("review", Choose(0));
        Assert.InRange(Save.lastReviewOffer, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        // Once the rating box has been shown, the draws below no longer give the review offer.
        PaperPlaneTools.RateBox.Instance.Show();
        Assert.Equal("rewarded ad", Choose(0, "tutorial"));
        Assert.Equal("studio", Choose(2, "rewardedAd"));
        Assert.Equal("share", Choose(1, "tutorial"));
        // Draw 1 gives share after tutorial but rewarded ad after twitter.
        Assert.Equal("rewarded ad", Choose(1, "twitter"));
        Assert.Equal("studio", Choose(6, "tutorial"));
        // A tweet 30 hours back turns draw 1 after tutorial from share into rewarded ad.
        Save.lastTweet = DateTime.UtcNow.AddHours(-30);
        Assert.Equal("rewarded ad", Choose(1, "tutorial"));
        Save.birdsUnlocked[0] = true;
        Assert.Equal("studio", Choose(4, "tutorial"));
    }

    /// <summary>
    /// MoveUp places the other row one step further along z, with its center x shifted by the
    /// alignment: right adds 1 and left subtracts 1. MoveUp(right) puts the second row at x 0 to 2,
    /// z 1, centered at 1. The second row's MoveUp(left) then puts the first at center 1 − 1 = 0, z
    /// 2.
    /// </summary>
    [Fact]
    public void Rows_MoveAheadTowardTheSlotAndSwapTheEdgeTiles()
    {
        using Game game = new Game();
        RowController first = Get<RowController>("FirstRow"), second = Get<RowController>("SecondRow");
        (int, int)[] Offsets(RowController r) => new[] { (r.left.offsetX, r.left.offsetZ), (r.center.offsetX, r.center.offsetZ), (r.right.offsetX, r.right.offsetZ) };
        first.MoveUp(ROWALIGNMENT.right);
        Assert.Equal(new[] { (0, 1), (1, 1), (2, 1) }, Offsets(second));
        // Tiles sit 257 units apart: offset (2, 1) gives position (514, 0, 257).
        Assert.Equal(new Vector3(514, 0, 257), second.right.transform.position);
        second.MoveUp(ROWALIGNMENT.left);
        Assert.Equal(new[] { (-1, 2), (0, 2), (1, 2) }, Offsets(first));

        InfiniteTerrain left = first.left, center = first.center, right = first.right;
        // Swapping left to right rotates the three tiles, moves the row one tile toward +x and
        // gives each tile the alignment of its new slot. SwapRightToLeft reverses all three.
        first.SwapLeftToRight();
        Assert.Equal((center, right, left), (first.left, first.center, first.right));
        Assert.Equal(new[] { (0, 2), (1, 2), (2, 2) }, Offsets(first));
        Assert.Equal((ROWALIGNMENT.left, ROWALIGNMENT.center, ROWALIGNMENT.right), (center.alignment, right.alignment, left.alignment));
        first.SwapRightToLeft();
        Assert.Equal((left, center, right), (first.left, first.center, first.right));
        Assert.Equal(new[] { (-1, 2), (0, 2), (1, 2) }, Offsets(first));

        // An edge checker on the center tile leaves the row alone, while one on the right tile
        // makes that tile the center. The row trigger on the left tile then moves the second row
        // to z 3, centered at x 0, which matches a left move from a center at 1.
        Private(first.center.GetComponentInChildren<TerrainEdgeChecker>(), "OnTriggerEnter");
        Assert.Equal(center, first.center);
        Private(first.right.GetComponentInChildren<TerrainEdgeChecker>(), "OnTriggerEnter");
        Assert.Equal(right, first.center);
        Private(first.left.GetComponentInChildren<RowTrigger>(), "OnTriggerEnter");
        Assert.Equal(new[] { (-1, 3), (0, 3), (1, 3) }, Offsets(second));

        // Only the first two slots and their alignments are checked: old right becomes left and
        // center stays.
        first.Shuffle();
        Assert.Equal((right, center), (first.left, first.center));
        Assert.Equal((ROWALIGNMENT.left, ROWALIGNMENT.center), (right.alignment, center.alignment));
    }

    /// <summary>
    /// Sixty trees are planted with a summer river at the origin. A tree's collider object is
    /// active only when the tree is outside both the water band and the area around the player.
    /// Some but not all trees land on water.
    /// </summary>
    [Fact]
    public void Obstacles_AwayFromThePlayerAndOffWater()
    {
        using Game game = new Game();
        TerrainControl terrain = Get<TerrainControl>("TerrainControl");
        UnityEngine.Object.Instantiate(terrain.SummerRiver, Vector3.zero, Quaternion.identity);
        Get<ObstaclePooler>("ObjectPooler").PlantTrees(SavedGame.SEASON.summer);
        game.Wait(0.1f);
        List<InfiniteObstacle> trees = Spawned().Select(g => g.GetComponent<InfiniteObstacle>()).Where(o => o != null).ToList();
        Assert.Equal(60, trees.Count);
        int hidden = 0;
        foreach (InfiniteObstacle tree in trees)
        {
            Vector3 p = tree.transform.position;
            bool overWater = p.x >= 108.5f && p.x <= 148.5f && p.z >= 0;
            bool nearPlayer = Mathf.Abs(p.x - 111.77f) < 15 && Mathf.Abs(p.z - 0.046f) < 25;
            Assert.Equal(!(overWater || nearPlayer), tree.colliderTransform.gameObject.activeSelf);
            // hidden counts only trees over water, not those hidden for being near the player.
            hidden += overWater ? 1 : 0;
        }
        Assert.InRange(hidden, 1, 59);

        InfiniteObstacle one = trees[0];
        // x 120 lies within 108.5 to 148.5 and z 100 is at least 0, so the tree is over water and
        // its collider goes inactive. At x 60 it is outside both areas, so the collider returns
        // and the tree sits exactly at the given point.
        Private(one, "Plant", new Vector3(120, 1, 100), true);
        Assert.False(one.colliderTransform.gameObject.activeSelf);
        Private(one, "Plant", new Vector3(60, 1, 100), true);
        Assert.True(one.colliderTransform.gameObject.activeSelf);
        Assert.Equal(new Vector3(60, 1, 100), one.transform.position);
    }

    /// <summary>
    /// In the horizontal state a press adds no vertical force. In the combination state, with half
    /// energy and a downward push, the state stays, the warning appears and within 0.1 seconds
    /// vertical velocity is no longer negative. Emptying the energy moves on to the light-points
    /// state, refills energy to about 1, shows the instructions and spawns a tutorial light point.
    /// Reaching y 0 afterwards does not crash the bird.
    /// </summary>
    [Fact]
    public void Tutorial_NoCrashesAndTheFloorMovesOnOnlyWithEmptyEnergy()
    {
        using Game game = new Game();
        game.Run("click OfferButton");
        game.Wait(1.5f);
        AvianPlayerController bird = Bird;
        Rigidbody body = Object("Player").GetComponent<Rigidbody>();
        // The state is forced directly, with Enum giving a value of the field's own enum type.
        SetPrivate(bird, "state", Enum(bird, "state", "horizontal"));
        game.Run("press");
        Assert.Equal(0f, (float)Private(bird, "verticalAccelForce"));

        SetPrivate(bird, "state", Enum(bird, "state", "combination"));
        Object("Player").transform.position = new Vector3(111.77f, 5, 50);
        body.velocity = new Vector3(0, -5, 20);
        bird.energy.SetEnergy(0.5f);
        game.Wait(0.1f);
        Assert.Equal("combination", Private(bird, "state").ToString());
        Assert.Equal("don't hit trees or the ground!", Text("TempText"));
        Assert.True(body.velocity.y >= 0);

        bird.energy.SetEnergy(0);
        Object("Player").transform.position = new Vector3(111.77f, 5, 60);
        body.velocity = new Vector3(0, -5, 20);
        game.Wait(0.05f);
        Assert.Equal("lightpoints", Private(bird, "state").ToString());
        Assert.InRange(bird.energy.GetEnergy(), 0.99f, 1f);
        Assert.True(Active("LightPointInstructions"));
        Assert.Contains(Spawned(), g => g.name == "TutorialPointOfLight(Clone)");

        Object("Player").transform.position = new Vector3(111.77f, 0, 70);
        game.Wait(0.1f);
        Assert.False((bool)Private(bird, "crashed"));

        // Popped at its first showing and again during a pop, the text settles at its normal size.
        TMPro.TMP_Text instructions = Get<TMPro.TMP_Text>("LightPointInstructionsText");
        game.Wait(1);
        instructions.GetComponent<TextPop>().pop();
        game.Wait(0.1f);
        instructions.GetComponent<TextPop>().pop();
        game.Wait(1);
        // Precision 3 compares the two sizes rounded to three decimal places.
        Assert.Equal(36f, instructions.fontSize, 3);
    }
}
