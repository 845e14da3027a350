/*
 * Drives the example's scenes through GameTest's helpers, one test per player-facing behaviour:
 * each test loads a scene, feeds input or clicks for counted frames, and then checks panel
 * visibility, time scale, cursor state, saved options, object positions and the host log. Log
 * lines are matched by substring, so the checks depend on the exact wording that components write
 * to Host.log. Most helpers advance one frame after their action, while Scenes.Click and
 * Scenes.Set are called directly where a test must look at the state before the next frame.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// One test a job of ../shared/jobs.md, played through the example's scenes.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void TitleMenuSwitchesPanelsSoundsStartsAndQuits()
    {
        // After one frame the Title panel is up and the cursor is unlocked and visible for
        // clicking.
        Load("Title");
        Assert.True(Get("Title").activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);

        Click("TitleTutorial");
        Assert.True(Get("Tutorial").activeSelf);
        Assert.False(Get("Title").activeSelf);
        Click("TutorialBack");
        Click("TitleOptions");
        Assert.True(Get("Options").activeSelf);
        Click("OptionsBack");
        Assert.True(Get("Title").activeSelf);
        Assert.True(Logged("Canvas plays ButtonHover") && Logged("Canvas plays ButtonPress"));

        bool quit = false;
        // The handler is held in a variable so the same delegate can be removed again, as the
        // static Application event would otherwise keep it into later tests.
        System.Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Click("TitleExit");
        Application.quitting -= onQuit;
        Assert.True(quit);

        // Scenes.Click is used without a frame so the Loading panel can be seen before the next
        // frame switches to Hub.
        Scenes.Click("StartGame");
        Assert.True(Get("Loading").activeSelf);
        Play();
        Assert.Equal("Hub", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PauseMenuStopsTimeResumesAndLeavesForTheTitle()
    {
        Load("Stage");
        // The first Cancel pauses: time stops, the cursor is freed and the menu canvas shows, and
        // the second Cancel undoes all three.
        Press("Cancel");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Get<Canvas>("Canvas").enabled);
        Assert.True(Get("MainMenu").activeSelf);

        Press("Cancel");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Get<Canvas>("Canvas").enabled);

        Press("Cancel");
        Click("Resume");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Get<Canvas>("Canvas").enabled);

        Press("Cancel");
        Click("ToTitle");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OptionsAreStoredAppliedShownAndRestored()
    {
        // Written before the scene loads, so these stored values are what Title applies at start.
        File.WriteAllText(Path.Combine(data, "options.dat"), "{\"mouseSensitivity\":3,\"fullScreen\":true,\"screenWidth\":1280,\"screenHeight\":720,\"qualityLevel\":2,\"musicVolume\":-20,\"sfxVolume\":0}");
        Load("Title");
        Assert.Equal(1280, Screen.currentResolution.width);
        Assert.True(Screen.fullScreen);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Get<GameOptionsController>("Canvas").audioMixer.GetFloat("VolumeMusic", out float music);
        Assert.Equal(-20f, music);

        Click("TitleOptions");
        var resolution = Get<Dropdown>("Resolution");
        Assert.Equal(new[] { "800 x 600", "1280 x 720", "1920 x 1080" }, resolution.options.Select(o => o.text));
        // Index 1 is "1280 x 720", the saved size.
        Assert.Equal(1, resolution.value);
        Assert.Equal(QualitySettings.names, Get<Dropdown>("Quality").options.Select(o => o.text));
        Assert.Equal(2, Get<Dropdown>("Quality").value);
        Assert.Equal(3f, Get<Slider>("Sensitivity").value);
        // The expected values agree with decibels = 80 × log10(slider): −20 dB gives 10^(−20/80) ≈
        // 0.562, compared to three decimal places.
        Assert.Equal(0.562f, Get<Slider>("MusicVolume").value, 3);

        // Scenes.Set takes "Name:value" and changes the control without a frame; the saved file
        // and the screen are checked only after Apply.
        Scenes.Set("Sensitivity:7");
        Scenes.Set("Resolution:0");
        Scenes.Set("Fullscreen:false");
        Click("Apply");
        Assert.Equal(7f, SavedOptions().mouseSensitivity);
        Assert.Equal(800, SavedOptions().screenWidth);
        Assert.Equal(800, Screen.currentResolution.width);
        Assert.False(Screen.fullScreen);

        Click("TitleOptions");
        // Defaults brings both the slider and the controller's settings back to a sensitivity of 5
        // while the Options panel stays open.
        Click("Defaults");
        Assert.True(Get("Options").activeSelf);
        Assert.Equal(5f, Get<Slider>("Sensitivity").value);
        Assert.Equal(5f, Get<GameOptionsController>("Canvas").GetSettings().mouseSensitivity);
    }

    [Fact]
    public void MainMenuShowsItsPanelsAndOpensTheJamPage()
    {
        Load("Menu");
        Click("InstructionsButton");
        Assert.True(Get("Instructions").activeSelf);
        Assert.False(Get("Main").activeSelf);
        Click("InstructionsBack");
        Click("CreditsButton");
        Assert.True(Get("Credits").activeSelf);
        Click("CreditsBack");
        Assert.True(Get("Main").activeSelf);

        // This button opens the plain http address, unlike the Title link's https one, and the
        // main panel stays shown.
        Click("GgjButton");
        Assert.True(Logged("open http://globalgamejam.org/"));
        Assert.True(Get("Main").activeSelf);

        Scenes.Click("StartButton");
        Assert.True(Get("Story").activeSelf);
        Assert.False(Get("Main").activeSelf);
    }

    [Fact]
    public void LinksOpenTheirPages()
    {
        Load("Title");
        Click("Link");
        Assert.True(Logged("open https://globalgamejam.org/"));

        LoadHubAfterIntro();
        // Cleared so the next Logged check can only match the poster's line, not the Title link's
        // identical one.
        Host.log.Clear();
        // Thirty-six frames of walking left bring the player to the poster, then one frame with no
        // input runs before the checks.
        Hold("Horizontal", -1f, 36);
        Play();
        Assert.True(Get("PosterText").activeSelf);
        Assert.True(Get("PosterEffect").activeSelf);
        Press("Submit");
        Assert.True(Logged("open https://globalgamejam.org/"));
    }

    [Fact]
    public void IntroShowsPressStartAndSubmitOpensTheDoors()
    {
        Load("Hub");
        var movement = Get<PlayerMovementController>("Player");
        // Without the continue flag the intro runs and movement stays off until the doors have
        // opened.
        Assert.False(movement.enabled);
        // PlayUntil runs at most 200 frames and fails if PressStart never shows.
        PlayUntil(() => Get("PressStart").activeSelf, 200);

        Press("Submit");
        Assert.True(Logged("Intro plays OpenDoors") && Logged("Music plays RestaurantMusic"));
        PlayUntil(() => movement.enabled, 200);
        Assert.True(Logged("RightDoor plays DoorCreak"));
        Assert.True(Vector3.Distance(Get("Camera").transform.localPosition, new Vector3(0f, 0.6f, 0f)) < 0.15f);
    }

    [Fact]
    public void HostCharacterServesTheChosenStagesMeal()
    {
        LoadHubAfterIntro();
        var movement = Get<PlayerMovementController>("Player");
        var select = Get<IntroStageSelect>("Burguette");
        // Forty frames forward reach the host character, and Assert.Single makes sure the greeting
        // is logged once only.
        Hold("Vertical", 1f, 40);
        Play();
        Assert.Single(Host.log, line => line.Contains("Burguette animates Greet"));
        Assert.True(Get("SelectText").activeSelf);

        Press("Submit");
        Assert.True(select.StageSelecting());
        // One frame of right input and then a frame at rest step the choice from Stage 1 to Stage
        // 2.
        Hold("Horizontal", 1f, 1);
        Play();
        Assert.False(movement.enabled);
        Assert.Equal("Stage 2", Get<Text>("StageName").text);
        Assert.True(Get("Lock").activeSelf);
        // The first Cancel leaves stage selection, and the second gives control back to the
        // player.
        Press("Cancel");
        Assert.False(select.StageSelecting());
        Press("Cancel");
        Assert.True(movement.enabled);

        Press("Submit");
        Hold("Horizontal", 1f, 1);
        Play();
        Assert.Equal("Stage 3", Get<Text>("StageName").text);
        Assert.False(Get("Lock").activeSelf);
        Press("Submit");
        Assert.True(Get("Meal3").activeSelf);
        Assert.True(Logged("MealAppear emits 30"));
        PlayUntil(() => movement.enabled, 300);
        Transform camera = Get("Camera").transform;
        // A dot product above 0.99 keeps the camera within about 8 degrees (acos 0.99 ≈ 8.1°) of
        // facing the meal.
        Assert.True(Vector3.Dot(camera.forward, (Get("Meal3").transform.position - camera.position).normalized) > 0.99f);
    }

    [Fact]
    public void EatingAMealStartsTheLevel()
    {
        LoadHubAfterIntro();
        var movement = Get<PlayerMovementController>("Player");
        Hold("Vertical", 1f, 40);
        // Submit with no sideways input chooses Stage 1, so MealText1 and Food1 are the objects
        // checked.
        Press("Submit");
        Play();
        Press("Submit");
        PlayUntil(() => movement.enabled, 300);
        Play();
        Assert.True(Get("MealText1").activeSelf);

        Press("Submit");
        Assert.False(Get("Food1").activeSelf);
        Assert.True(Logged("MealEat emits 30"));
        Assert.True(Get<Fisheye>("Camera").enabled);
        Play(200);
        // Exactly three heartbeats are logged within the 200 frames after eating.
        Assert.Equal(3, Host.log.Count(line => line.Contains("plays HeartBeat")));
        Assert.True(Logged("Intro plays Earthquake") && Logged("Music plays GameMusic"));
        Assert.Equal("SpaceSkybox", RenderSettings.skybox.name);
        Assert.False(Get("Floor").activeSelf);
        Assert.False(Get<Animator>("Burguette").enabled);
        Assert.True(Get<Rigidbody>("Chair").isKinematic);
        // Sixty more frames later the crate is rising and the player has dropped below y = 0.
        Play(60);
        Assert.True(Get<Rigidbody>("Crate").velocity.y > 0f);
        Assert.True(Get("Player").transform.position.y < 0f);

        // The Stage scene must be active within 600 frames, with the white screen and loading text
        // logged on the way.
        PlayUntil(() => SceneManager.GetActiveScene().name == "Stage", 600);
        Assert.True(Logged("WhiteScreen shown") && Logged("LoadingText shown"));
    }

    [Fact]
    public void BulletsFlyAlongTheShootPointAndSplashTheirColour()
    {
        Load("Stage");
        // Forty-five frames forward pick up the blue gun, which firing needs.
        Hold("Vertical", 1f, 45);
        Play();
        Press("Fire1");
        HitReaction bullet = Object.FindObjectOfType<HitReaction>();
        Assert.Equal(ColorCube.CubeColor.blue, bullet.color);
        Assert.Equal(Get("ShootPoint").transform.position, bullet.transform.position);
        // (0, 0, 20) is 20 units per second straight along world z from the shoot point.
        Assert.Equal(new Vector3(0f, 0f, 20f), bullet.GetComponent<Rigidbody>().velocity);
        Assert.True(Get("BlueModel").activeSelf);

        PlayUntil(() => !bullet.gameObject.activeSelf, 120);
        Assert.True(Logged("BlueSplash emits 30"));
        Assert.Equal(bullet.transform.position, Get("BlueSplash").transform.position);
        // The bullet finished past z = 29, and the splash was placed at its last position.
        Assert.True(bullet.transform.position.z > 29f);

        for (int i = 0; i < 4; i++)
        {
            Press("Fire1");
        }
        // Only bullets still flying are counted here, as RuleTests shows by finding none once all
        // have finished.
        Assert.Equal(4, Object.FindObjectsOfType<HitReaction>().Length);
    }

    [Fact]
    public void PickupsUnlockSelectAndShowTheirColour()
    {
        Load("Stage");
        var shooter = Get<ColorShooterController>("Player");
        Hold("Vertical", 1f, 45);
        Play();
        Assert.True(shooter.hasWeapon && shooter.canShootBlue);
        Assert.Equal(ColorCube.CubeColor.blue, shooter.ammoType);
        Assert.True(Get("BlueGun").activeSelf);
        // The taken pickup converts to false.
        Assert.False(Get("BluePickup"));

        Hold("Vertical", 1f, 40);
        Play();
        // The next pickup is yellow, becomes the selected ammo and swaps the shown gun.
        Assert.Equal(ColorCube.CubeColor.yellow, shooter.ammoType);
        Assert.True(Get("YellowGun").activeSelf);
        Assert.False(Get("BlueGun").activeSelf);

        // Fire2 cycles between the unlocked colours, blue and back to yellow.
        Press("Fire2");
        Assert.Equal(ColorCube.CubeColor.blue, shooter.ammoType);
        Assert.True(Get("BlueGun").activeSelf);
        Press("Fire2");
        Assert.Equal(ColorCube.CubeColor.yellow, shooter.ammoType);
    }

    [Fact]
    public void YellowCubeThrowsThePlayerUpAndBlueCubeSoundsByDistance()
    {
        Load("Stage");
        Hold("Horizontal", 1f, 40);
        Assert.True(Logged("Player plays HighJump"));
        Assert.True(Get<Rigidbody>("Player").velocity.y > 5f);

        // Reloading resets the stage so the blue cube is approached from the same start.
        Load("Stage");
        Hold("Horizontal", -1f, 40);
        string wave = Host.log.Single(line => line.Contains("Player plays BlueWave"));
        // The volume follows " at " in the BlueWave line and is parsed with the invariant culture
        // so the decimal point is read the same on any machine.
        float volume = float.Parse(wave.Split(" at ")[1].Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
        Assert.InRange(volume, 0.3f, 0.9f);
    }

    [Fact]
    public void RestartPutsThePlayerAtTheLastCheckpointAndThePropsBack()
    {
        Load("Stage");
        // These holds reach Checkpoint2 and push the prop off (3, 3, 5).
        Hold("Vertical", 1f, 170);
        Hold("Horizontal", 1f, 30);
        Assert.NotEqual(new Vector3(3f, 3f, 5f), Get("Prop").transform.position);

        Press("Cancel");
        // No frame follows the click, so the checks see the restored positions before physics
        // moves anything.
        Scenes.Click("Restart");
        Assert.Equal(Get("Checkpoint2").transform.position, Get("Player").transform.position);
        Assert.Equal(Vector3.zero, Get<Rigidbody>("Player").velocity);
        Assert.Equal(new Vector3(3f, 3f, 5f), Get("Prop").transform.position);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void MovementWalksAndTurnsWithTheSensitivityOptionsSet()
    {
        Load("Stage");
        Press("Cancel");
        Click("MenuOptions");
        // Sensitivity 3 makes one frame of Mouse X at 10 turn the player 30° and Mouse Y at 5 tilt
        // the camera 15°, each compared to one decimal place.
        Scenes.Set("Sensitivity:3");
        Click("Apply");
        Press("Cancel");

        Transform player = Get("Player").transform;
        Hold("Mouse X", 10f, 1);
        Assert.Equal(30f, Quaternion.Angle(Quaternion.identity, player.rotation), 1);
        Hold("Mouse Y", 5f, 1);
        Assert.Equal(15f, Quaternion.Angle(Quaternion.identity, Get("Camera").transform.localRotation), 1);

        Vector3 start = player.position;
        // Sixty frames forward must cover more than 4.5 units, in the direction the turned player
        // faces.
        Hold("Vertical", 1f, 60);
        Vector3 walked = player.position - start;
        Assert.True(walked.magnitude > 4.5f);
        Assert.True(Vector3.Dot(walked.normalized, player.forward) > 0.999f);
    }

    [Fact]
    public void LoadGameLoadsItsLevelOnceItsFlagIsActive()
    {
        Load("Menu");
        // Three frames with Story hidden leave Menu in place, and activating Story makes the next
        // frame load Hub.
        Play(3);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Get("Story").SetActive(true);
        Play();
        Assert.Equal("Hub", SceneManager.GetActiveScene().name);
    }
}
