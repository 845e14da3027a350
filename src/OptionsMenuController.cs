/*
 * Fills the options menu's widgets from the settings returned by optionsController and passes the
 * widget values back through its ChangeSettings. Start creates the resolution list before the
 * first fill, and ApplySettings reads that list by dropdown index, so the list and the dropdown
 * entries must stay aligned. Volumes travel as values from -80 to 0 and show as sliders from 0.1
 * to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenuController : MonoBehaviour
{
    public GameOptionsController optionsController;

    [Header("UI Elements")]
    public Slider mouseSensitivity;
    public Toggle fullscreen;
    public Dropdown screenResolution;
    public Dropdown qualitySettings;

    public Slider musicVolume, sfxVolume;

    /// <summary>
    /// Width and height of each resolution dropdown entry, at the same index as the entry.
    /// </summary>
    private List<Vector2> screenResolutions;

    private void Start()
    {
        screenResolutions = new List<Vector2>();
        SetupOptionsMenu();
    }

    public void SetupOptionsMenu()
    {
        GameOptionsController.GameOptions options = optionsController.GetSettings();

        mouseSensitivity.value = options.mouseSensitivity;
        fullscreen.isOn = options.fullScreen;

        screenResolution.ClearOptions();
        screenResolutions.Clear();
        int current = 0;
        Resolution[] scrRes = Screen.resolutions;
        Resolution curRes = new Resolution { width = Screen.width, height = Screen.height };

        Resolution lastRes = new Resolution();
        for (int i = 0; i < scrRes.Length; i++)
        {
            Resolution res = scrRes[i];
            // Skips an entry whose size equals the previous one, since Screen.resolutions repeats
            // a size for each refresh rate. The starting 0 x 0 lets the first entry in.
            if (res.width != lastRes.width || res.height != lastRes.height)
            {
                // Stays 0 when the window size matches no listed resolution.
                if (curRes.width == res.width && curRes.height == res.height)
                    current = screenResolutions.Count;
                screenResolutions.Add(new Vector2(res.width, res.height));
                screenResolution.options.Add(new Dropdown.OptionData() { text = res.width + " x " + res.height });
            }
            lastRes = res;
        }
        screenResolution.value = current;

        screenResolution.RefreshShownValue();
        screenResolution.Hide();
        string[] quaLevels = QualitySettings.names;
        qualitySettings.ClearOptions();
        for (int i = 0; i < quaLevels.Length; i++)
            qualitySettings.options.Add(new Dropdown.OptionData() { text = quaLevels[i] });
        qualitySettings.value = options.qualityLevel;

        qualitySettings.RefreshShownValue();
        qualitySettings.Hide();

        // Works out to 10^(v/80): -80 gives 0.1, -40 gives about 0.32, and 0 gives 1.
        musicVolume.value = Mathf.Lerp(0, 1, Mathf.Pow(10, 1 + options.musicVolume / 80) / 10);
        sfxVolume.value = Mathf.Lerp(0, 1, Mathf.Pow(10, 1 + options.sfxVolume / 80) / 10);
    }

    public void ApplySettings()
    {
        // Inverse of the fill mapping, 80·log10(slider): 0.1 gives -80 and 1 gives 0. Lerp clamps
        // anything below 0.1 to -80.
        optionsController.ChangeSettings(mouseSensitivity.value, fullscreen.isOn, (int)(screenResolutions[screenResolution.value].x), (int)(screenResolutions[screenResolution.value].y), qualitySettings.value, 
            Mathf.Lerp(-80, 0, Mathf.Log10(musicVolume.value) + 1),
            Mathf.Lerp(-80, 0, Mathf.Log10(sfxVolume.value) + 1));
    }
}
