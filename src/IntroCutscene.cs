/*
 * Runs the title-screen and stage-entry sequence. The camera glides from an intro pose to a
 * press-start pose, Submit opens the doors and eases the camera back to its gameplay pose, and the
 * player gets control. A later call to ConsumeStageMeal switches Update to a sequence of
 * heartbeats and zero gravity that fades to white and loads the chosen scene. Start must run
 * first: it records the camera's gameplay pose and the image effects' configured strengths, sets
 * those effects to zero, and may skip straight to play when a flag file exists. The flags
 * hasPressedStart and then gameHasStarted move the first routine through its stages in order.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class IntroCutscene : MonoBehaviour
{
    /// <summary>
    /// Inspector settings for the glide to press-start, the door swing and the return to the
    /// gameplay camera pose.
    /// </summary>
    [System.Serializable]
    public class PressStartCutscene
    {
        [Header("Camera Parameters")]
        public Transform mainCamera; // Camera to be animated
        public Transform introPosition; // Door Intro Position
        public Transform pressStartPosition; // Press Start Position
        public PlayerMovementController playerMovementController; // Player Movement Controller to be disable during intro
        [Header("Door Parameters")]
        public Transform rightDoor;
        public Transform leftDoor;
        public AudioClip audioRestaurantMusic;
        public AudioClip audioOpenDoors;
        [Header("UI Parameters")]
        public Text pressStart;

        public float cameraIntroSmoothing = 0.02f; // Camera Smoothing from Intro to Press Start Position
        public float cameraIntroMargin = 4f; // Camera Quaternion Angle Margin from Press Start Position
        public float cameraStartSmoothing = 0.04f; // Camera Smoothing from PressStart Position to Start
        public float cameraStartMargin = 0.15f; // Camera Distance Margin from PressStart Position to Start
        
        public float doorSmoothing = 0.05f;
        /// <summary>
        /// Both doors ease back to this same yaw, in degrees, once play has started.
        /// </summary>
        public float closedDoorRotation = -45f;
        /// <summary>
        /// The x value is the right door's open yaw and the y value is the left door's, both in
        /// degrees and applied through Quaternion.Euler.
        /// </summary>
        public Vector2 openDoorRotation = new Vector2(60f, -150f);

        public float textFadeSmoothing = 0.1f;
    }
    private IntroStageSelect stageSelect;
    public AudioSource musicSource;
    public PressStartCutscene pressStartCutscene;
    /// <summary>
    /// The camera's local pose as placed in the scene, captured in Start before the camera is moved
    /// to the intro pose; it is the target the camera returns to for gameplay.
    /// </summary>
    private Quaternion cameraStartRotation;
    private Vector3 cameraStartPosition;
    private bool hasPressedStart;
    private bool gameHasStarted;
    private bool introCutscenePlaying;

    [System.Serializable]
    public class StartLevelCutscene
    {
        public AudioClip audioEatMeal;
        public AudioClip audioEarthquake;
        public AudioClip audioHeartBeat;
        public AudioClip audioGameMusic;

        [Header("Image Effects")]
        public Fisheye fishEye;
        public SunShafts sunShafts;
        public VignetteAndChromaticAberration vignette;
        public BloomOptimized bloomOptimized;
        public Image whiteScreen;
        public GameObject loadingText;
        public Material spaceSkybox;

        /// <summary>
        /// Sets the number of beats played before the gravity stage, and also the length of
        /// hasPlayedHeartbeat.
        /// </summary>
        public int heartBeats = 3;
        public float heartEffectsSmoothing = 0.2f;
        public float effectsFadeSmoothing = 0.2f;

        public float effectsDelay = 1f; // Time between consuming the meal and the heartbeats
        public float heartBeatInterval = 1f;
        public float tremorIntensity = 1f;
        public float tremorDuration = 3f;
        public float lowerLimitY = -50f;
        public float whiteMargin = 0.99f; // Alpha Margin for initiating loading stage
        public float whiteScreenSmoothing = 0.02f;
        public float musicFadeOutSmoothing = 0.02f;
    }
    public StartLevelCutscene startLevelCutscene;

    [System.Serializable]
    public class ContinueGame
    {
        public Transform playerTransform;
        public Transform spawnPosition;
        public AudioClip spawnAudio;
    }
    public ContinueGame continueGame;

    private bool startLevelCutscenePlaying;
    /// <summary>
    /// Stays at infinity until ConsumeStageMeal sets it, so no heartbeat time check can pass before
    /// a meal is consumed.
    /// </summary>
    private float startLevelCutsceneTime = Mathf.Infinity;
    /// <summary>
    /// Scene name handed to SceneManager.LoadScene after the white fade.
    /// </summary>
    private string loadStage = string.Empty;
    private bool startGravityEffect;
    private int heartBeat;
    /// <summary>
    /// Each heartbeat sets effectTarget to 1, which then decays toward 0, while effectStrength
    /// chases it; SetImageEffects uses effectStrength as a 0 to 1 scale.
    /// </summary>
    private float effectStrength;
    private float effectTarget;
    private bool[] hasPlayedHeartbeat;
    /// <summary>
    /// The strengths set in the inspector, saved in Start so SetImageEffects can scale each effect
    /// from zero up to its configured value.
    /// </summary>
    private float effectFisheyeX, effectFisheyeY;
    private float effectShaftsIntensity;
    private float effectVignetteIntensity;
    private float effectVignetteBlur;
    private float effectVignetteAberration;

    private AudioSource audioSource;

    /// <summary>
    /// The flag file works once: it is deleted as soon as it is found, so the next load plays the
    /// full intro. The method returns false when the file is absent.
    /// </summary>
    private bool IsContinueGame()
    {
        string filePath = Application.persistentDataPath + "/continueFlag.dat";

        if (File.Exists(filePath))
        {
            File.Delete(filePath);
            return true;
        }

        return false;
    }

    // Use this for initialization
    void Start ()
    {
        stageSelect = FindObjectOfType<IntroStageSelect>();

        pressStartCutscene.playerMovementController.enabled = false;

        // This must come before the camera is moved below, or the gameplay pose would be
        // overwritten by the intro pose.
        cameraStartPosition = pressStartCutscene.mainCamera.localPosition;
        cameraStartRotation = pressStartCutscene.mainCamera.localRotation;

        pressStartCutscene.mainCamera.position = pressStartCutscene.introPosition.position;
        pressStartCutscene.mainCamera.rotation = pressStartCutscene.introPosition.rotation;

        pressStartCutscene.pressStart.gameObject.SetActive(false);

        // Start Level Effect Stage
        effectFisheyeX = startLevelCutscene.fishEye.strengthX;
        // For each effect the configured value is saved, then zeroed, then the component is
        // disabled; ConsumeStageMeal enables the components and SetImageEffects restores the
        // values in proportion.
        startLevelCutscene.fishEye.strengthX = 0f;
        effectFisheyeY = startLevelCutscene.fishEye.strengthY;
        startLevelCutscene.fishEye.strengthY = 0f;
        startLevelCutscene.fishEye.enabled = false;

        effectShaftsIntensity = startLevelCutscene.sunShafts.sunShaftIntensity;
        startLevelCutscene.sunShafts.sunShaftIntensity = 0f;
        startLevelCutscene.sunShafts.enabled = false;

        effectVignetteIntensity = startLevelCutscene.vignette.intensity;
        startLevelCutscene.vignette.intensity = 0f;
        effectVignetteBlur = startLevelCutscene.vignette.blur;
        startLevelCutscene.vignette.blur = 0f;
        effectVignetteAberration = startLevelCutscene.vignette.chromaticAberration;
        startLevelCutscene.vignette.chromaticAberration = 0f;
        startLevelCutscene.vignette.enabled = false;

        // The white overlay starts transparent and stays so until the camera drops below
        // lowerLimitY.
        startLevelCutscene.whiteScreen.color = new Color(1f, 1f, 1f, 0f);
        startLevelCutscene.loadingText.SetActive(false);

        audioSource = GetComponent<AudioSource>();

        hasPlayedHeartbeat = new bool[startLevelCutscene.heartBeats];
        for (int i = 0; i < hasPlayedHeartbeat.Length; i++)
        {
            hasPlayedHeartbeat[i] = false;
        }

        // Setting both flags sends PressStartCutsceneUpdate straight to its third branch, which
        // closes the doors and holds the camera at its gameplay position.
        if (IsContinueGame()) // If Player has Won before and has pressed Continue at Menu
        {
            hasPressedStart = true;
            gameHasStarted = true;
            continueGame.playerTransform.position = continueGame.spawnPosition.position;
            continueGame.playerTransform.rotation = continueGame.spawnPosition.rotation;
            pressStartCutscene.mainCamera.localPosition = cameraStartPosition;
            pressStartCutscene.mainCamera.rotation = continueGame.spawnPosition.rotation;
            audioSource.PlayOneShot(continueGame.spawnAudio);
            musicSource.Stop();
            musicSource.clip = pressStartCutscene.audioRestaurantMusic;
            musicSource.Play();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
		// The two routines are exclusive; once ConsumeStageMeal sets the flag, the door and
		// press-start logic no longer runs.
		if (!startLevelCutscenePlaying)
        {
            PressStartCutsceneUpdate();
        }
        else
        {
            StartLevelCutsceneUpdate();
        }
	}

    private void StartLevelCutsceneUpdate()
    {
        // Beat n fires once Time.time passes start + effectsDelay + n × heartBeatInterval. With a
        // delay of 1, an interval of 1 and 3 beats, beats play at 1 s, 2 s and 3 s after the meal,
        // while the music volume decays every frame.
        if (heartBeat < startLevelCutscene.heartBeats)
        {
            musicSource.volume = Mathf.Lerp(musicSource.volume, 0f, startLevelCutscene.musicFadeOutSmoothing);

            if (Time.time > startLevelCutsceneTime + startLevelCutscene.effectsDelay + heartBeat * startLevelCutscene.heartBeatInterval)
            {
                effectTarget = 1f;
                heartBeat++;
                audioSource.PlayOneShot(startLevelCutscene.audioHeartBeat);
            }
        }
        // When starting gravity effect
        else if (!startGravityEffect)
        {
            musicSource.clip = startLevelCutscene.audioGameMusic;
            musicSource.Play();
            musicSource.volume = 1f;
            audioSource.PlayOneShot(startLevelCutscene.audioEarthquake);
            startGravityEffect = true;
            RenderSettings.skybox = startLevelCutscene.spaceSkybox;

            // FindObjectsOfType returns only active objects, so objects that are already hidden
            // are skipped.
            IntroDisappearEffect[] objDisappear = FindObjectsOfType<IntroDisappearEffect>();
            foreach (IntroDisappearEffect obj in objDisappear)
            {
                obj.gameObject.SetActive(false);
            }

            Animator[] anims = FindObjectsOfType<Animator>();
            foreach (Animator anim in anims)
            {
                anim.enabled = false;
            }

            // Rigidbodies that carry IntroZeroGravityEffect are handed to it. Every other
            // rigidbody except the one tagged Player is made kinematic so physics no longer moves
            // it.
            Rigidbody[] rigidbodies = FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody r in rigidbodies)
            {
                IntroZeroGravityEffect zgr = r.GetComponent<IntroZeroGravityEffect>();

                if (zgr)
                {
                    zgr.ActivateZeroGravity();
                }
                else if (!r.CompareTag("Player"))
                    {
                        r.isKinematic = true;
                    }
            }
        }
        else
        {
            // Shakes the camera by a random offset scaled by a factor that falls linearly from 1
            // to 0 over tremorDuration. Counting starts at start + effectsDelay + heartBeats ×
            // interval. With delay 1, interval 1, 3 beats and a duration of 3, this is start + 4
            // s. The factor is clamped to 1 from the third beat until 4 s, is 0.5 at 5.5 s and is
            // 0 from 7 s.
            pressStartCutscene.mainCamera.localPosition = cameraStartPosition + Random.onUnitSphere * startLevelCutscene.tremorIntensity * Mathf.Clamp01(1f - (Time.time - (startLevelCutsceneTime + startLevelCutscene.effectsDelay + heartBeat * startLevelCutscene.heartBeatInterval)) / startLevelCutscene.tremorDuration);
        }

        // Checked in every phase of this routine. With a smoothing of 0.02 the remaining gap to
        // full alpha shrinks by a factor of 0.98 each frame, so alpha passes 0.99 after about 228
        // frames.
        if (pressStartCutscene.mainCamera.position.y < startLevelCutscene.lowerLimitY)
        {
            startLevelCutscene.bloomOptimized.threshold = Mathf.Lerp(startLevelCutscene.bloomOptimized.threshold, 0f, startLevelCutscene.whiteScreenSmoothing);

            startLevelCutscene.whiteScreen.gameObject.SetActive(true);

            startLevelCutscene.whiteScreen.color = new Color(1f, 1f, 1f, Mathf.Lerp(startLevelCutscene.whiteScreen.color.a, 1f, startLevelCutscene.whiteScreenSmoothing));

            if (startLevelCutscene.whiteScreen.color.a > startLevelCutscene.whiteMargin)
            {
                startLevelCutscene.whiteScreen.color = Color.white;
                startLevelCutscene.loadingText.SetActive(true);
                SceneManager.LoadScene(loadStage);
            }
        }

        // Decaying the target while strength follows it turns each beat into a pulse that rises
        // and then falls; after the last beat the effects fade toward zero.
        effectTarget = Mathf.Lerp(effectTarget, 0f, startLevelCutscene.effectsFadeSmoothing);
        effectStrength = Mathf.Lerp(effectStrength, effectTarget, startLevelCutscene.heartEffectsSmoothing);

        SetImageEffects();
    }

    /// <summary>
    /// Maps effectStrength from 0 to 1 onto the range from zero to each saved configured value; at
    /// 0.5, for example, every effect sits at half strength.
    /// </summary>
    private void SetImageEffects()
    {
        startLevelCutscene.fishEye.strengthX = Mathf.Lerp(0f, effectFisheyeX, effectStrength);
        startLevelCutscene.fishEye.strengthY = Mathf.Lerp(0f, effectFisheyeY, effectStrength);
        startLevelCutscene.sunShafts.sunShaftIntensity = Mathf.Lerp(0f, effectShaftsIntensity, effectStrength);
        startLevelCutscene.vignette.intensity = Mathf.Lerp(0f, effectVignetteIntensity, effectStrength);
        startLevelCutscene.vignette.blur = Mathf.Lerp(0f, effectVignetteBlur, effectStrength);
        startLevelCutscene.vignette.chromaticAberration = Mathf.Lerp(0f, effectVignetteAberration, effectStrength);
    }

    /// <summary>
    /// Runs through three stages in order: glide and wait for Submit, open the doors and return the
    /// camera, then close the doors.
    /// </summary>
    private void PressStartCutsceneUpdate()
    {
        // First Animation: Camera from Intro to PressStart Position
        if (!hasPressedStart)
        {
            // Submit is read only in this stage. Pressing it before the glide ends starts the next
            // stage from wherever the camera currently is.
            if (Input.GetButtonDown("Submit"))
            {
                hasPressedStart = true;
                audioSource.PlayOneShot(pressStartCutscene.audioOpenDoors);
                musicSource.Stop();
                musicSource.clip = pressStartCutscene.audioRestaurantMusic;
                musicSource.Play();
            }
            // Each frame covers a fixed fraction of the remaining gap; at 0.02 that is 2 %, so the
            // camera approaches the target but never exactly reaches it.
            pressStartCutscene.mainCamera.rotation = Quaternion.Lerp(pressStartCutscene.mainCamera.rotation, pressStartCutscene.pressStartPosition.rotation, pressStartCutscene.cameraIntroSmoothing);
            pressStartCutscene.mainCamera.position = Vector3.Lerp(pressStartCutscene.mainCamera.position, pressStartCutscene.pressStartPosition.position, pressStartCutscene.cameraIntroSmoothing);
            // Once shown here, the prompt stays visible until the next stage hides it.
            if (Quaternion.Angle(pressStartCutscene.mainCamera.rotation, pressStartCutscene.pressStartPosition.rotation) < pressStartCutscene.cameraIntroMargin)
            {
                pressStartCutscene.pressStart.gameObject.SetActive(true);
            }
        }
        // Second Animation: PressStart Position to InGame Position
        else if (!gameHasStarted)
        {
            pressStartCutscene.rightDoor.localRotation = Quaternion.Lerp(pressStartCutscene.rightDoor.localRotation, Quaternion.Euler(0f, pressStartCutscene.openDoorRotation.x, 0f), pressStartCutscene.doorSmoothing);
            pressStartCutscene.leftDoor.localRotation = Quaternion.Lerp(pressStartCutscene.leftDoor.localRotation, Quaternion.Euler(0f, pressStartCutscene.openDoorRotation.y, 0f), pressStartCutscene.doorSmoothing);

            // Returns the camera in local space to the pose captured in Start.
            pressStartCutscene.mainCamera.localPosition = Vector3.Lerp(pressStartCutscene.mainCamera.localPosition, cameraStartPosition,   pressStartCutscene.cameraStartSmoothing);
            pressStartCutscene.mainCamera.localRotation = Quaternion.Lerp(pressStartCutscene.mainCamera.localRotation, cameraStartRotation, pressStartCutscene.cameraStartSmoothing);
            pressStartCutscene.pressStart.gameObject.SetActive(false);

            // Only the position distance ends this stage, so the rotation may still be easing. The
            // third branch keeps easing the position only.
            if (Vector3.Distance(pressStartCutscene.mainCamera.localPosition, cameraStartPosition) < pressStartCutscene.cameraStartMargin)
            {
                gameHasStarted = true;
                pressStartCutscene.playerMovementController.enabled = true;
            }
        }
        // Third Animation: From InGame Animation
        else
        {
            // Runs every frame after the start of play, until ConsumeStageMeal hands Update to the
            // other routine.
            pressStartCutscene.rightDoor.localRotation = Quaternion.Lerp(pressStartCutscene.rightDoor.localRotation, Quaternion.Euler(0f, pressStartCutscene.closedDoorRotation, 0f), pressStartCutscene.doorSmoothing);
            pressStartCutscene.leftDoor.localRotation = Quaternion.Lerp(pressStartCutscene.leftDoor.localRotation, Quaternion.Euler(0f, pressStartCutscene.closedDoorRotation, 0f), pressStartCutscene.doorSmoothing);

            pressStartCutscene.mainCamera.localPosition = Vector3.Lerp(pressStartCutscene.mainCamera.localPosition, cameraStartPosition, pressStartCutscene.cameraStartSmoothing);
        }
    }

    /// <summary>
    /// Returns true until the second stage finishes, or false from the beginning on the continue
    /// path.
    /// </summary>
    public bool IsPlayingIntro()
    {
        return !gameHasStarted;
    }

    /// <summary>
    /// Entry point for the stage sequence. The timestamp set here is the base for the heartbeat and
    /// tremor timing. The effects are enabled but stay at zero until the first beat raises
    /// effectStrength.
    /// </summary>
    public void ConsumeStageMeal(string stage)
    {
        loadStage = stage;
        audioSource.PlayOneShot(startLevelCutscene.audioEatMeal);
        startLevelCutscenePlaying = true;
        startLevelCutsceneTime = Time.time;
        startLevelCutscene.fishEye.enabled = true;
        startLevelCutscene.sunShafts.enabled = true;
        startLevelCutscene.vignette.enabled = true;
    }
}
