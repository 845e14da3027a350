/*
 * Switches the front-end menu between its four panels for a clicked MenuButton value. It hides all
 * of them first and then shows the one that button leads to.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
    public GameObject mainMenu;
    public GameObject story;
    public GameObject instructions;
    public GameObject credits;

    public void Action(MenuButton.Button button)
    {
        mainMenu.SetActive(false);
        story.SetActive(false);
        instructions.SetActive(false);
        credits.SetActive(false);

        switch (button)
        {
            case MenuButton.Button.start:
                story.SetActive(true);
                break;
            case MenuButton.Button.instructions:
                instructions.SetActive(true);
                break;
            case MenuButton.Button.credits:
                credits.SetActive(true);
                break;
            case MenuButton.Button.ggj:
                mainMenu.SetActive(true);
                // The ggj button opens a web page in the browser and leaves the main menu visible.
                Application.OpenURL("http://globalgamejam.org/");
                break;
            case MenuButton.Button.back:
                mainMenu.SetActive(true);
                break;
            // An unmatched value leaves every panel hidden.
            default:
                break;
        }
    }

}
