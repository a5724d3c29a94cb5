/*
 * Lets the user set or clear the web address of the current UIButton. SetCurrentButton must run
 * before the window is enabled, and saving clears the field and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttachWebPage : MonoBehaviour
{
    private UIButton button;
    public InputField url;

    public void SetCurrentButton(UIButton button)
    {
        this.button = button;
    }

    private void OnEnable()
    {
        if (button.url != null)
        {
            url.text = button.url;
        }
    }

    public void SaveWebAttached(InputField url)
    {
        button.url = url.text;
        url.text = "";
        base.gameObject.SetActive(false);
    }
}
