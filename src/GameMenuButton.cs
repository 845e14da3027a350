/*
 * Passes a menu button's click to the GameMenuController as its enum value, and plays hover and
 * press sounds through the controller's AudioSource. Start fetches that AudioSource, so pointer
 * events only play sound after Start has run. A restart button hides itself when the scene has no
 * Checkpoint.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameMenuButton : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
{
    public AudioClip mouseOverButton;
    public AudioClip mouseClickButton;

    public GameMenuController controller;

    /// <summary>
    /// Each value has its own case in GameMenuController.ClickButton.
    /// </summary>
    public enum Button
    {
        resume,
        tutorial,
        options,
        restart,
        title,
        exit,
        back,
        defaultSettings,
        applySettings,
        startGame
    }

    public Button button;
    private AudioSource audioSource;

    public void OnPointerEnter(PointerEventData ped)
    {
        audioSource.PlayOneShot(mouseOverButton);
    }

    public void OnPointerDown(PointerEventData ped)
    {
        audioSource.PlayOneShot(mouseClickButton);
    }
 
    public void Start()
    {
        if (button == Button.restart)
        {
            Checkpoint checkpoint = FindObjectOfType<Checkpoint>();
            if (!checkpoint)
            {
                gameObject.SetActive(false);
            }
        }
        audioSource = controller.GetComponent<AudioSource>();
    }



    public void ClickButton()
    {
        controller.ClickButton(button);
    }
}
