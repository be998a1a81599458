// Builds the scenes in code, as the editor's scene files would: scene 0 is the title, scene 1 the
// game, scene 2 the loading screen and scene 3 the TextMesh Pro benchmark. They hold the objects, tags, names, wiring and inspector values that the scripts read; art is
// blank placeholders, and prefabs are templates outside the live scene.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.Water;

public static class Scenes
{
    /// <summary>
    /// The order of these names matters. Index 1 gets the crash override and indexes 15 to 17 get a
    /// scaled rock. In the bird menu, indexes 0, 1 and 3 get fixed product ids, 2 gets an empty
    /// one, and 4 onward map to BirdProduct(i) = ids[i - 4]. So the 18 names here line up with the
    /// 14 ids there, and appending a name means appending an id.
    /// </summary>
    public static readonly string[] Birds =
    {
        "phoenix", "paperairplane", "robin", "tweety", "barnowl", "bluebird", "gull", "pigeon", "bowerbird",
        "crow", "bluejay", "secretarybird", "redcrownedcrane", "whiteraven", "cardinal", "harpyeagle", "swan", "baldeagle"
    };

    public static void Register()
    {
        // Each builder takes no arguments and makes its own objects from nothing, so the number
        // passed here is the only link between a builder and its scene index.
        EngineHost.RegisterScene(0, BuildTitle);
        EngineHost.RegisterScene(1, BuildGame);
        EngineHost.RegisterScene(2, BuildLoadingScreen);
        EngineHost.RegisterScene(3, BuildBenchmark);
    }

    static GameObject Obj(string name, Transform parent = null, bool active = true, string tag = "Untagged")
    {
        // The tag is set at creation, before parenting and activation. SetParent with false keeps
        // the new object's local position, rotation and scale as they are rather than adjusting
        // them to the parent. SetActive comes last, so hidden panels are created already switched
        // off.
        GameObject go = new GameObject(name) { tag = tag };
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static TextMeshProUGUI Label(string name, Transform parent, string text = "", bool active = true)
    {
        TextMeshProUGUI t = Obj(name, parent, active).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static Button Button(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        // The Image goes on before the Button so the button has a graphic to draw and to catch
        // clicks. A null onClick leaves the list empty; callers use this when the handler belongs
        // to a component they add to the button afterwards, as with the share, offer, detail and
        // restore buttons.
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b;
    }

    static Image Picture(string name, Transform parent, Color color, bool active = true)
    {
        Image image = Obj(name, parent, active).AddComponent<Image>();
        image.color = color;
        return image;
    }

    /// <summary>An audio source with a named placeholder clip; a play-on-awake source starts playing.</summary>
    static AudioSource Sound(GameObject go, string clip, bool playOnAwake = false)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        // Every call makes its own named clip, so no two sources share a clip object.
        source.clip = new AudioClip { name = clip };
        if (playOnAwake)
            source.Play();
        return source;
    }

    static GameObject Template(GameObject root)
    {
        // Hands back the same root after passing it to EngineHost.MakeTemplate, so builders can
        // end with return Template(x).
        EngineHost.MakeTemplate(root);
        return root;
    }

    static void BuildTitle()
    {
        Transform canvas = Obj("Canvas").transform;
        Label("Title", canvas, "a bird's flight");
        Label("Subtitle", canvas, "through an endless forest");
        // LoadingText starts inactive and the LoadingBar is its child, so the bar is hidden until
        // the text object is switched on. TitleFade is given the text object through loadingText.
        GameObject loading = Label("LoadingText", canvas, "loading...", false).gameObject;
        // The Image and the LoadingBar sit on the same object.
        Obj("LoadingBar", loading.transform).AddComponent<Image>().gameObject.AddComponent<LoadingBar>();
        TitleFade fade = Picture("TitleFade", canvas, Color.black).gameObject.AddComponent<TitleFade>();
        fade.loadingText = loading;
    }

    static void BuildLoadingScreen()
    {
        Transform canvas = Obj("Canvas").transform;
        // The slider lives under the canvas but is handed to a LevelLoader on its own root object.
        Obj("LevelLoader").AddComponent<LevelLoader>().slider = Obj("LoadingSlider", canvas).AddComponent<Slider>();
        Picture("LoadingBar", canvas, Color.white).gameObject.AddComponent<LoadingBar>();
    }

    static void BuildBenchmark()
    {
        Obj("Benchmark").AddComponent<TMPro.Examples.Benchmark03>();
        // The first Benchmark03 keeps its defaults. The second sets SpawnType to 1 and gets a font
        // named Arial; what that value selects is decided inside Benchmark03.
        TMPro.Examples.Benchmark03 legacy = Obj("LegacyBenchmark").AddComponent<TMPro.Examples.Benchmark03>();
        legacy.SpawnType = 1;
        legacy.TheFont = new Font { name = "Arial" };
    }

    static void BuildGame()
    {
        // Services and controllers
        AudioControl audio = Obj("AudioControl").AddComponent<AudioControl>();
        // Music comes first and ambient second in sources. Both start playing as they are built,
        // while the UI and pickup sources below are left stopped.
        audio.sources = new[] { Sound(Obj("Music", audio.transform), "music", true), Sound(Obj("Ambient", audio.transform), "forest", true) };
        audio.UIsource = Sound(Obj("UISound", audio.transform), "click");
        audio.pickupSource = Sound(Obj("PickupSound", audio.transform), "pickup");
        GameObject wind = Obj("WindDisplay");
        wind.AddComponent<WindScript>();
        // The wind source is built with play-on-awake off, so nothing in the scene starts it.
        Sound(wind, "wind");
        wind.AddComponent<ParticleSystem>();
        // These three tags, and the ones given further down, travel with the objects, so renaming
        // a tag changes what a lookup by that tag finds.
        GameControl game = Obj("GameController", null, true, "GameController").AddComponent<GameControl>();
        Obj("AdController", null, true, "AdController").AddComponent<AdController>();
        Obj("IAPController", null, true, "IAP_Control").AddComponent<IAPController>();
        ObstaclePooler pooler = Obj("ObjectPooler").AddComponent<ObstaclePooler>();
        TerrainControl terrain = Obj("TerrainControl").AddComponent<TerrainControl>();
        // The pooler and both rows must exist before BuildWorldPrefabs, which fills the terrain's
        // nine season tile fields and the pooler's tree and light templates.
        terrain.obstacles = pooler;
        terrain.firstRow = Obj("FirstRow").AddComponent<RowController>();
        terrain.secondRow = Obj("SecondRow").AddComponent<RowController>();
        // The two rows point at each other, so following nextRow from either one alternates first,
        // second, first.
        terrain.firstRow.nextRow = terrain.secondRow;
        terrain.secondRow.nextRow = terrain.firstRow;
        game.terrainControl = terrain;
        BuildWorldPrefabs(terrain, pooler);

        // The bird on its perch
        GameObject rock = Obj("Platform", null, true, "platform");
        // The rock and the player share x 111.77 and z 0.046. The player starts at y 6.5, 1.793
        // above the rock's centre at 4.707. A scaling bird later moves the rock to y 4.2 and
        // scales it to (4, 4, 6).
        rock.transform.localPosition = new Vector3(111.77f, 4.707f, 0.046f);
        rock.transform.localScale = new Vector3(2.809261f, 2.809261f, 4.683064f);
        GameObject playerObject = Obj("Player", null, true, "Player");
        playerObject.transform.position = new Vector3(111.77f, 6.5f, 0.046f);
        // Gravity is off, so the Rigidbody moves only under forces and velocities the scripts give
        // it.
        playerObject.AddComponent<Rigidbody>().useGravity = false;
        Sound(playerObject, "crash");
        AvianPlayerController player = playerObject.AddComponent<AvianPlayerController>();
        GameObject birdCollider = Obj("BirdCollider", playerObject.transform);
        birdCollider.transform.localPosition = new Vector3(0, 0.0308f, 0);
        // The bird's collider is a trigger on a child raised 0.0308 above the player's origin, so
        // it reports overlaps without physically pushing anything.
        birdCollider.AddComponent<BoxCollider>().isTrigger = true;
        // BirdModel sits under BirdHolder under Player, and the player references the model, not
        // the holder.
        player.birdModel = Obj("BirdModel", Obj("BirdHolder", playerObject.transform).transform);
        player.birdModel.AddComponent<Animator>();
        // The camera is a child of the player, so these vectors are offsets and angles relative to
        // the bird. At the start it sits 1.5 up and 5 back, pitched 10 degrees; in flight it sits
        // 2 up and 7 back, pitched 5.
        CameraLerper cam = Obj("Camera", playerObject.transform).AddComponent<CameraLerper>();
        cam.StartPosition = new Vector3(0, 1.5f, -5);
        cam.StartRotation = new Vector3(10, 0, 0);
        cam.FlyingPosition = new Vector3(0, 2, -7);
        cam.FlyingRotation = new Vector3(5, 0, 0);
        player.camTransform = cam.transform;
        player.featherImpact = Obj("FeatherImpact", playerObject.transform);
        player.featherImpact.AddComponent<ParticleSystem>();
        player.collectedParticles = Obj("CollectedParticles", playerObject.transform);
        player.collectedParticles.AddComponent<ParticleSystem>();
        player.obstaclePooler = pooler;
        player.maxSpeedZ = 25;
        player.maxSpeedX = 13;
        player.maxVerticalSpeed = 10;
        player.maxVerticalAccel = 20;
        player.horizontalAccelForce = 10;
        player.forwardAccelForce = 5;
        player.energyTime = 20;
        BirdSwitch[] birds = new BirdSwitch[Birds.Length];
        for (int i = 0; i < Birds.Length; i++)
        {
            // birds[i] stays parallel to Birds[i]. BuildInterface wires the menu button at index i
            // to birds[i], so this array must keep the same order and length.
            BirdSwitch bird = birds[i] = Obj("BirdSwitch " + Birds[i], null, true, "BirdSwitch").AddComponent<BirdSwitch>();
            bird.birdIdentifier = Birds[i];
            // Only i == 1, the paper airplane, gets a prefab with the crash override.
            bird.birdPrefab = BirdPrefab(Birds[i], i == 1);
            // True for i = 15, 16 and 17: harpyeagle, swan and baldeagle. Every switch still gets
            // the same rockScale and rockLocation below.
            bird.scaleRock = i >= 15;
            bird.rockScale = new Vector3(4, 4, 6);
            bird.rockLocation = new Vector3(111.77f, 4.2f, 0.046f);
        }

        BuildInterface(game, audio, terrain, player, birds);
    }

    static GameObject BirdPrefab(string name, bool crashes)
    {
        // Each bird template carries an Animator, a flap sound and a FlapperScript. A crashing
        // bird also gets the override with crash set and its own clip.
        GameObject model = Obj(name);
        model.AddComponent<Animator>();
        Sound(model, "flap");
        model.AddComponent<FlapperScript>();
        if (crashes)
        {
            BirdSoundAndCrashOverride crash = model.AddComponent<BirdSoundAndCrashOverride>();
            crash.crash = true;
            crash.crashSound = new AudioClip { name = "paper crumple" };
        }
        return Template(model);
    }

    static void BuildWorldPrefabs(TerrainControl terrain, ObstaclePooler pooler)
    {
        // One grass template is shared as the single detail object of all three seasons, and
        // through them of all nine tiles.
        GameObject grass = Template(Obj("Grass"));
        TerrainSettings settings = Obj("TerrainSettings", null, true, "SettingsControl").AddComponent<TerrainSettings>();
        // True only when the variable is exactly "1"; unset, empty or any other text gives false.
        settings.generateNewTerrainOnLoad = Environment.GetEnvironmentVariable("GENERATE_TERRAIN_ON_LOAD") == "1";
        settings.seasons = new SeasonSetter[3];
        string[] seasons = { "Summer", "Fall", "Winter" };
        GameObject[] tiles = new GameObject[9];
        // Tiles are stored at s * 3 plus 0 for plain, 1 for river and 2 for low. For example, Fall
        // River is 1 * 3 + 1 = 4 and Winter Low is 2 * 3 + 2 = 8.
        for (int s = 0; s < 3; s++)
        {
            SeasonSetter setter = Obj(seasons[s] + "Setter", settings.transform).AddComponent<SeasonSetter>();
            // Ground comes before rock, because Tile uses texture 0 for gentle slopes and texture
            // 1 for steep ones. The single-entry arrays below match the single detail object.
            setter.terrainTextures = new[] { new Texture2D { name = seasons[s] + " ground" }, new Texture2D { name = seasons[s] + " rock" } };
            setter.detailGameObjects = new[] { grass };
            setter.dryColor = new[] { new Color(0.8f, 0.7f, 0.3f) };
            setter.healthyColor = new[] { new Color(0.2f, 0.7f, 0.2f) };
            setter.noiseSpread = new[] { 0.1f };
            setter.maxHeight = new[] { 1f };
            setter.maxWidth = new[] { 1f };
            setter.minHeight = new[] { 0.5f };
            setter.minWidth = new[] { 0.5f };
            setter.bendFactor = new[] { 0.1f };
            settings.seasons[s] = setter;
            tiles[s * 3] = Tile(seasons[s] + "Plain", setter, false, false);
            tiles[s * 3 + 1] = Tile(seasons[s] + "River", setter, true, false);
            tiles[s * 3 + 2] = Tile(seasons[s] + "Low", setter, false, true);
        }
        // TerrainSettings gets the plain and river tiles of each season (indexes 0, 1, 3, 4, 6 and
        // 7) but none of the low tiles, while TerrainControl gets all nine.
        settings.terrainObjects = new[] { tiles[0], tiles[1], tiles[3], tiles[4], tiles[6], tiles[7] };
        terrain.SummerPlain = tiles[0];
        terrain.SummerRiver = tiles[1];
        terrain.SummerLow = tiles[2];
        terrain.FallPlain = tiles[3];
        terrain.FallRiver = tiles[4];
        terrain.FallLow = tiles[5];
        terrain.WinterPlain = tiles[6];
        terrain.WinterRiver = tiles[7];
        terrain.WinterLow = tiles[8];

        pooler.obstacles = Trees("Summer");
        pooler.FallObstacles = Trees("Fall");
        pooler.WinterObstacles = Trees("Winter");
        pooler.collectable = PointOfLight("PointOfLight", false);
        pooler.tutorialCollectable = PointOfLight("TutorialPointOfLight", true);
    }

    /// <summary>A 257 by 257 tile: ground collider up to y 1, water above it only along a river tile's channel.</summary>
    static GameObject Tile(string name, SeasonSetter season, bool river, bool low)
    {
        GameObject tile = Obj(name, null, true, "Terrain");
        // 257 samples span 257 units, so neighbouring samples lie 257 / 256, about 1.004 units,
        // apart. The height of 5 is also the full range the splat rules below cover.
        TerrainData data = new TerrainData { name = name, heightmapResolution = 257, size = new Vector3(257, 5, 257) };
        // Low tiles get a 16 by 16 alphamap and 32 by 32 detail grid; the others get 32 and 64.
        data.alphamapResolution = low ? 16 : 32;
        data.detailResolution = data.alphamapResolution * 2;
        data.splatPrototypes = new[] { new SplatPrototype { texture = season.terrainTextures[0] }, new SplatPrototype { texture = season.terrainTextures[1] } };
        data.detailPrototypes = new[] { new DetailPrototype { prototype = season.detailGameObjects[0] } };
        tile.AddComponent<Terrain>().terrainData = data;
        InfiniteTerrain infinite = tile.AddComponent<InfiniteTerrain>();
        // One probability per detail prototype, matching the single grass prototype: 0.1 on low
        // tiles, 0.3 otherwise.
        infinite.probabilityOfDetailAddition = new[] { low ? 0.1f : 0.3f };
        // Texture 0 covers slopes from 0 to 30 degrees and texture 1 from 30 to 90, both over
        // heights 0 to 5. Every slope falls into one of the two ranges.
        infinite.splats = new[]
        {
            new SplatParameters { textureIndex = 0, startSteepness = 0, stopSteepness = 30, startHeight = 0, stopHeight = 5 },
            new SplatParameters { textureIndex = 1, startSteepness = 30, stopSteepness = 90, startHeight = 0, stopHeight = 5 }
        };
        BoxCollider ground = tile.AddComponent<BoxCollider>();
        // The box spans x and z from 0 to 257 and y from -3 to 1.
        ground.center = new Vector3(128.5f, -1, 128.5f);
        ground.size = new Vector3(257, 4, 257);
        GameObject water = Obj("Water", tile.transform, true, "Water");
        water.AddComponent<WaterBasic>();
        BoxCollider surface = water.AddComponent<BoxCollider>();
        // On a river tile the water box spans y 0.5 to 1.5 and x 108.5 to 148.5, a 40-unit strip
        // down the middle, over the full z length. On other tiles it is full size but spans y -0.5
        // to 0.5, inside the ground box.
        surface.center = new Vector3(128.5f, river ? 1 : 0, 128.5f);
        surface.size = new Vector3(river ? 40 : 257, 1, 257);
        GameObject row = Obj("RowTrigger", tile.transform);
        row.AddComponent<RowTrigger>();
        // A full-width slab spanning z 5 to 15 and y 0 to 100, near the tile's front edge.
        Trigger(row, new Vector3(128.5f, 50, 10), new Vector3(257, 100, 10));
        GameObject edge = Obj("EdgeChecker", tile.transform);
        edge.AddComponent<TerrainEdgeChecker>();
        // A 10-unit strip spanning x 123.5 to 133.5, down the tile's middle, along its whole z
        // length and up to y 100.
        Trigger(edge, new Vector3(128.5f, 50, 128.5f), new Vector3(10, 100, 257));
        return Template(tile);
    }

    static void Trigger(GameObject go, Vector3 center, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = center;
        box.size = size;
    }

    static ObstaclePooler.Obstacle[] Trees(string season)
    {
        // Eight templates per season. Each has a trunk child tagged Obstacle whose 3 by 3 box
        // rises from y 0 to 20 above the trunk's origin.
        ObstaclePooler.Obstacle[] trees = new ObstaclePooler.Obstacle[8];
        for (int i = 0; i < trees.Length; i++)
        {
            GameObject tree = Obj(season + "Tree" + i);
            InfiniteObstacle obstacle = tree.AddComponent<InfiniteObstacle>();
            GameObject trunk = Obj("colliderTransform", tree.transform, true, "Obstacle");
            BoxCollider box = trunk.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 10, 0);
            box.size = new Vector3(3, 20, 3);
            obstacle.colliderTransform = trunk.transform;
            obstacle.meshRenderTransform = Obj("meshRenderTransform", tree.transform).transform;
            // Every tree shares the same spawnHeight of 1 and differs only by name.
            trees[i] = new ObstaclePooler.Obstacle { prefab = Template(tree), spawnHeight = 1 };
        }
        return trees;
    }

    static GameObject PointOfLight(string name, bool tutorial)
    {
        GameObject root = Obj(name);
        Sound(root, "chime");
        // The collectable trigger, radius 1.5, sits on a child, while the chime sound sits on the
        // root.
        GameObject light = Obj("CollectableScript", root.transform);
        light.AddComponent<CollectableScript>();
        light.AddComponent<SphereCollider>().isTrigger = true;
        light.GetComponent<SphereCollider>().radius = 1.5f;
        if (tutorial)
        {
            // The tutorial light adds a second trigger, radius 6, four times as wide as the
            // collect sphere, plus a world-space TextMeshPro tip next to it.
            GameObject tip = Obj("tutorialCollect", light.transform);
            tip.AddComponent<tutorialCollect>();
            SphereCollider near = tip.AddComponent<SphereCollider>();
            near.isTrigger = true;
            near.radius = 6;
            Obj("TipText", light.transform).AddComponent<TextMeshPro>().text = "Collect the point of light!  ->";
        }
        return Template(root);
    }

    static void BuildInterface(GameControl game, AudioControl audio, TerrainControl terrain, AvianPlayerController player, BirdSwitch[] birds)
    {
        Transform canvas = Obj("Canvas").transform;
        // An Image lets this area take pointer input, since UI raycasts hit only graphics.
        GameObject inputObject = Obj("InputArea", canvas, true, "PlayerInput");
        inputObject.AddComponent<Image>();
        PlayerInputHandler input = inputObject.AddComponent<PlayerInputHandler>();
        input.audioControl = audio;
        // This needs player.camTransform, which BuildGame sets before calling here.
        input.camScript = player.camTransform.GetComponent<CameraLerper>();

        // One fader is shared by the terrain and the player and itself holds the audio and terrain
        // controllers, so the references run both ways.
        ScreenFade fader = Picture("screenFade", canvas, Color.black).gameObject.AddComponent<ScreenFade>();
        fader.audioController = audio;
        fader.terrainController = terrain;
        terrain.fader = fader;
        player.fader = fader;

        input.Title = Label("Title", canvas, "a bird's flight", false).gameObject;
        // The start button and the panels below begin inactive. The instruction under the start
        // button uses the legacy Text component, not TextMesh Pro.
        input.StartButton = Button("StartButton", canvas, input.StartFlying, false).gameObject;
        input.InstructionText = Obj("InstructionText", input.StartButton.transform);
        input.InstructionText.AddComponent<Text>().text = "tap to fly";
        input.InstructionText.AddComponent<AlphaLerpText>();
        input.TotalsPanel = Obj("TotalsPanel", canvas, false);
        // AddComponent returns the component, so .tag sets the label object's tag. Two objects
        // carry a ScoreControl tagged Score: one in the totals panel and one in the in-flight
        // display.
        Label("TotalScore", input.TotalsPanel.transform).gameObject.AddComponent<ScoreControl>().tag = "Score";
        Label("BestDistance", input.TotalsPanel.transform).gameObject.AddComponent<HighScoreDisplay>();
        input.playingDistance = Obj("PlayingDistance", canvas, false);
        Label("DistanceText", input.playingDistance.transform, "0").gameObject.AddComponent<DistanceCounter>();
        Label("Score", input.playingDistance.transform).gameObject.AddComponent<ScoreControl>().tag = "Score";
        input.playingScore = Picture("PlayingScore", canvas, Color.white, false).gameObject;
        input.energybar = Picture("EnergyBar", canvas, Color.white, false).gameObject;
        // The energy control lives on the energy bar object, which starts inactive and is reached
        // by the player through energy.
        player.energy = input.energybar.AddComponent<EnergyControl>();
        input.backButton = Button("BackButton", canvas, input.BackButton, false).gameObject;
        input.GraphicsPopUp = Obj("GraphicsPopUp", canvas, false);
        Label("GraphicsText", input.GraphicsPopUp.transform, "the game runs slowly here: lower the detail?");
        // These two buttons are active but their popup is not, so they show only when
        // GraphicsPopUp is switched on.
        Button("KeepDetailButton", input.GraphicsPopUp.transform, input.GraphicsNoButton);
        Button("LowDetailButton", input.GraphicsPopUp.transform, input.SetLowResButton);
        input.TutorialInitButton = Button("TutorialInitButton", canvas, input.StartTutorial, false).gameObject;
        input.TutorialEndButton = Button("TutorialEndButton", canvas, input.EndTutorialButton, false).gameObject;
        // Input handler and player share the same tutorial end button object.
        player.TutorialEndButton = input.TutorialEndButton;
        input.PolicyModal = Obj("PolicyModal", canvas, false);
        Label("PolicyText", input.PolicyModal.transform, "please read and accept the privacy policy");
        Button("AcceptPolicyButton", input.PolicyModal.transform, input.PrivacyAccept);
        game.birdLoadingText = Label("BirdLoadingText", canvas, "loading bird...", false).gameObject;

        player.TempText = Label("TempText", canvas, "", false).gameObject;
        // Each panel starts inactive and holds one active label carrying a TextPop.
        player.ClimbInstructions = Instructions("ClimbInstructions", canvas, "press and hold to climb");
        player.GlideInstructions = Instructions("GlideInstructions", canvas, "release to glide");
        player.TurnInstructions = Instructions("TurnInstructions", canvas, "tilt to turn");
        player.CombinationInstructions = Instructions("CombinationInstructions", canvas, "now climb, glide and turn");
        player.LightPointInstructions = Instructions("LightPointInstructions", canvas, "collect three points of light");
        player.FinishedInstructions = Instructions("FinishedInstructions", canvas, "you're ready to fly!");

        // Modals
        GameObject iapModal = Obj("IAPModal", canvas, false, "IAP_Modal");
        // This one modal, tagged IAP_Modal, is handed to every bird lock, store item and paid
        // season button.
        ModalPanel("IAPModalPanel", iapModal.transform, "Purchase");
        input.IAPModal = iapModal;
        input.IAPResultModal = Obj("IAPResultModal", canvas, false);
        // The OK button closes this result panel through its own Back.
        IAPResultModalController result = Obj("IAPResultPanel", input.IAPResultModal.transform).AddComponent<IAPResultModalController>();
        result.Title = Label("ResultTitle", result.transform);
        result.Description = Label("ResultDescription", result.transform);
        Button("ResultOkButton", result.transform, result.Back);
        GameObject twitterModal = Obj("TwitterModal", canvas, false);
        // Twitter reuses the full modal layout, back and purchase buttons included, and adds a
        // share button whose listener is attached only once the TwitterShareButton exists.
        IAPModalController twitterPanel = ModalPanel("TwitterModalPanel", twitterModal.transform, "Twitter");
        Button share = Button("ShareButton", twitterPanel.transform, null);
        share.onClick.AddListener(share.gameObject.AddComponent<TwitterShareButton>().Share);
        GameObject facebookModal = Obj("FacebookModal", canvas, false);
        ModalPanel("FacebookModalPanel", facebookModal.transform, "Facebook");
        // GetChild(0) is the FacebookModalPanel that ModalPanel just created, the modal's only
        // child at this point.
        Obj("FacebookShareButton", facebookModal.transform.GetChild(0)).AddComponent<FBShareButton>();
        GameObject giftModal = Obj("GiftModal", canvas, false);
        GiftScript gift = Obj("GiftPanel", giftModal.transform).AddComponent<GiftScript>();
        gift.giftModal = giftModal;
        gift.text = Label("GiftText", gift.transform);
        Picture("GiftIcon", gift.transform, Color.white).gameObject.AddComponent<SimpleRotator>();
        // ClaimText is a child of the claim button, and the gift panel reaches it through
        // buttonText.
        gift.buttonText = Label("ClaimText", Button("ClaimGiftButton", gift.transform, gift.GetGift).transform);
        GameObject studioModal = Obj("StudioModal", canvas, false);
        FENRATRAModal studio = Obj("StudioPanel", studioModal.transform).AddComponent<FENRATRAModal>();
        Label("StudioText", studio.transform, "more games from our studio");
        Button("StudioBackButton", studio.transform, studio.Back);
        Button("VisitStudioButton", studio.transform, studio.GoFENRATRAHome);

        // Main menu and its panels
        input.mainMenu = Obj("MainMenu", canvas, false);
        Button("BirdsButton", input.mainMenu.transform, input.ShowBirdSelection);
        Button("SeasonsButton", input.mainMenu.transform, input.ShowSeasonSelection);
        Button("StoreButton", input.mainMenu.transform, input.ShowStore);
        Button("SettingsButton", input.mainMenu.transform, input.ShowSettings);
        // The OfferButton listener is attached after the ConditionalMenuButton exists, and the
        // sprites below are named placeholders.
        ConditionalMenuButton offer = Button("OfferButton", input.mainMenu.transform, null).gameObject.AddComponent<ConditionalMenuButton>();
        offer.GetComponent<Button>().onClick.AddListener(offer.ClickConditionalMenuButton);
        offer.TutorialSprite = new Sprite { name = "tutorial" };
        offer.ReviewSprite = new Sprite { name = "review" };
        offer.FacebookSprite = new Sprite { name = "facebook" };
        offer.TwitterSprite = new Sprite { name = "share" };
        offer.RewardedVideoSprite = new Sprite { name = "rewarded ad" };
        offer.FENRATRASprite = new Sprite { name = "studio" };
        offer.giftSprite = new Sprite { name = "gift" };
        offer.tutorialText = Label("OfferTutorialText", offer.transform, "tutorial").gameObject;
        offer.rewardIndicator = Obj("RewardIndicator", offer.transform);
        // The indicator image is a sibling of the RewardIndicator under the offer, not its child.
        // The oscillator on the reward text gets that image handed to it.
        offer.rewardIndicatorImage = Picture("RewardIndicatorImage", offer.transform, Color.white).gameObject;
        offer.rewardText = Label("RewardText", offer.rewardIndicator.transform, "+20");
        offer.rewardText.gameObject.AddComponent<RewardScaleOscillator>().image = offer.rewardIndicatorImage.GetComponent<Image>();
        offer.inputHandler = input;
        offer.giftModal = giftModal;
        offer.twitterModal = twitterModal;
        offer.facebookModal = facebookModal;
        offer.FENRATRAModal = studioModal;

        input.BirdSelect = Obj("BirdSelect", canvas, false);
        // Chains the bird locks in menu order: each lock's nextLock is the one built after it, and
        // the last lock has none.
        BirdLockOveraly previous = null;
        for (int i = 0; i < Birds.Length; i++)
        {
            BirdSwitch bird = birds[i];
            // The lambda captures bird, which is declared inside the loop, so each button calls
            // its own BirdSwitch rather than the last one.
            Button button = Button(Birds[i], input.BirdSelect.transform, () => bird.SetBird());
            button.GetComponent<Image>().sprite = new Sprite { name = Birds[i] };
            // The lock is a button nested in the bird button, so it sits over it and takes clicks
            // on its area.
            GameObject lockObject = Button(Birds[i] + "Lock", button.transform, null).gameObject;
            BirdLockOveraly birdLock = lockObject.AddComponent<BirdLockOveraly>();
            lockObject.GetComponent<Button>().onClick.AddListener(birdLock.AttemptUnlock);
            birdLock.index = i;
            // Grows by 25 per index: robin at 2 gives 0, barnowl at 4 gives 50, and baldeagle at
            // 17 gives 375.
            birdLock.price = 25 * (i - 2);
            if (previous != null)
                previous.nextLock = birdLock;
            birdLock.unlockSprite = new Sprite { name = "unlocked" };
            birdLock.iapModal = iapModal;
            birdLock.FacebookModal = twitterModal;
            // Traced: i = 2 (robin) falls through to the empty string, i = 3 uses the literal
            // "tweety", and i = 5 (bluebird) gives BirdProduct(5) = ids[1] = blueBirdID.
            birdLock.productIdentifier = i == 0 ? IAPController.removeAdsID : i == 1 ? IAPController.multiplier2ID : i == 3 ? "tweety" : i > 3 ? BirdProduct(i) : "";
            birdLock.purchaseOption = Obj(Birds[i] + "PurchaseOption", lockObject.transform);
            Label(Birds[i] + "Price", birdLock.purchaseOption.transform);
            previous = birdLock;
        }

        input.SeasonSelection = Obj("SeasonSelection", canvas, false);
        // Summer passes index -1, so it gets a chooser but no store item. Fall and winter take
        // store indexes 4 and 5, after the four store buttons at 0 to 3.
        SeasonButton("SummerButton", input, SavedGame.SEASON.summer, terrain, game, -1, null, iapModal);
        SeasonButton("FallButton", input, SavedGame.SEASON.fall, terrain, game, 4, IAPController.fallID, iapModal);
        SeasonButton("WinterButton", input, SavedGame.SEASON.winter, terrain, game, 5, IAPController.winterID, iapModal);

        input.StorePanel = Obj("StorePanel", canvas, false);
        string[] products = { IAPController.removeAdsID, IAPController.multiplier2ID, IAPController.multiplier3ID, IAPController.multiplier4ID };
        string[] names = { "NoAdsButton", "Multiplier2Button", "Multiplier3Button", "Multiplier4Button" };
        IAPButtonScript before = null;
        for (int i = 0; i < products.Length; i++)
        {
            Button button = Button(names[i], input.StorePanel.transform, null);
            // Only NoAds and Multiplier2 start clickable.
            button.interactable = i < 2;
            IAPButtonScript item = StoreItem(button, i, products[i], iapModal);
            button.onClick.AddListener(item.AttemptPurchase);
            // Links Multiplier2 to 3 and Multiplier3 to 4; NoAds is never linked. before is still
            // null at i = 0 but is read only from i = 2 on.
            if (i > 1)
            {
                before.hasNextLock = true;
                before.nextLock = item;
            }
            before = item;
        }

        input.SettingsMenu = Obj("SettingsMenu", canvas, false);
        // Both sliders drop the new value and call the handler with no arguments, so the handler
        // must read the slider itself.
        audio.musicSlider = VolumeSlider("MusicSlider", input.SettingsMenu.transform, true, audio.SetMusicVolume);
        audio.ambientSlider = VolumeSlider("AmbientSlider", input.SettingsMenu.transform, false, audio.SetAmbientVolume);
        Button detail = Button("DetailToggle", input.SettingsMenu.transform, null);
        Label("DetailLabel", detail.transform);
        detail.onClick.AddListener(detail.gameObject.AddComponent<TerrainResToggler>().SetResolutionSetting);
        Button restore = Button("RestoreButton", Obj("RestoreContainer", input.SettingsMenu.transform).transform, null);
        Label("RestoreText", restore.transform);
        restore.onClick.AddListener(restore.gameObject.AddComponent<PurchaseRestoreButton>().RestorePlayerPurchases);
    }

    static string BirdProduct(int index)
    {
        string[] ids =
        {
            IAPController.barnOwlID, IAPController.blueBirdID, IAPController.gullID, IAPController.pigeonID, IAPController.bowerBirdID,
            IAPController.crowID, IAPController.blueJayID, IAPController.secretaryBirdID, IAPController.redCrownedCraneID,
            IAPController.whiteRavenID, IAPController.cardinalID, IAPController.harpyEagleID, IAPController.swanID, IAPController.baldEagleID
        };
        // Valid only for indexes 4 to 17; 17 gives ids[13], baldEagleID, and anything below 4 or
        // above 17 throws IndexOutOfRangeException.
        return ids[index - 4];
    }

    static GameObject Instructions(string name, Transform canvas, string text)
    {
        // The panel starts inactive while its label is active, so the text appears once the panel
        // is switched on.
        GameObject panel = Obj(name, canvas, false);
        Label(name + "Text", panel.transform, text).gameObject.AddComponent<TextPop>();
        return panel;
    }

    static IAPModalController ModalPanel(string name, Transform root, string kind)
    {
        // The panel is created as the first child of root. Its parts are named by kind, for
        // example TwitterTitle, and PurchaseText sits inside the purchase button.
        IAPModalController modal = Obj(name, root).AddComponent<IAPModalController>();
        modal.Title = Label(kind + "Title", modal.transform);
        modal.Description = Label(kind + "Description", modal.transform);
        modal.displayImage = Picture(kind + "Image", modal.transform, Color.white);
        modal.BackButton = Button(kind + "BackButton", modal.transform, modal.Back).gameObject;
        modal.PurchaseButton = Button(kind + "PurchaseButton", modal.transform, modal.Buy).gameObject;
        modal.PurchaseText = Label(kind + "PurchaseText", modal.PurchaseButton.transform);
        return modal;
    }

    static IAPButtonScript StoreItem(Button button, int index, string product, GameObject iapModal)
    {
        IAPButtonScript item = button.gameObject.AddComponent<IAPButtonScript>();
        item.index = index;
        item.productID = product;
        item.IAPModalGameObject = iapModal;
        // The caller attaches the purchase listener itself. Price label and lock overlay are
        // children of the button, and the overlay shares the item's index.
        item.purchaseText = Label(button.name + "Price", button.transform);
        Button overlay = Button(button.name + "Lock", button.transform, null);
        IAPStoreLockOverlay storeLock = overlay.gameObject.AddComponent<IAPStoreLockOverlay>();
        overlay.onClick.AddListener(storeLock.AttemptUnlock);
        storeLock.index = index;
        storeLock.unlockSprite = new Sprite { name = "unlocked" };
        Picture("Image", overlay.transform, Color.white);
        return item;
    }

    static void SeasonButton(string name, PlayerInputHandler input, SavedGame.SEASON season, TerrainControl terrain, GameControl game, int index, string product, GameObject iapModal)
    {
        Button button = Button(name, input.SeasonSelection.transform, null);
        SeasonChooser chooser = button.gameObject.AddComponent<SeasonChooser>();
        chooser.season = season;
        chooser.terrain = terrain;
        chooser.controller = game;
        button.onClick.AddListener(chooser.SetSeason);
        // A negative index stops after the chooser, so no store item and no light unlock is added.
        if (index < 0)
            return;
        IAPButtonScript item = StoreItem(button, index, product, iapModal);
        item.LightUnlock = true;
        item.LightCost = 200;
    }

    static Slider VolumeSlider(string name, Transform parent, bool music, UnityAction changed)
    {
        GameObject go = Obj(name, parent);
        Slider slider = go.AddComponent<Slider>();
        slider.onValueChanged.AddListener(v => changed());
        go.AddComponent<SliderSetter>().ismusic = music;
        return slider;
    }
}
