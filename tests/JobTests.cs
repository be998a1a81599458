using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>One test a job of the game, each run from its start as a player reaches it.</summary>
public class JobTests
{
    static List<GameObject> Spawned()
    {
        return ((List<GameObject>)Private(Get<ObstaclePooler>("ObjectPooler"), "instantiatedObstacles")).Where(g => g != null).ToList();
    }

    public static Vector3 NextLight()
    {
        // Above the tree tops, and no further to the side than the bird can turn before it gets there.
        return Spawned().Where(g => g.name.Contains("PointOfLight")).Select(g => g.GetComponentInChildren<CollectableScript>().transform.position)
            .Where(p => p.y > 26 && p.z > BirdAt.z + 5 && Mathf.Abs(p.x - BirdAt.x) < (p.z - BirdAt.z) * 0.4f)
            .OrderBy(p => p.z).DefaultIfEmpty(new Vector3(BirdAt.x, 30, 0)).First();
    }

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

    [Fact]
    public void FirstLaunch_SlowDeviceTakesLowDetail()
    {
        using Game game = new Game(tutorialDone: false, fps: 10);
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
        Assert.True(game.Fly(() => new Vector3(x0, 45, 0), 15, () => State() == "transition"));
        Assert.False(Active("ClimbInstructions"));
        Assert.True(game.Fly(() => BirdAt, 10, () => State() == "horizontal"));
        Assert.InRange(BirdAt.y, 24, 26);
        Assert.True(Active("TurnInstructions"));
        float side = 15;
        Assert.True(game.Fly(() => new Vector3(Mathf.Abs(BirdAt.x - x0 - side) < 3 ? x0 + (side = -side) : x0 + side, BirdAt.y, 0), 40,
            () => State() == "combination"));
        Assert.True(Active("CombinationInstructions"));
        Assert.True(game.Fly(() => new Vector3(x0, 36, 0), 90, () => State() == "lightpoints"));
        Assert.True(Active("LightPointInstructions"));
        Assert.True(game.Fly(() => GameObject.Find("CollectableScript").transform.position, 120, () => Active("FinishedInstructions")));
        Assert.Equal(3, Private(Bird, "tutorialPoints"));
        Assert.True(Active("TutorialEndButton"));
        Assert.Equal(0, PlayerPrefs.GetInt("tutorial"));
        game.Run("click TutorialEndButton");
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
        game.Wait(5);
        Assert.True(Active("MainMenu"));
        Assert.False(Active("PolicyModal"));
    }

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
        game.Run("release");
        float y = BirdAt.y, x = BirdAt.x;
        game.Wait(1);
        Assert.InRange(BirdAt.y, y - 11, y - 5);
        game.Run("tilt 0.5");
        game.Wait(1);
        Assert.True(BirdAt.x > x + 2);
        Assert.True(Bird.maxSpeedZ > 25);
        Assert.Equal(((int)(BirdAt.z - 0.046f) / 10).ToString(), Text("DistanceText"));
    }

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
        Assert.Equal("1", Text("Score"));
        game.Wait(0.1f);
        Assert.True(Get<TMPro.TMP_Text>("Score").fontSize > 36);
    }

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
        Assert.True(game.Fly(() => new Vector3(-200, 35, 0), 30, () => second.center == left));
        Assert.False((bool)Private(Bird, "crashed"));
        Assert.Equal(ROWALIGNMENT.center, left.alignment);
        Assert.Equal(left.offsetX - 1, second.left.offsetX);
    }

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
        game.Wait(4.2f);
        Assert.True(Active("barnowlPurchaseOption"));
        Assert.Equal("50", Text("barnowlPrice"));
        Assert.Equal("", game.Run("click tweety"));
        Assert.Equal("tweety", Save.selectedBird);
    }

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

    static void Environment(string platform) { System.Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform); }

    [Fact]
    public void Season_FadesToItsTilesAndTreesAndIsRestored()
    {
        using Game game = new Game();
        Save.fall = true;
        game.Run("click SeasonsButton");
        game.Run("click FallButton");
        Assert.Equal(SavedGame.SEASON.fall, game.Saved().season);
        game.Wait(1);
        Assert.InRange(Get<Image>("screenFade").color.a, 0.8f, 1f);
        game.Wait(0.3f);
        Assert.All(GameObject.FindGameObjectsWithTag("Terrain"), t => Assert.StartsWith("Fall", t.name));
        Assert.All(Spawned().Where(g => g.GetComponent<InfiniteObstacle>() != null), t => Assert.StartsWith("FallTree", t.name));
        game.Wait(1.5f);
        Assert.Equal(0f, Get<Image>("screenFade").color.a);
        game.Restart();
        Assert.All(GameObject.FindGameObjectsWithTag("Terrain"), t => Assert.StartsWith("Fall", t.name));
    }

    [Fact]
    public void Settings_VolumesAndDetailAreSavedAndRestored()
    {
        using Game game = new Game();
        game.Run("click SettingsButton");
        Assert.Equal("high", Text("DetailLabel"));
        game.Run("slide MusicSlider 0.3");
        game.Run("slide AmbientSlider 0.6");
        Assert.Equal(0.3f, Get<AudioControl>("AudioControl").sources[0].volume);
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
}
