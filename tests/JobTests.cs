/*
 * Drives the whole game through its player-facing jobs, one test each. Every test builds a Game,
 * which points the app at a fresh temporary data folder, can mark the tutorial done, resets static
 * state and runs the first scene for a few seconds. The test then steers it with Run commands such
 * as click, press, release, tilt, slide, send and key, and with Wait. Assertions read live scene
 * objects through Game's static helpers, the save on disk through Saved, and console output
 * through Log. Leaving each using block disposes the Game, which restores the console and
 * environment, deletes the folder and fails the test if any script threw. Tests change shared
 * statics such as PlayerPrefs and environment variables, so they rely on the assembly-wide setting
 * that turns off parallel runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>One test a job of the game, each run from its start as a player reaches it.</summary>
public class JobTests
{
    /// <summary>
    /// Returns the nearest qualifying point of light ahead of the bird, taken from its collectable
    /// child's position and sorted on z. Example: with the bird at (0, 30, 100) and a light at (8,
    /// 30, 130), being 30 ahead allows up to 12 to the side, so the light qualifies. With no such
    /// light, the fallback keeps the bird's x at height 30. Its z of 0 does not matter, because Fly
    /// steers only by the target's x and y.
    /// </summary>
    public static Vector3 NextLight()
    {
        // Above the tree tops, and no further to the side than the bird can turn before it gets there.
        return Spawned().Where(g => g.name.Contains("PointOfLight")).Select(g => g.GetComponentInChildren<CollectableScript>().transform.position)
            .Where(p => p.y > 26 && p.z > BirdAt.z + 5 && Mathf.Abs(p.x - BirdAt.x) < (p.z - BirdAt.z) * 0.4f)
            .OrderBy(p => p.z).DefaultIfEmpty(new Vector3(BirdAt.x, 30, 0)).First();
    }

    /// <summary>
    /// A wait of 0.5 s catches the title fade midway, and the checks follow one timeline. Alpha is
    /// about half at 0.5 s and clear at 3.8 s. At 4.5 s it is darkening again with no
    /// GameController yet. At 5.3 s the title is gone and the game scene is loaded. Other tests use
    /// the default 6.5 s wait, which is past all of this.
    /// </summary>
    [Fact]
    public void Start_TitleFadesInThenOutAndTheGameLoads()
    {
        using Game game = new Game(wait: 0.5f);
        Image fade = Get<Image>("TitleFade");
        Assert.InRange(fade.color.a, 0.3f, 0.7f);
        game.Wait(3.3f);
        Assert.Equal(0f, fade.color.a);
        game.Wait(0.7f);
        Assert.InRange(fade.color.a, 0.2f, 0.9f);
        Assert.Null(GameObject.Find("GameController"));
        game.Wait(0.8f);
        Assert.Null(GameObject.Find("TitleFade"));
        Assert.NotNull(GameObject.Find("GameController"));
    }

    /// <summary>
    /// Without the tutorial flag the policy modal comes first, and the tutorial button stays hidden
    /// while the policy is pending. Once the policy is accepted at the default 60 fps, the test
    /// expects the tutorial button and neither the graphics pop-up nor the main menu.
    /// </summary>
    [Fact]
    public void FirstLaunch_PolicyThenTutorialButton()
    {
        using Game game = new Game(tutorialDone: false);
        Assert.True(Active("PolicyModal"));
        game.Wait(4);
        Assert.False(Active("TutorialInitButton"));
        game.Run("click AcceptPolicyButton");
        game.Wait(0.2f);
        Assert.False(Active("PolicyModal"));
        Assert.True(Active("TutorialInitButton"));
        Assert.False(Active("GraphicsPopUp"));
        Assert.False(Active("MainMenu"));
    }

    /// <summary>
    /// This is the same first launch at 8 fps. After the policy is accepted, the graphics pop-up
    /// appears instead of the tutorial button. Choosing low detail stores 1 under the res key, and
    /// two seconds later all six terrain tiles are low-detail summer clones.
    /// </summary>
    [Fact]
    public void FirstLaunch_SlowDeviceTakesLowDetail()
    {
        // At 8 fps the frame times add up to the check's 3.5 s exactly.
        using Game game = new Game(tutorialDone: false, fps: 8);
        game.Run("click AcceptPolicyButton");
        game.Wait(4);
        Assert.True(Active("GraphicsPopUp"));
        Assert.False(Active("TutorialInitButton"));
        game.Run("click LowDetailButton");
        Assert.Equal(1, PlayerPrefs.GetInt("res"));
        game.Wait(2);
        Assert.True(Active("TutorialInitButton"));
        Assert.All(GameObject.FindGameObjectsWithTag("Terrain"), t => Assert.Equal("SummerLow(Clone)", t.name));
        Assert.Equal(6, GameObject.FindGameObjectsWithTag("Terrain").Length);
    }

    /// <summary>
    /// Flies the tutorial as a player would. Each Fly ends when the bird's private state names the
    /// next stage, so a stage that never arrives fails on its timeout. x0 keeps the starting x, so
    /// every stage is flown around the same line.
    /// </summary>
    [Fact]
    public void Tutorial_FlownToItsEndReloadsToTheMainMenu()
    {
        using Game game = new Game(tutorialDone: false);
        game.Run("click AcceptPolicyButton");
        game.Wait(4);
        game.Run("click TutorialInitButton");
        game.Wait(3.2f);
        float x0 = BirdAt.x;
        string State() => Private(Bird, "state").ToString();
        Assert.True(Active("ClimbInstructions"));
        // Climbs over x0 toward 45 until the state becomes transition.
        Assert.True(game.Fly(() => new Vector3(x0, 45, 0), 15, () => State() == "transition"));
        Assert.False(Active("ClimbInstructions"));
        // A target at the bird's own position makes Fly hold level, and the wanted roll is zero.
        // It presses once the projected height, a quarter second of vertical speed ahead, is more
        // than 0.5 below, and releases once it is more than 0.5 above. A speed of -3 projects 0.75
        // below, which presses.
        Assert.True(game.Fly(() => BirdAt, 10, () => State() == "horizontal"));
        Assert.InRange(BirdAt.y, 24, 26);
        Assert.True(Active("TurnInstructions"));
        float side = 15;
        // Fly calls this target every frame, and the assignment inside flips side whenever the
        // bird is within 3 of the current side. With x0 = 0 it aims at 15 until x is between 12
        // and 18, then at -15, and so on, weaving until the combination stage begins.
        Assert.True(game.Fly(() => new Vector3(Mathf.Abs(BirdAt.x - x0 - side) < 3 ? x0 + (side = -side) : x0 + side, BirdAt.y, 0), 40,
            () => State() == "combination"));
        Assert.True(Active("CombinationInstructions"));
        // Climbs back to 36 over the start line until the light-point stage begins.
        Assert.True(game.Fly(() => new Vector3(x0, 36, 0), 90, () => State() == "lightpoints"));
        Assert.True(Active("LightPointInstructions"));
        // GameObject.Find runs again every frame, so the target is whichever object named
        // CollectableScript exists at that moment, until the finished instructions show. Three
        // tutorial points are expected.
        Assert.True(game.Fly(() => GameObject.Find("CollectableScript").transform.position, 120, () => Active("FinishedInstructions")));
        Assert.Equal(3, Private(Bird, "tutorialPoints"));
        Assert.True(Active("TutorialEndButton"));
        // The tutorial PlayerPrefs flag stays 0 until the end button is clicked. The reload that
        // follows lands on the main menu without the policy modal.
        Assert.Equal(0, PlayerPrefs.GetInt("tutorial"));
        game.Run("click TutorialEndButton");
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
        game.Wait(5);
        Assert.True(Active("MainMenu"));
        Assert.False(Active("PolicyModal"));
    }

    /// <summary>
    /// The camera offset and the distance display are in place 1.1 s after start. Holding the touch
    /// for 2 s climbs to 20 to 28 and leaves the energy bar near 0.9. Two more seconds climb to 30
    /// to 41 and log wind.
    /// </summary>
    [Fact]
    public void Flight_FlapGlideSteerAndTheCeiling()
    {
        using Game game = new Game();
        game.Run("click StartButton");
        game.Wait(1.1f);
        Assert.Equal(new Vector3(0, 2, -7), Object("Camera").transform.localPosition);
        Assert.True(Active("PlayingDistance"));
        game.Run("press");
        game.Wait(2);
        Assert.InRange(BirdAt.y, 20, 28);
        Assert.InRange(Get<Image>("EnergyBar").fillAmount, 0.88f, 0.92f);
        game.Wait(2);
        Assert.Contains("wind", game.Log);
        Assert.InRange(BirdAt.y, 30, 41);
        // Releasing drops the bird 5 to 11 in a second, and a tilt of 0.5 moves it more than 2 to
        // the right in the next second.
        game.Run("release");
        float y = BirdAt.y, x = BirdAt.x;
        game.Wait(1);
        Assert.InRange(BirdAt.y, y - 11, y - 5);
        game.Run("tilt 0.5");
        game.Wait(1);
        Assert.True(BirdAt.x > x + 2);
        Assert.True(Bird.maxSpeedZ > 25);
        // The expected distance text is the position less a small offset, truncated to an integer
        // and then divided by 10 with integer division. For example, z = 123.5 gives 123.454, then
        // 123, then "12".
        Assert.Equal(((int)(BirdAt.z - 0.046f) / 10).ToString(), Text("DistanceText"));
    }

    /// <summary>
    /// Energy starts at half. The done check records the energy on every frame while currency is
    /// still 0, so before holds the last value ahead of the pickup, and the gain of about 0.25 is
    /// measured from there. The target light is picked once, before flying.
    /// </summary>
    [Fact]
    public void Collect_PointOfLightPaysSavesPopsAndGivesEnergy()
    {
        using Game game = new Game();
        game.Run("click StartButton");
        game.Run("press");
        EnergyControl energy = Get<EnergyControl>("EnergyBar");
        energy.SetEnergy(0.5f);
        float before = 0;
        Vector3 light = NextLight();
        Assert.True(game.Fly(() => light, 20, () => { if (Save.currency == 0) before = energy.GetEnergy(); return Save.currency == 1; }));
        Assert.InRange(energy.GetEnergy(), before + 0.24f, before + 0.26f);
        Assert.Equal(1, game.Saved().currency);
        Assert.Equal(1, game.Saved().playerAcquiredPoints);
        // The score display reads 1, and 0.1 s later its font is larger than 36.
        Assert.Equal("1", Text("Score"));
        game.Wait(0.1f);
        Assert.True(Get<TMPro.TMP_Text>("Score").fontSize > 36);
    }

    /// <summary>
    /// Flies at height 35 toward a fixed x until past z 260, then dives for the ground until the
    /// bird's private crashed flag is set. The best distance must lie between 26 and 40, in memory
    /// and on disk, with one run counted.
    /// </summary>
    [Fact]
    public void Crash_SavesTheRunAndReloadsWithTheNewBest()
    {
        using Game game = new Game();
        game.Run("click StartButton");
        game.Run("press");
        Assert.True(game.Fly(() => new Vector3(111.77f, 35, 0), 20, () => BirdAt.z > 260));
        Assert.True(game.Fly(() => new Vector3(BirdAt.x, -10, 0), 20, () => (bool)Private(Bird, "crashed")));
        int best = Save.bestDistance;
        Assert.InRange(best, 26, 40);
        Assert.Equal(1, Save.totalRuns);
        Assert.Equal(best, game.Saved().bestDistance);
        // The record is announced 0.1 s after the crash, and the screen is fully faded 3.2 s
        // later. After another 1.5 s a new GameController has replaced the old one, and the menu
        // shows the new best.
        game.Wait(0.1f);
        Assert.Equal("New High Score!", Text("TempText"));
        game.Wait(3.2f);
        Assert.Equal(1f, Get<Image>("screenFade").color.a);
        GameControl before = Control;
        game.Wait(1.5f);
        Assert.NotSame(before, Control);
        Assert.True(Active("MainMenu"));
        Assert.Equal(best.ToString(), Text("BestDistance"));
    }

    /// <summary>
    /// After z passes 20, the second row's center is one row ahead with offsetZ 1, at z 257. After
    /// z passes 280, the first row's center has offsetZ 2, having moved past the second. Every
    /// remaining obstacle must then lie less than 45 behind the bird.
    /// </summary>
    [Fact]
    public void EndlessWorld_RowsMoveAheadTilesSwapAndTreesAreReplanted()
    {
        using Game game = new Game();
        RowController first = Get<RowController>("FirstRow"), second = Get<RowController>("SecondRow");
        game.Run("click StartButton");
        game.Run("press");
        Assert.True(game.Fly(() => new Vector3(111.77f, 35, 0), 10, () => BirdAt.z > 20));
        Assert.Equal(1, second.center.offsetZ);
        Assert.Equal(new Vector3(0, 0, 257), second.center.transform.position);
        Assert.True(game.Fly(() => new Vector3(111.77f, 35, 0), 20, () => BirdAt.z > 280));
        Assert.Equal(2, first.center.offsetZ);
        Assert.All(Spawned().Where(g => g.GetComponent<InfiniteObstacle>() != null), g => Assert.True(g.transform.position.z > BirdAt.z - 45));
        InfiniteTerrain left = second.left;
        // Flies far to the left until the second row's former left tile becomes its center. That
        // tile's alignment is then center, and the new left tile sits one column further left.
        Assert.True(game.Fly(() => new Vector3(-200, 35, 0), 30, () => second.center == left));
        Assert.False((bool)Private(Bird, "crashed"));
        Assert.Equal(ROWALIGNMENT.center, left.alignment);
        Assert.Equal(left.offsetX - 1, second.left.offsetX);
    }

    /// <summary>
    /// The swan, index 16, is unlocked only in memory. Choosing it puts its model under BirdHolder,
    /// scales the perch to (4, 4, 6) and saves the choice. Robin gives another scale, and because
    /// swan was picked last, a restart brings it back.
    /// </summary>
    [Fact]
    public void BirdChoice_ModelAndPerchChangeAndTheChoiceIsRestored()
    {
        using Game game = new Game();
        Save.birdsUnlocked[16] = true;
        game.Run("click BirdsButton");
        game.Run("click swan");
        Assert.Equal("swan(Clone)", Bird.birdModel.name);
        Assert.Equal("BirdHolder", Bird.birdModel.transform.parent.name);
        Assert.Equal(new Vector3(4, 4, 6), Object("Platform").transform.localScale);
        Assert.Equal("swan", game.Saved().selectedBird);
        game.Run("click robin");
        Assert.Equal(new Vector3(2.809261f, 2.809261f, 4.683064f), Object("Platform").transform.localScale);
        game.Run("click swan");
        game.Restart();
        Assert.Equal("swan(Clone)", Bird.birdModel.name);
        Assert.Equal(new Vector3(4, 4, 6), Object("Platform").transform.localScale);
    }

    /// <summary>
    /// Run returns the name of what the click pressed, here the lock over each bird. With 100 light
    /// the swan still cannot be unlocked, and the modal says the player has not progressed far
    /// enough. Tweety at 25 is bought: 100 - 25 = 75 is saved, with bird 3 unlocked and recorded as
    /// the last one unlocked with light.
    /// </summary>
    [Fact]
    public void BirdUnlock_WithLightInOrderElseTheModalSaysWhy()
    {
        using Game game = new Game();
        Save.currency = 100;
        game.Run("click BirdsButton");
        Assert.Equal("25", Text("tweetyPrice"));
        Assert.Equal("pressed swanLock", game.Run("click swan"));
        Assert.True(Active("IAPModal"));
        Assert.Equal("Unlock Bird", Text("PurchaseTitle"));
        Assert.Contains("progressed far enough", Text("PurchaseDescription"));
        game.Run("click PurchaseBackButton");
        Assert.Equal("pressed tweetyLock", game.Run("click tweety"));
        Assert.False(Active("IAPModal"));
        Assert.Equal(75, game.Saved().currency);
        Assert.True(game.Saved().birdsUnlocked[3]);
        Assert.Equal(3, game.Saved().lastUnlockedWithLight);
        // After 4.2 s the barnowl is offered at 50. Clicking tweety again hits no lock, so Run
        // returns an empty string and the bird is simply selected.
        game.Wait(4.2f);
        Assert.True(Active("barnowlPurchaseOption"));
        Assert.Equal("50", Text("barnowlPrice"));
        Assert.Equal("", game.Run("click tweety"));
        Assert.Equal("tweety", Save.selectedBird);
    }

    /// <summary>
    /// With 250 light, fall costs 200 and leaves 50 in the save. The multiplier-3 lock is pressed
    /// without opening the purchase modal. PayForPurchasesInTest is not called here, and the no-ads
    /// purchase is expected to be declined: a result modal gives the reason and bird 0 stays
    /// locked.
    /// </summary>
    [Fact]
    public void Store_LightUnlocksAndAnUnpaidPurchaseIsDeclined()
    {
        using Game game = new Game();
        Save.currency = 250;
        game.Run("click SeasonsButton");
        Assert.Equal("200", Text("FallButtonPrice"));
        Assert.Equal("pressed FallButtonLock", game.Run("click FallButton"));
        Assert.True(game.Saved().fall);
        Assert.Equal(50, game.Saved().currency);
        game.Run("click BackButton");
        game.Run("click StoreButton");
        Assert.Equal("pressed Multiplier3ButtonLock", game.Run("click Multiplier3Button"));
        Assert.False(Active("IAPModal"));
        game.Run("click NoAdsButton");
        Assert.Equal("Remove Ads", Text("PurchaseTitle"));
        Assert.Equal("Unlock $0.99", Text("PurchasePurchaseText"));
        game.Run("click PurchasePurchaseButton");
        Assert.False(Active("IAPModal"));
        Assert.True(Active("IAPResultModal"));
        Assert.Contains("The payment method was declined.", Text("ResultDescription"));
        Assert.False(game.Saved().birdsUnlocked[0]);
        game.Run("click ResultOkButton");
        Assert.False(Active("IAPResultModal"));
    }

    [Fact]
    public void Store_APaidPurchaseUnlocksAndSaves()
    {
        using Game game = new Game();
        // With PayForPurchasesInTest called first, the multiplier-2 purchase goes through. The
        // save marks it and bird 1, its price label reads purchased, the multiplier-3 button is
        // interactable, and the multiplier-2 lock is gone after 4.5 s.
        UnityEngine.Purchasing.UnityPurchasing.PayForPurchasesInTest();
        game.Run("click StoreButton");
        game.Run("click Multiplier2Button");
        game.Run("click PurchasePurchaseButton");
        Assert.False(Active("IAPModal"));
        Assert.True(game.Saved().multiplier2);
        Assert.True(game.Saved().birdsUnlocked[1]);
        Assert.Equal("purchased", Text("Multiplier2ButtonPrice"));
        Assert.True(Get<Button>("Multiplier3Button").interactable);
        game.Wait(4.5f);
        Assert.False(Active("Multiplier2ButtonLock"));
    }

    /// <summary>
    /// On the iPhone platform the restore button shows size-tagged dots while waiting and is
    /// disabled, then reports No Restores. The platform is switched to Android only after the
    /// restart, before settings open, yet the restore container is expected to be hidden.
    /// </summary>
    [Fact]
    public void Restore_OnAnIPhoneShowsDotsThenTheResult()
    {
        using Game game = new Game(platform: "IPhonePlayer");
        game.Run("click SettingsButton");
        Assert.Equal("Restore", Text("RestoreText"));
        game.Run("click RestoreButton");
        game.Wait(0.5f);
        Assert.Contains("<size=120%>.</size>", Text("RestoreText"));
        Assert.False(Get<Button>("RestoreButton").interactable);
        game.Wait(8);
        Assert.Equal("No Restores", Text("RestoreText"));
        game.Run("click BackButton");
        game.Restart();
        Environment("Android");
        game.Run("click SettingsButton");
        Assert.False(Active("RestoreContainer"));
    }

    /// <summary>
    /// Written as System.Environment because inside this class the bare name resolves to this
    /// method. Game's Dispose clears the variable afterwards.
    /// </summary>
    static void Environment(string platform) { System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform); }

    /// <summary>
    /// Fall is unlocked only in memory. After the tutorial-style fade no point of light is planted.
    /// Choosing fall saves the season at once, and the screen is 0.8 to fully faded 1 s in. By 1.3
    /// s the tiles and obstacles are fall ones and points of light are back. The fade clears 1.5 s
    /// later, and a restart keeps fall.
    /// </summary>
    [Fact]
    public void Season_FadesToItsTilesAndTreesAndIsRestored()
    {
        using Game game = new Game();
        Save.fall = true;
        // A fade that sets up the tutorial does so once: the season swap after it plants its points of light.
        Get<TerrainControl>("TerrainControl").ToggleResolution(true, true);
        game.Wait(2.5f);
        Assert.DoesNotContain(Spawned(), g => g.name.StartsWith("PointOfLight"));
        game.Run("click SeasonsButton");
        game.Run("click FallButton");
        Assert.Equal(SavedGame.SEASON.fall, game.Saved().season);
        game.Wait(1);
        Assert.InRange(Get<Image>("screenFade").color.a, 0.8f, 1f);
        game.Wait(0.3f);
        Assert.All(GameObject.FindGameObjectsWithTag("Terrain"), t => Assert.StartsWith("Fall", t.name));
        Assert.All(Spawned().Where(g => g.GetComponent<InfiniteObstacle>() != null), t => Assert.StartsWith("FallTree", t.name));
        Assert.Contains(Spawned(), g => g.name.StartsWith("PointOfLight"));
        game.Wait(1.5f);
        Assert.Equal(0f, Get<Image>("screenFade").color.a);
        game.Restart();
        Assert.All(GameObject.FindGameObjectsWithTag("Terrain"), t => Assert.StartsWith("Fall", t.name));
    }

    /// <summary>
    /// Detail starts high. The sliders set music on source 0 to 0.3 and ambient on source 1 to 0.6.
    /// Toggling detail to low swaps the tiles to low-detail summer within 1.5 s. After a restart
    /// the volumes match to 3 decimals, and the music slider, detail label and tiles all reflect
    /// the saved settings.
    /// </summary>
    [Fact]
    public void Settings_VolumesAndDetailAreSavedAndRestored()
    {
        using Game game = new Game();
        game.Run("click SettingsButton");
        Assert.Equal("high", Text("DetailLabel"));
        game.Run("slide MusicSlider 0.3");
        game.Run("slide AmbientSlider 0.6");
        AudioControl audio = Get<AudioControl>("AudioControl");
        Assert.Equal(0.3f, audio.sources[0].volume);
        // A later fade-in starts from silence and rises to the levels just set.
        game.Run("send AudioControl FadeVolumeOut");
        game.Wait(4);
        game.Run("send AudioControl FadeVolumeIn");
        game.Wait(0.1f);
        Assert.InRange(audio.sources[0].volume, 0.001f, 0.1f);
        game.Wait(2.5f);
        Assert.Equal((0.3f, 0.6f), (audio.sources[0].volume, audio.sources[1].volume));
        game.Run("click DetailToggle");
        Assert.Equal("low", Text("DetailLabel"));
        game.Wait(1.5f);
        Assert.All(GameObject.FindGameObjectsWithTag("Terrain"), t => Assert.Equal("SummerLow(Clone)", t.name));
        game.Restart();
        game.Wait(2);
        Assert.Equal(0.3f, Get<AudioControl>("AudioControl").sources[0].volume, 3);
        Assert.Equal(0.6f, Get<AudioControl>("AudioControl").sources[1].volume, 3);
        game.Run("click SettingsButton");
        Assert.Equal(0.3f, Get<Slider>("MusicSlider").value);
        Assert.Equal("low", Text("DetailLabel"));
        Assert.All(GameObject.FindGameObjectsWithTag("Terrain"), t => Assert.Equal("SummerLow(Clone)", t.name));
    }

    /// <summary>
    /// Two runs, one day played and a last update 25 hours ago make the restart a new day. The gift
    /// modal offers +20 and announces +30 for tomorrow. Claiming saves 20 light and 2 consecutive
    /// days, and the next restart, on the same day, shows no modal.
    /// </summary>
    [Fact]
    public void DailyGift_AfterTwoRunsOnTheNextDayIsClaimed()
    {
        using Game game = new Game();
        Save.totalRuns = 2;
        Save.totalDaysPlayed = 1;
        Save.consecutiveDaysPlayed = 1;
        Save.lastDailyUpdate = System.DateTime.UtcNow.AddHours(-25);
        Control.Save();
        game.Restart();
        Assert.True(Active("GiftModal"));
        Assert.EndsWith("tomorrow's gift: +30", Text("GiftText"));
        Assert.Equal("+20", Text("ClaimText"));
        game.Run("click ClaimGiftButton");
        Assert.False(Active("GiftModal"));
        Assert.Equal(20, game.Saved().currency);
        Assert.Equal(2, game.Saved().consecutiveDaysPlayed);
        game.Restart();
        Assert.False(Active("GiftModal"));
    }

    /// <summary>
    /// The offer button's sprite name says which offer it currently shows.
    /// </summary>
    static string Offer() { return Get<Image>("OfferButton").sprite.name; }

    /// <summary>Clicks the offer button until it offers the wanted thing, closing whatever the other offers open.</summary>
    static bool OfferUntil(Game game, string wanted)
    {
        // Clicks at most 60 times. The offer is read before each click, because the click moves on
        // to the next offer. Studio and share open modals, which are closed with their back
        // buttons before the next click. Each click acts on the offer that was shown.
        for (int i = 0; i < 60 && Offer() != wanted; i++)
        {
            string offer = Offer();
            game.Run("click OfferButton");
            game.Wait(0.2f);
            if (offer == "studio")
                game.Run("click StudioBackButton");
            if (offer == "share")
                game.Run("click TwitterBackButton");
        }
        return Offer() == wanted;
    }

    /// <summary>
    /// The first offer is the tutorial. It switches the bird into tutorial mode, shows the end
    /// button and logs the start, and no spawned object may lie within 39 of the bird's x.
    /// </summary>
    [Fact]
    public void OfferButton_TutorialReviewStudioAndRewardedAd()
    {
        using Game game = new Game();
        Assert.Equal("tutorial", Offer());
        game.Run("click OfferButton");
        Assert.True((bool)Private(Bird, "tutorialMode"));
        Assert.True(Active("TutorialEndButton"));
        game.Wait(1.2f);
        Assert.Contains("Tutorial Initializing", game.Log);
        Assert.All(Spawned(), g => Assert.True(Mathf.Abs(g.transform.position.x - BirdAt.x) >= 39));

        // With 30 points a restart offers a review. The stub rate box logs and records itself as
        // shown, and the offer moves on to the studio, whose visit button logs the opened link and
        // closes the modal.
        Save.playerAcquiredPoints = 30;
        Control.Save();
        game.Restart();
        Assert.Equal("review", Offer());
        game.Run("click OfferButton");
        Assert.Contains("rate box shown", game.Log);
        Assert.Equal("studio", Offer());
        game.Run("click OfferButton");
        Assert.True(Active("StudioModal"));
        game.Run("click VisitStudioButton");
        Assert.Contains("OpenURL http://studio.example", game.Log);
        Assert.False(Active("StudioModal"));

        // The rate box has been shown, so its conditions no longer hold and the next launch skips
        // the review offer. The offer is then cycled to the rewarded ad, worth +20.
        game.Restart();
        Assert.NotEqual("review", Offer());
        Assert.True(OfferUntil(game, "rewarded ad"));
        Assert.Equal("+20", Text("RewardText"));
        // Hidden and shown again, as the offer's next choice does, just as its pulse starts to grow.
        TMPro.TMP_Text reward = Get<TMPro.TMP_Text>("RewardText");
        float last = 99;
        // Steps one frame at a time, for up to two seconds, until the font grows from one frame to
        // the next while still under 38, which is the start of a pulse.
        for (int i = 0; i < 120 && !(reward.fontSize > last && reward.fontSize < 38); i++, game.Wait(1 / 60f))
            last = reward.fontSize;
        Object("RewardIndicator").SetActive(false);
        Object("RewardIndicator").SetActive(true);
        float largest = 0;
        // Then tracks the largest size over three seconds. It must reach 48 but stay within 36 ×
        // 1.35 = 48.6, so showing the indicator again must not stack its pulse on the size it had
        // already grown to.
        for (int i = 0; i < 180; i++, game.Wait(1 / 60f))
            largest = System.Math.Max(largest, reward.fontSize);
        Assert.InRange(largest, 48, 36 * 1.35f + 0.01f);
        // Clicking the ad offer pays 20 light, which is saved and shown as the total.
        game.Run("click OfferButton");
        Assert.Equal(20, game.Saved().currency);
        Assert.Equal("20", Text("TotalScore"));
    }

    /// <summary>
    /// A new player gets no banner, but with 200 points and 4 days played a restart shows one. Up
    /// to five runs are then flown past z 210 and crashed, each hiding the banner, until a video ad
    /// is logged, and it must also be played.
    /// </summary>
    [Fact]
    public void Ads_BannerForEngagedPlayersAndAnAdAfterALongRun()
    {
        using Game game = new Game();
        game.Wait(1.5f);
        Assert.DoesNotContain("banner shown", game.Log);
        Save.playerAcquiredPoints = 200;
        Save.totalDaysPlayed = 4;
        Control.Save();
        game.Restart();
        game.Wait(1);
        Assert.Contains("banner shown: banner", game.Log);
        for (int run = 0; run < 5 && !game.Log.Contains("ad shown: video"); run++)
        {
            game.Run("click StartButton");
            game.Run("press");
            Assert.True(game.Fly(() => new Vector3(111.77f, 30, 0), 20, () => BirdAt.z > 210));
            Assert.True(game.Fly(() => new Vector3(BirdAt.x, -10, 0), 20, () => (bool)Private(Bird, "crashed")));
            Assert.Contains("banner hidden", game.Log);
            game.Wait(5);
        }
        Assert.Contains("ad shown: video", game.Log);
        Assert.Contains("ad played", game.Log);
    }

    /// <summary>
    /// Best distance 42 and 30 points are saved. With RateBoxShown already set, the stub rate box's
    /// conditions fail, so the review offer stays out of the cycle. Clicking the share offer logs a
    /// screenshot, and 0.1 s later the share modal is open.
    /// </summary>
    [Fact]
    public void Share_ComposesTheBestDistanceThenRewardsAndCloses()
    {
        using Game game = new Game();
        Save.bestDistance = 42;
        Save.playerAcquiredPoints = 30;
        Control.Save();
        PlayerPrefs.SetInt("RateBoxShown", 1);
        game.Restart();
        Assert.True(OfferUntil(game, "share"));
        game.Run("click OfferButton");
        Assert.Contains("screenshot", game.Log);
        game.Wait(0.1f);
        Assert.True(Active("TwitterModal"));
        Assert.Equal("Share on Twitter", Text("TwitterTitle"));
        // Sharing goes through the stub Compose, which logs the text and reports success at once.
        // The post quotes the best distance, the modal closes, 20 light is paid and lastTweet is
        // stamped within the last minute.
        game.Run("click ShareButton");
        Assert.Contains("compose: Check out my High Score: 42", game.Log);
        Assert.False(Active("TwitterModal"));
        Assert.Equal(20, game.Saved().currency);
        Assert.InRange(game.Saved().lastTweet, System.DateTime.UtcNow.AddMinutes(-1), System.DateTime.UtcNow);
    }

    /// <summary>
    /// Every field of the save is changed, saved and reloaded by a restart. The loop compares every
    /// public field of SavedGame.Data by reflection, so any field not set here is still compared at
    /// its current value. Loading also applies the save: the barnowl model, the winter tiles and
    /// the total score text.
    /// </summary>
    [Fact]
    public void SaveAndLoad_TheWholeSavedGameAndDailyCountersRoundTrip()
    {
        using Game game = new Game();
        SavedGame.Data d = Save;
        System.DateTime now = System.DateTime.UtcNow;
        d.selectedBird = "barnowl";
        d.birdsUnlocked[3] = d.birdsUnlocked[4] = true;
        d.currency = 123;
        d.highScore = 5;
        d.bestDistance = 77;
        d.season = SavedGame.SEASON.winter;
        d.lowres = d.noAds = d.multiplier3 = d.fall = d.winter = d.reviewComplete = true;
        d.lastUnlockedWithLight = 4;
        d.lastDailyUpdate = now;
        d.totalDaysPlayed = 3;
        d.consecutiveDaysPlayed = 2;
        d.lastFacebookPost = now.AddDays(-3);
        d.lastTweet = now.AddDays(-2);
        d.playerAcquiredPoints = 9;
        d.rewardClaimed = false;
        d.totalRuns = 1;
        d.lastReviewOffer = now.AddHours(-5);
        Control.Save();
        game.Restart();
        foreach (System.Reflection.FieldInfo f in typeof(SavedGame.Data).GetFields())
            Assert.Equal(f.GetValue(d), f.GetValue(Save));
        Assert.Equal("barnowl(Clone)", Bird.birdModel.name);
        Assert.All(GameObject.FindGameObjectsWithTag("Terrain"), t => Assert.StartsWith("Winter", t.name));
        Assert.Equal("123", Text("TotalScore"));
    }

    [Fact]
    public void TerrainTools_GenerateOnLoadGenerateTilesAndRepaint()
    {
        // Reads the 257 by 257 height grid of a tile. Index i gives x = i % 257 and y = i / 257,
        // so i = 258 is (1, 1).
        float[] Heights(GameObject tile)
        {
            TerrainData data = tile.GetComponent<Terrain>().terrainData;
            return Enumerable.Range(0, 257 * 257).Select(i => data.GetHeight(i % 257, i / 257)).ToArray();
        }
        // Set before Game is built so that the first load generates terrain, and Dispose clears
        // it. Exactly one stitching line must be logged, and the loaded tile must not be flat.
        System.Environment.SetEnvironmentVariable("GENERATE_TERRAIN_ON_LOAD", "1");
        using Game game = new Game();
        Assert.Single(game.Log.Split('\n'), l => l == "stitching");
        float[] loaded = Heights(GameObject.FindGameObjectWithTag("Terrain"));
        Assert.True(loaded.Max() - loaded.Min() > 1);

        // The second generation finds the water that the first one hid.
        game.Run("send TerrainSettings GenSeasonTilesForPrefabs");
        game.Run("send TerrainSettings GenSeasonTilesForPrefabs");
        // After the two generations, the river prefab's water child is active and the plain
        // prefab's is not, and the third prefab carries the fall texture.
        TerrainSettings settings = Get<TerrainSettings>("TerrainSettings");
        Assert.True(settings.terrainObjects[1].transform.GetChild(0).gameObject.activeSelf);
        Assert.False(settings.terrainObjects[0].transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("Fall ground", settings.terrainObjects[2].GetComponent<Terrain>().terrainData.splatPrototypes[0].texture.name);
        // The plain and river prefabs read the same noise; the river is dug below it.
        float[] plain = Heights(settings.terrainObjects[0]), river = Heights(settings.terrainObjects[1]);
        // Zip pairs the two grids point by point, and at least one river point must lie more than
        // 1 below the plain.
        Assert.Contains(river.Zip(plain), p => p.First < p.Second - 1);

        // Tiles of one prefab share their terrain data; give the last one data of its own, as an edited tile has.
        GameObject last = GameObject.FindGameObjectsWithTag("Terrain").Last();
        last.GetComponent<Terrain>().terrainData = new TerrainData { heightmapResolution = 257, alphamapResolution = 16, detailResolution = 32, size = new Vector3(257, 5, 257) };
        // The repaint is checked on every tile, including the one with its own data. Each must
        // have the winter texture, full weight of the first texture at the corner sample, and
        // grass somewhere in the first detail layer but none at (1, 1).
        game.Run("send WinterSetter SetTerrainData");
        foreach (GameObject tile in GameObject.FindGameObjectsWithTag("Terrain"))
        {
            TerrainData data = tile.GetComponent<Terrain>().terrainData;
            Assert.Equal("Winter ground", data.splatPrototypes[0].texture.name);
            Assert.Equal(1f, data.GetAlphamaps(0, 0, 1, 1)[0, 0, 0]);
            int[,] grass = data.GetDetailLayer(0, 0, data.detailWidth, data.detailHeight, 0);
            Assert.Contains(1, grass.Cast<int>());
            Assert.Equal(0, grass[1, 1]);
        }

        // Stitched to the tile behind it, a tile's first row takes that tile's far edge.
        GameObject behind = GameObject.FindGameObjectWithTag("Terrain");
        // After stitching and a 4.5 s wait, each x of row 0 of the last tile must match row 256 of
        // the first tile found, to 3 decimals.
        last.GetComponent<InfiniteTerrain>().StitchBottom(behind.GetComponent<InfiniteTerrain>());
        game.Wait(4.5f);
        TerrainData far = behind.GetComponent<Terrain>().terrainData, stitched = last.GetComponent<Terrain>().terrainData;
        Assert.All(Enumerable.Range(0, 257), x => Assert.Equal(far.GetHeight(x, 256), stitched.GetHeight(x, 0), 3));
    }

    /// <summary>
    /// Runs three games in turn, each disposed before the next starts. The U key starts the wind
    /// sound without its particles, and Flap sent to the robin model plays its sound.
    /// </summary>
    [Fact]
    public void SmallComponents_WindKeyFlapBenchmarkLevelLoaderAndLoadingBar()
    {
        using (Game game = new Game())
        {
            game.Run("key U");
            Assert.True(Get<AudioSource>("WindDisplay").isPlaying);
            Assert.False(Get<ParticleSystem>("WindDisplay").isPlaying);
            game.Run("send robin(Clone) Flap");
            Assert.True(Get<AudioSource>("robin(Clone)").isPlaying);
        }

        // Scene 3 after 0.1 s must hold twelve TextMeshPro objects and twelve TextMesh objects
        // showing @, the TextMesh ones drawn with the benchmark font's material.
        using (Game benchmark = new Game(scene: 3, wait: 0.1f))
        {
            Font font = Get<TMPro.Examples.Benchmark03>("LegacyBenchmark").TheFont;
            GameObject[] spawned = GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == "New Game Object").ToArray();
            Assert.Equal(12, spawned.Count(g => g.GetComponent<TMPro.TextMeshPro>()?.text == "@"));
            Assert.Equal(12, spawned.Count(g => g.GetComponent<TextMesh>()?.text == "@" && g.GetComponent<Renderer>().sharedMaterial == font.material));
        }

        // Scene 2 with no wait: UpdateProgress sets the bar's fill directly, while the loader's
        // slider is at 0.3 and the game scene is not loaded. 0.2 s later the slider is full, the
        // game is loaded, and the loader still compares unequal to null.
        using (Game loading = new Game(scene: 2, wait: 0))
        {
            loading.Run("send LoadingBar UpdateProgress 0.4");
            Assert.Equal(0.4f, Get<Image>("LoadingBar").fillAmount);
            LevelLoader loader = Get<LevelLoader>("LevelLoader");
            Assert.Equal(0.3f, loader.slider.value, 3);
            Assert.Null(GameObject.Find("GameController"));
            loading.Wait(0.2f);
            Assert.Equal(1f, loader.slider.value);
            Assert.NotNull(GameObject.Find("GameController"));
            Assert.True(loader != null);
        }
    }
}
