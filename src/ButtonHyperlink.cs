/*
 * Opens the web page stored in pagePath when a UI button invokes ClickButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonHyperlink : MonoBehaviour
{
    public string pagePath;

    public void ClickButton()
    {
        Application.OpenURL(pagePath);
    }
}
