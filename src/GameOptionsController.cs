/*
 * Keeps the player's options in one serializable object, stored as JSON in options.dat under the
 * persistent data path. Start creates the object and loads it. A missing or unparsable file is
 * replaced with defaults and written back, then the values are pushed to mouse look, screen
 * resolution, quality level and the two mixer volume parameters. ChangeSettings overwrites every
 * field, saves and reapplies. GetSettings returns the same instance this controller keeps editing.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Audio;

public class GameOptionsController : MonoBehaviour
{

    [System.Serializable]
    public class GameOptions
    {
        public float mouseSensitivity;
        public bool fullScreen;
        public int screenWidth;
        public int screenHeight;
        public int qualityLevel;
        public float musicVolume;
        public float sfxVolume;
    }

    private GameOptions options;

    public AudioMixer audioMixer;

    private PlayerMovementController movementController;

    void Start ()
	{
	    // The object is created before Load so RestoreDefaultSettings has something to write into
	    // when there is no usable file.
	    options = new GameOptions();
	    movementController = FindObjectOfType<PlayerMovementController>();
        Load();
	}

    public void Save()
    {
        File.WriteAllText(Application.persistentDataPath + "/options.dat", JsonUtility.ToJson(options));
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/options.dat"))
        {
            GameOptions loaded = null;
            try
            {
                // Malformed JSON throws ArgumentException, which is swallowed and leaves loaded
                // null so the defaults branch runs.
                loaded = JsonUtility.FromJson<GameOptions>(File.ReadAllText(Application.persistentDataPath + "/options.dat"));
            }
            catch (System.ArgumentException)
            {
            }

            if (loaded != null)
            {
                options = loaded;
            }
            else
            {
                RestoreDefaultSettings();
                // The defaults are saved right away, so the next Load finds a valid file.
                Save();
            }
        }
        else
        {
            RestoreDefaultSettings();
            Save();
        }
        ApplySettings();

    }

    public void ApplySettings()
    {
        // Mouse look is only updated when the scene has a PlayerMovementController. The other
        // settings still apply without one.
        if (movementController)
        {
            movementController.mouseLook.XSensitivity = options.mouseSensitivity;
            movementController.mouseLook.YSensitivity = options.mouseSensitivity;
        }
        Screen.SetResolution(options.screenWidth, options.screenHeight, options.fullScreen);
        QualitySettings.SetQualityLevel(options.qualityLevel, true);
        audioMixer.SetFloat("VolumeMusic", options.musicVolume);
        audioMixer.SetFloat("VolumeSfx", options.sfxVolume);
    }

    public void RestoreDefaultSettings()
    {
        options.mouseSensitivity = 5f;
        // Display defaults come from the current screen state, so restoring keeps the present
        // resolution and mode instead of forcing new ones.
        options.fullScreen = Screen.fullScreen;
        options.screenWidth = Screen.width;
        options.screenHeight = Screen.height;
        options.qualityLevel = QualitySettings.GetQualityLevel();
        options.musicVolume = 1f;
        options.sfxVolume = 1f;
    }

    public void ChangeSettings(float mouseSensitivity, bool fullScreen, int screenWidth, int screenHeight, int qualityLevel, float musicVolume, float sfxVolume)
    {
        options.mouseSensitivity = mouseSensitivity;
        options.fullScreen = fullScreen;
        options.screenWidth = screenWidth;
        options.screenHeight = screenHeight;
        options.qualityLevel = qualityLevel;
        options.musicVolume = musicVolume;
        options.sfxVolume = sfxVolume;
        Save();
        ApplySettings();
    }

    public GameOptions GetSettings()
    {
        if (options == null)
        {
            Debug.Log("PROBLEM");
        }
        return options;
    }
}
