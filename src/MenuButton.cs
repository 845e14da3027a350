using UnityEngine;

/// <summary>
/// Forwards its click to the main menu controller.
/// </summary>
public class MenuButton : MonoBehaviour
{
    public enum Button
    {
        start,
        instructions,
        credits,
        ggj,
        back
    }

    public Button button;
    public MenuController controller;

    public void ClickButton()
    {
        controller.Action(button);
    }
}
