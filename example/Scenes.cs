using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The host's part: builds the game's scenes in code, as the engine would load them from scene
/// files, and plays one frame per line of standard input.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The objects of the scene last built, by name, active or not.
    /// </summary>
    public static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

    public static void Register()
    {
        Host.scenes["Title"] = () => Build(Title);
        Host.scenes["Hub"] = () => Build(Hub);
        Host.scenes["Stage"] = () => Build(Stage);
        Host.scenes["Menu"] = () => Build(MainMenu);
    }

    public static void Main(string[] args)
    {
        Register();
        bool quit = false;
        Application.quitting += () => quit = true;
        Host.Load(args.Length > 0 ? args[0] : "Title");
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            if (line.StartsWith("#"))
            {
                continue;
            }
            int frames = 1;
            var shows = new List<string>();
            foreach (string token in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = token.Split('=', 2);
                try
                {
                    switch (pair.Length == 1 ? "" : pair[0])
                    {
                        case "":
                            Input.Press(token);
                            break;
                        case "click":
                            Click(pair[1]);
                            break;
                        case "set":
                            Set(pair[1]);
                            break;
                        case "wait":
                            frames += int.Parse(pair[1]);
                            break;
                        case "show":
                            shows.Add(pair[1]);
                            break;
                        default:
                            Input.SetAxis(pair[0].Replace('_', ' '), float.Parse(pair[1], CultureInfo.InvariantCulture));
                            break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(token + ": " + e.Message);
                }
            }
            for (int i = 0; i < frames && !quit; i++)
            {
                Host.Frame();
            }
            foreach (string name in shows)
            {
                Show(name);
            }
        }
    }

    /// <summary>
    /// What the event system and a UI button do to the active object: enter, down, then click.
    /// </summary>
    public static void Click(string name)
    {
        GameObject target = GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
        target.GetComponent<IPointerEnterHandler>()?.OnPointerEnter(new PointerEventData());
        target.GetComponent<IPointerDownHandler>()?.OnPointerDown(new PointerEventData());
        target.SendMessage("ClickButton");
    }

    /// <summary>
    /// Sets the Slider, Toggle or Dropdown on the object, as a player would: "Name:value".
    /// </summary>
    public static void Set(string nameAndValue)
    {
        string[] pair = nameAndValue.Split(':', 2);
        GameObject target = named[pair[0]];
        if (target.GetComponent<Slider>() is Slider slider)
        {
            slider.value = float.Parse(pair[1], CultureInfo.InvariantCulture);
        }
        else if (target.GetComponent<Toggle>() is Toggle toggle)
        {
            toggle.isOn = bool.Parse(pair[1]);
        }
        else
        {
            target.GetComponent<Dropdown>().value = int.Parse(pair[1]);
        }
    }

    static void Show(string name)
    {
        GameObject target = named[name];
        Rigidbody body = target.GetComponent<Rigidbody>();
        Console.WriteLine(Host.frame + " " + name + (target.activeInHierarchy ? " active" : " inactive") + " at " + target.transform.position + (body ? " moving " + body.velocity : ""));
    }

    static void Build(Action scene)
    {
        named.Clear();
        scene();
    }

    static GameObject Make(string name, float x, float y, float z, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        o.transform.parent = parent?.transform;
        o.transform.localPosition = new Vector3(x, y, z);
        o.SetActive(active);
        named[name] = o;
        return o;
    }

    static T Collider<T>(GameObject o, bool trigger) where T : Collider
    {
        T c = o.AddComponent<T>();
        c.isTrigger = trigger;
        return c;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip(name);
    }

    static ParticleEffect Effect(string name, float x, float y, float z, GameObject parent = null)
    {
        GameObject o = Make(name, x, y, z, parent);
        o.AddComponent<ParticleSystem>().emission.SetBursts(new[] { new ParticleSystem.Burst(0f, 30) });
        return o.AddComponent<ParticleEffect>();
    }

    /// <summary>
    /// The pause menu, or the title menu with titleScreen, with its options.
    /// </summary>
    static void Menu(bool titleScreen, string titleScene, string gameScene)
    {
        GameObject canvas = Make("Canvas", 0f, 0f, 0f);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<AudioSource>();
        var menu = canvas.AddComponent<GameMenuController>();
        menu.titleScreen = titleScreen;
        menu.titleScene = titleScene;
        menu.gameScene = gameScene;
        menu.defaultWindow = Make("DefaultWindow", 0f, 0f, 0f, canvas);
        menu.mainMenu = Make("MainMenu", 0f, 0f, 0f, canvas, false);
        menu.tutorial = Make("Tutorial", 0f, 0f, 0f, canvas, false);
        menu.options = Make("Options", 0f, 0f, 0f, canvas, false);
        menu.title = Make("Title", 0f, 0f, 0f, canvas, false);
        menu.loading = Make("Loading", 0f, 0f, 0f, canvas, false);

        AudioClip hover = Clip("ButtonHover"), press = Clip("ButtonPress");
        void Button(GameObject panel, string name, GameMenuButton.Button kind)
        {
            var b = Make(name, 0f, 0f, 0f, panel).AddComponent<GameMenuButton>();
            b.controller = menu;
            b.button = kind;
            b.mouseOverButton = hover;
            b.mouseClickButton = press;
        }
        Button(menu.title, "StartGame", GameMenuButton.Button.startGame);
        Button(menu.title, "TitleTutorial", GameMenuButton.Button.tutorial);
        Button(menu.title, "TitleOptions", GameMenuButton.Button.options);
        Button(menu.title, "TitleExit", GameMenuButton.Button.exit);
        Button(menu.mainMenu, "Resume", GameMenuButton.Button.resume);
        Button(menu.mainMenu, "MenuTutorial", GameMenuButton.Button.tutorial);
        Button(menu.mainMenu, "MenuOptions", GameMenuButton.Button.options);
        Button(menu.mainMenu, "Restart", GameMenuButton.Button.restart);
        Button(menu.mainMenu, "ToTitle", GameMenuButton.Button.title);
        Button(menu.mainMenu, "MenuExit", GameMenuButton.Button.exit);
        Button(menu.tutorial, "TutorialBack", GameMenuButton.Button.back);
        Button(menu.options, "Defaults", GameMenuButton.Button.defaultSettings);
        Button(menu.options, "Apply", GameMenuButton.Button.applySettings);
        Button(menu.options, "OptionsBack", GameMenuButton.Button.back);

        var settings = canvas.AddComponent<GameOptionsController>();
        settings.audioMixer = new AudioMixer { name = "Mixer" };
        var optionsMenu = canvas.AddComponent<OptionsMenuController>();
        optionsMenu.optionsController = settings;
        Slider Slider(string name, float max)
        {
            var s = Make(name, 0f, 0f, 0f, menu.options).AddComponent<Slider>();
            s.maxValue = max;
            return s;
        }
        optionsMenu.mouseSensitivity = Slider("Sensitivity", 10f);
        optionsMenu.fullscreen = Make("Fullscreen", 0f, 0f, 0f, menu.options).AddComponent<Toggle>();
        optionsMenu.screenResolution = Make("Resolution", 0f, 0f, 0f, menu.options).AddComponent<Dropdown>();
        optionsMenu.qualitySettings = Make("Quality", 0f, 0f, 0f, menu.options).AddComponent<Dropdown>();
        optionsMenu.musicVolume = Slider("MusicVolume", 1f);
        optionsMenu.sfxVolume = Slider("SfxVolume", 1f);
    }

    /// <summary>
    /// The player at the origin, its camera carrying the image effects, and the floor it stands on.
    /// </summary>
    static GameObject Player()
    {
        GameObject player = Make("Player", 0f, 1f, 0f);
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        GameObject camera = Make("Camera", 0f, 0.6f, 0f, player);
        camera.AddComponent<Camera>();
        var fisheye = camera.AddComponent<Fisheye>();
        fisheye.strengthX = 0.2f;
        fisheye.strengthY = 0.2f;
        camera.AddComponent<SunShafts>().sunShaftIntensity = 1.5f;
        var vignette = camera.AddComponent<VignetteAndChromaticAberration>();
        vignette.intensity = 0.3f;
        vignette.blur = 0.5f;
        vignette.chromaticAberration = 5f;
        camera.AddComponent<BloomOptimized>().threshold = 0.5f;
        var movement = player.AddComponent<PlayerMovementController>();
        movement.cameraTransform = camera.transform;
        Collider<BoxCollider>(Make("Floor", 0f, -0.5f, 0f), false).size = new Vector3(100f, 1f, 100f);
        return player;
    }

    static void Title()
    {
        Menu(true, "Title", "Hub");
        Make("Link", 0f, 0f, 0f, named["Title"]).AddComponent<ButtonHyperlink>().pagePath = "https://globalgamejam.org/";
    }

    static void Hub()
    {
        GameObject player = Player();
        GameObject camera = named["Camera"];
        var movement = player.GetComponent<PlayerMovementController>();
        named["Floor"].AddComponent<IntroDisappearEffect>();

        var music = Make("Music", 0f, 2f, -8f).AddComponent<AudioSource>();
        music.clip = Clip("IntroMusic");
        GameObject intro = Make("Intro", 0f, 0f, 0f);
        intro.AddComponent<AudioSource>();
        var cutscene = intro.AddComponent<IntroCutscene>();
        cutscene.musicSource = music;
        GameObject introView = Make("IntroView", 0f, 4f, -12f);
        introView.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
        Transform Door(string name, float x)
        {
            GameObject door = Make(name, x, 1f, -4f);
            door.transform.localRotation = Quaternion.Euler(0f, -45f, 0f);
            door.AddComponent<AudioSource>().clip = Clip("DoorCreak");
            door.AddComponent<DoorAudio>();
            return door.transform;
        }
        cutscene.pressStartCutscene = new IntroCutscene.PressStartCutscene
        {
            mainCamera = camera.transform,
            introPosition = introView.transform,
            pressStartPosition = Make("PressStartView", 0f, 2f, -6f).transform,
            playerMovementController = movement,
            rightDoor = Door("RightDoor", 1f),
            leftDoor = Door("LeftDoor", -1f),
            audioRestaurantMusic = Clip("RestaurantMusic"),
            audioOpenDoors = Clip("OpenDoors"),
            pressStart = Make("PressStart", 0f, 0f, 0f, null, false).AddComponent<Text>()
        };
        cutscene.startLevelCutscene = new IntroCutscene.StartLevelCutscene
        {
            audioEatMeal = Clip("EatMeal"),
            audioEarthquake = Clip("Earthquake"),
            audioHeartBeat = Clip("HeartBeat"),
            audioGameMusic = Clip("GameMusic"),
            fishEye = camera.GetComponent<Fisheye>(),
            sunShafts = camera.GetComponent<SunShafts>(),
            vignette = camera.GetComponent<VignetteAndChromaticAberration>(),
            bloomOptimized = camera.GetComponent<BloomOptimized>(),
            whiteScreen = Make("WhiteScreen", 0f, 0f, 0f, null, false).AddComponent<Image>(),
            loadingText = Make("LoadingText", 0f, 0f, 0f),
            spaceSkybox = new Material("SpaceSkybox")
        };
        cutscene.continueGame = new IntroCutscene.ContinueGame
        {
            playerTransform = player.transform,
            spawnPosition = Make("SpawnPoint", 0f, 1f, 4f).transform,
            spawnAudio = Clip("Spawn")
        };

        GameObject host = Make("Burguette", 0f, 1f, 10f);
        Collider<SphereCollider>(host, true).radius = 3.5f;
        host.AddComponent<Animator>();
        host.AddComponent<AudioSource>();
        var select = host.AddComponent<IntroStageSelect>();
        select.playerTransform = player.transform;
        select.mainCamera = camera.GetComponent<Camera>();
        select.playerController = movement;
        select.monitors = new[] { Make("Monitor1", -2f, 3f, 12f).transform, Make("Monitor2", 0f, 3f, 12f).transform, Make("Monitor3", 2f, 3f, 12f).transform };
        select.stageSelector = Make("Selector", 0f, 3f, 12f);
        select.stageLock = Make("Lock", 0f, 3f, 12f, null, false);
        select.stageSelectText = Make("SelectText", 0f, 0f, 0f);
        select.stageNameText = Make("StageName", 0f, 0f, 0f).AddComponent<Text>();
        select.stageLocked = new[] { false, true, false };
        select.stageNames = new[] { "Stage 1", "Stage 2", "Stage 3" };
        select.stageColorEnabled = new Color(1f, 1f, 1f, 1f);
        select.stageColorDisabled = new Color(0.5f, 0.5f, 0.5f, 1f);
        select.audioSelectStage = Clip("SelectStage");
        select.audioMealSpawn = Clip("MealSpawn");
        ParticleEffect appear = Effect("MealAppear", 0f, 1f, 8.5f), eat = Effect("MealEat", 0f, 1f, 8.5f);
        StageMeal Meal(int i, float x)
        {
            GameObject o = Make("Meal" + i, x, 1f, 8.5f);
            Collider<SphereCollider>(o, true).radius = 2f;
            var meal = o.AddComponent<StageMeal>();
            meal.playerTransform = player.transform;
            meal.mainCamera = camera.transform;
            meal.food = Make("Food" + i, 0f, 0f, 0f, o);
            meal.selectEffect = Make("MealEffect" + i, 0f, 0f, 0f, o);
            meal.selectText = Make("MealText" + i, 0f, 0f, 0f, null, false);
            meal.stagePath = "Stage";
            meal.appearEffect = appear;
            meal.eatEffect = eat;
            return meal;
        }
        select.stageMeals = new[] { Meal(1, -1f), Meal(2, 0f), Meal(3, 1f) };

        GameObject crate = Make("Crate", 4f, 0.5f, 4f);
        crate.AddComponent<BoxCollider>();
        var zeroGravity = crate.AddComponent<IntroZeroGravityEffect>();
        zeroGravity.effectDelay = new Vector2(0.2f, 0.5f);
        zeroGravity.forceDirection = new Vector3(0f, 1f, 0f);
        zeroGravity.forceIntensity = new Vector2(1f, 2f);
        zeroGravity.torqueIntensity = new Vector2(0.5f, 1f);
        GameObject chair = Make("Chair", -4f, 0.5f, 4f);
        chair.AddComponent<Rigidbody>();
        chair.AddComponent<BoxCollider>();

        GameObject poster = Make("Poster", -4f, 1f, 6f);
        Collider<SphereCollider>(poster, true).radius = 3f;
        var link = poster.AddComponent<InteractableHyperlink>();
        link.playerTransform = player.transform;
        link.mainCamera = camera.transform;
        link.selectEffect = Make("PosterEffect", 0f, 0f, 0f, poster);
        link.selectText = Make("PosterText", 0f, 0f, 0f, null, false);
        link.pagePath = "https://globalgamejam.org/";

        Menu(false, "Title", "Hub");
    }

    static void Stage()
    {
        GameObject player = Player();
        GameObject camera = named["Camera"];
        var shooter = player.AddComponent<ColorShooterController>();
        shooter.audioSource = player.AddComponent<AudioSource>();
        shooter.highJumpSound = Clip("HighJump");
        shooter.blueSound = Clip("BlueWave");
        shooter.waveSoundDistance = 2f;
        shooter.shootPoint = Make("ShootPoint", 0f, 0f, 1f, camera).transform;
        shooter.weapons = new[] { Make("RedGun", 0.3f, -0.2f, 0.5f, camera), Make("BlueGun", 0.3f, -0.2f, 0.5f, camera), Make("YellowGun", 0.3f, -0.2f, 0.5f, camera), Make("GreenGun", 0.3f, -0.2f, 0.5f, camera) };
        GameObject action = Make("ActionTrigger", 0f, 0f, 0f, player);
        action.layer = 8;
        Collider<SphereCollider>(action, true).radius = 3f;
        action.AddComponent<ActionTrigger>();

        ColorCube Cube(string name, float x, float z, ColorCube.CubeColor color)
        {
            GameObject o = Make(name, x, 0.5f, z);
            o.layer = 8;
            o.AddComponent<BoxCollider>();
            var cube = o.AddComponent<ColorCube>();
            cube.cubeColor = color;
            return cube;
        }
        Cube("YellowCube", 6f, 0f, ColorCube.CubeColor.yellow);
        Cube("BlueCube", -6f, 1f, ColorCube.CubeColor.blue);
        Cube("StillCube", -6f, -1.5f, ColorCube.CubeColor.blue).keepActive = true;

        void Pickup(string name, float z, ColorCube.CubeColor color)
        {
            GameObject o = Make(name, 0f, 1f, z);
            Collider<BoxCollider>(o, true);
            o.AddComponent<Pickup>().color = color;
        }
        Pickup("BluePickup", 4f, ColorCube.CubeColor.blue);
        Pickup("YellowPickup", 7f, ColorCube.CubeColor.yellow);

        Collider<BoxCollider>(Make("StartCheckpoint", 0f, 1f, 0f), true).size = new Vector3(2f, 2f, 2f);
        named["StartCheckpoint"].AddComponent<Checkpoint>();
        Collider<BoxCollider>(Make("Checkpoint2", 0f, 1f, 15f), true).size = new Vector3(2f, 2f, 2f);
        named["Checkpoint2"].AddComponent<Checkpoint>();

        GameObject prop = Make("Prop", 3f, 3f, 5f);
        prop.AddComponent<Rigidbody>();
        prop.AddComponent<BoxCollider>();
        prop.AddComponent<PropController>();

        GameObject bullet = Make("Bullet", 0f, 0f, 0f);
        bullet.AddComponent<Rigidbody>();
        Collider<SphereCollider>(bullet, true).radius = 0.1f;
        bullet.AddComponent<HitReaction>().colorModels = new[] { Make("RedModel", 0f, 0f, 0f, bullet), Make("BlueModel", 0f, 0f, 0f, bullet), Make("YellowModel", 0f, 0f, 0f, bullet), Make("GreenModel", 0f, 0f, 0f, bullet) };
        Host.Prefab(bullet);
        var bullets = Make("Bullets", 0f, 0f, 0f).AddComponent<BulletManager>();
        bullets.bulletPrefab = bullet;
        bullets.startInstances = 3;
        GameObject splashes = Make("Splashes", 0f, 0f, 0f);
        var particles = splashes.AddComponent<BulletParticleManager>();
        particles.redEffect = Effect("RedSplash", 0f, 0f, 0f, splashes);
        particles.blueEffect = Effect("BlueSplash", 0f, 0f, 0f, splashes);
        particles.yellowEffect = Effect("YellowSplash", 0f, 0f, 0f, splashes);
        particles.greenEffect = Effect("GreenSplash", 0f, 0f, 0f, splashes);
        Collider<BoxCollider>(Make("Wall", 0f, 2f, 30f), false).size = new Vector3(20f, 4f, 1f);

        Menu(false, "Title", "Hub");
    }

    static void MainMenu()
    {
        var menu = Make("MenuController", 0f, 0f, 0f).AddComponent<MenuController>();
        menu.mainMenu = Make("Main", 0f, 0f, 0f);
        menu.story = Make("Story", 0f, 0f, 0f, null, false);
        menu.instructions = Make("Instructions", 0f, 0f, 0f, null, false);
        menu.credits = Make("Credits", 0f, 0f, 0f, null, false);
        void Button(GameObject panel, string name, MenuButton.Button kind)
        {
            var b = Make(name, 0f, 0f, 0f, panel).AddComponent<MenuButton>();
            b.button = kind;
            b.controller = menu;
        }
        Button(menu.mainMenu, "StartButton", MenuButton.Button.start);
        Button(menu.mainMenu, "InstructionsButton", MenuButton.Button.instructions);
        Button(menu.mainMenu, "CreditsButton", MenuButton.Button.credits);
        Button(menu.mainMenu, "GgjButton", MenuButton.Button.ggj);
        Button(menu.instructions, "InstructionsBack", MenuButton.Button.back);
        Button(menu.credits, "CreditsBack", MenuButton.Button.back);
        var load = Make("LoadGame", 0f, 0f, 0f).AddComponent<LoadGame>();
        load.loadFlag = menu.story;
        load.levelPath = "Hub";
    }
}
