/*
 * Turns on a message panel with the given text. The one-argument Show always uses the error icon;
 * the two-argument one picks the error or OK icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelError : MonoBehaviour
{
    public Text text;
    public Image img;
    public Sprite spriteError;
    public Sprite spriteOk;

    public void Show(string message)
    {
        gameObject.SetActive(true);
        text.text = message;
        img.sprite = spriteError;
    }

    public void Show(string message, bool error)
    {
        img.sprite = error ? spriteError : spriteOk;
        gameObject.SetActive(true);
        text.text = message;
    }
}
