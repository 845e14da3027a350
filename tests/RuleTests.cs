/*
 * Checks the edge cases behind JobTests with the same helpers: a corrupt options file, the decibel
 * conversion, Cancel inside pause sub-panels and on Title, both ends of stage selection and a
 * locked stage, cube actions placed wrong or repeated, bullet reuse and the one-time continue
 * flag. Each test asserts what does not happen as well as what does.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void Options_BadFileIsReplacedByDefaults_VolumesGoToDecibelsAndBack()
    {
        Load("Title");
        // With no options file, loading Title writes the defaults, and a file that fails to parse
        // is replaced the same way, with music at full 1.
        Assert.Equal(5f, SavedOptions().mouseSensitivity);
        File.WriteAllText(Path.Combine(data, "options.dat"), "{ not json");
        Load("Title");
        Assert.Equal(5f, SavedOptions().mouseSensitivity);
        Assert.Equal(1f, SavedOptions().musicVolume);

        Click("TitleOptions");
        Scenes.Set("MusicVolume:0.5");
        Click("Apply");
        Get<GameOptionsController>("Canvas").audioMixer.GetFloat("VolumeMusic", out float music);
        // 80 × log10(0.5) ≈ −24.08 dB, and reopening Options turns it back into 0.5.
        Assert.Equal(-24.08f, music, 2);
        Click("TitleOptions");
        Assert.Equal(0.5f, Get<Slider>("MusicVolume").value, 3);
    }

    [Fact]
    public void PauseMenu_CancelBacksOutOfSubPanels_TitleNeverResumes_RestartNeedsACheckpoint()
    {
        Load("Hub");
        Play();
        // Without a checkpoint the Restart button stays hidden, and Cancel inside Options returns
        // to the main menu with the game still paused.
        Assert.False(Get("Restart").activeSelf);
        Press("Cancel");
        Click("MenuOptions");
        Press("Cancel");
        Assert.True(Get("MainMenu").activeSelf);
        Assert.Equal(0f, Time.timeScale);

        Load("Title");
        // On Title two Cancels leave the title panel and canvas up and the cursor free.
        Press("Cancel");
        Press("Cancel");
        Assert.True(Get("Title").activeSelf);
        Assert.True(Get<Canvas>("Canvas").enabled);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void StageSelect_ClampsAtBothEnds_StepsOncePerPress_LockedStageServesNothing()
    {
        LoadHubAfterIntro();
        Hold("Vertical", 1f, 40);
        Press("Submit");
        var name = Get<Text>("StageName");
        // Left from Stage 1 stays at Stage 1, and holding right for ten frames still steps only
        // once.
        Hold("Horizontal", -1f, 1);
        Play();
        Assert.Equal("Stage 1", name.text);
        Hold("Horizontal", 1f, 10);
        Play();
        Assert.Equal("Stage 2", name.text);

        // Submit on the locked Stage 2 shows no meal and keeps the selection open.
        Press("Submit");
        Play();
        Assert.False(Get("Meal2").activeSelf);
        Assert.True(Get<IntroStageSelect>("Burguette").StageSelecting());

        // Two more steps from Stage 2 end on Stage 3, so the choice stops at the last stage.
        for (int i = 0; i < 2; i++)
        {
            Hold("Horizontal", 1f, 1);
            Play();
        }
        Assert.Equal("Stage 3", name.text);
    }

    [Fact]
    public void CubeActions_KeepActiveAndCoolingCubesDoNothing_YellowCubeAboveGivesNoJump()
    {
        Load("Stage");
        // With the yellow cube moved above the player, 70 frames bring no jump.
        Get("YellowCube").transform.position = new Vector3(2f, 3f, 0f);
        Play(70);
        Assert.False(Logged("HighJump"));
        Assert.True(Get<Rigidbody>("Player").velocity.y <= 0f);

        Hold("Horizontal", -1f, 40);
        // The 20 extra frames after the hold still give only one BlueWave.
        Play(20);
        Assert.Single(Host.log, line => line.Contains("plays BlueWave"));
    }

    [Fact]
    public void Bullets_AFreeBulletIsReusedBeforeThePoolGrows()
    {
        Load("Stage");
        Hold("Vertical", 1f, 45);
        Play();
        for (int i = 0; i < 3; i++)
        {
            Press("Fire1");
        }
        HitReaction[] pool = Object.FindObjectsOfType<HitReaction>();
        Assert.Equal(3, pool.Length);
        Play(120);
        Assert.Empty(Object.FindObjectsOfType<HitReaction>());

        // After all three have finished, the next shot reuses one of them instead of adding a
        // bullet.
        Press("Fire1");
        Assert.Contains(Object.FindObjectOfType<HitReaction>(), pool);
    }

    [Fact]
    public void ContinueFlag_SkipsTheIntroOnceAndIsDeleted()
    {
        LoadHubAfterIntro();
        // The flag puts the player at SpawnPoint with movement on and the file is removed, so a
        // second Hub load runs the intro again.
        Assert.True(Vector3.Distance(Get("SpawnPoint").transform.position, Get("Player").transform.position) < 0.01f);
        Assert.False(File.Exists(Path.Combine(data, "continueFlag.dat")));
        Assert.True(Logged("Intro plays Spawn"));
        Assert.True(Get<PlayerMovementController>("Player").enabled);

        Load("Hub");
        Play();
        Assert.False(Get<PlayerMovementController>("Player").enabled);
    }
}
