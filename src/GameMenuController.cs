/*
 * Runs both the in-game pause menu and the title-screen menu on one Canvas by swapping which child
 * panel is shown. Update flips a paused flag on Cancel. UpdateWindows turns that flag into time
 * scale, canvas visibility and a panel reset, and UpdateCursor turns it into the cursor lock state
 * every frame. ClickButton hides all panels, shows a panel or acts for the pressed button, then
 * calls UpdateWindows. On a title screen the menu starts paused, time keeps running, and the title
 * panel takes the main menu's place.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMenuController : MonoBehaviour
{
    public bool titleScreen = false;

    public string titleScene;
    public string gameScene;

    public GameObject defaultWindow;
    public GameObject mainMenu;
    public GameObject tutorial;
    public GameObject options;
    public GameObject title;
    public GameObject loading;
    
    private bool gamePaused = false;
    private Canvas canvas;
    private ColorShooterController playerController;
    private GameOptionsController gameOptionsController;
    private OptionsMenuController optionsMenuController;

    void Start()
    {
        canvas = GetComponent<Canvas>();
        // The canvas starts hidden. UpdateWindows shows it only when paused, which a title screen
        // has already set just above.
        canvas.enabled = false;
        Time.timeScale = 1f;
        if (titleScreen)
        {
            gamePaused = true;
            title.SetActive(true);
        }
        UpdateWindows();

        // These lookups run after UpdateWindows, and ClickButton's options cases depend on them
        // being found.
        playerController = FindObjectOfType<ColorShooterController>();
        gameOptionsController = FindObjectOfType<GameOptionsController>();
        optionsMenuController = FindObjectOfType<OptionsMenuController>();
    }

    void OnEnable()
    {
        // Time.timeScale carries over between scenes. Resetting it here and in Start stops a scene
        // loaded from a paused menu, where the scale was 0, from starting frozen.
        Time.timeScale = 1f;
    }

    void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            if (gamePaused)
            {
                // A sub-panel is open, so Cancel acts as Back. On the title screen the main menu
                // stays hidden behind the title panel, so this also routes back to the title
                // panel.
                if (!mainMenu.activeSelf)
                {
                    ClickButton(GameMenuButton.Button.back);
                }
                else if (!titleScreen)
                {
                    gamePaused = false;
                }
            }
            else
            {
                gamePaused = true;
            }
            UpdateWindows();
        }
        UpdateCursor();
    }

    private void UpdateCursor()
    {
        if (gamePaused)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }

    private void UpdateWindows()
    {
        if (!titleScreen)
        {
            // Paused gameplay freezes time at 0. The title screen keeps time at 1 even while its
            // menu is up.
            Time.timeScale = !gamePaused ? 1f : 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
        // The default window hides only while the title panel is showing on a title screen.
        defaultWindow.SetActive(!titleScreen || !title.activeSelf);
        loading.SetActive(false);

        if (gamePaused)
        {
            canvas.enabled = true;
        }
        else
        {
            // Unpausing resets the panels so the next pause opens on the main menu, or on the
            // title panel for a title screen.
            canvas.enabled = false;
            mainMenu.SetActive(!titleScreen);
            title.SetActive(titleScreen);
            tutorial.SetActive(false);
            options.SetActive(false);
        }
    }

    public void ClickButton(GameMenuButton.Button button)
    {
        // Every panel is hidden first, so each case only has to turn on the one it wants.
        mainMenu.SetActive(false);
        title.SetActive(false);
        tutorial.SetActive(false);
        options.SetActive(false);

        switch (button)
        {
            case GameMenuButton.Button.resume:
                if (!titleScreen)
                {
                    gamePaused = false;
                }
                else
                {
                    // On the title screen, resume goes back to the title panel instead of
                    // unpausing.
                    title.SetActive(true);
                }
                break;
            case GameMenuButton.Button.back:
                mainMenu.SetActive(true);
                break;
            case GameMenuButton.Button.tutorial:
                tutorial.SetActive(true);
                break;
            case GameMenuButton.Button.options:
                options.SetActive(true);
                optionsMenuController.SetupOptionsMenu();
                break;
            case GameMenuButton.Button.defaultSettings:
                options.SetActive(true);
                gameOptionsController.RestoreDefaultSettings();
                optionsMenuController.SetupOptionsMenu();
                break;
            case GameMenuButton.Button.applySettings:
                mainMenu.SetActive(true);
                optionsMenuController.ApplySettings();
                break;
            case GameMenuButton.Button.restart:
                // Unpausing here lets the UpdateWindows call at the end restore time and hide the
                // menu while the player respawns.
                gamePaused = false;
                playerController.RespawnPlayer();
                break;
            case GameMenuButton.Button.title:
                SceneManager.LoadScene(titleScene);
                break;
            case GameMenuButton.Button.exit:
                mainMenu.SetActive(true);
                Application.Quit();
                break;
            case GameMenuButton.Button.startGame:
                SceneManager.LoadScene(gameScene);
                loading.SetActive(true);
                // Returns before UpdateWindows, which would turn off the loading panel that was
                // just shown.
                return;
            default:
                mainMenu.SetActive(true);
                break;
        }

        // On the title screen the title panel replaces the main menu. For example, back or
        // applySettings end on the title panel.
        if (titleScreen && mainMenu.activeSelf)
        {
            mainMenu.SetActive(false);
            title.SetActive(true);
        }

        UpdateWindows();
    }
}
