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

    static Vector3 NextLight()
    {
        return Spawned().Where(g => g.name.Contains("PointOfLight") && g.transform.position.z > BirdAt.z + 5)
            .Select(g => g.GetComponentInChildren<CollectableScript>().transform.position).OrderBy(p => p.z).First();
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
}
