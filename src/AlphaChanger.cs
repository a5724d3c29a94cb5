/*
 * Sets the alpha of a background image, or of an icon and its text, to the slider's value. Each
 * color's RGB channels are kept.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaChanger : MonoBehaviour
{
    [SerializeField]
    Slider slider;
    [SerializeField]
    Image buttonBG;
    [SerializeField]
    RawImage buttonIcon;
    [SerializeField]
    Text buttonText;


    // изменение прозрачности уголка календаря
    public void ChangeAlphaBG()
    {
        // Only the alpha is replaced by the slider value, so a slider at 0.5 gives half
        // transparency.
        buttonBG.color = new Color(buttonBG.color.r, buttonBG.color.g, buttonBG.color.b, slider.value);
    }

    // измение прозрачности иконки и надписи у календаря 
    public void ChangeAlphaIcon()
    {
        buttonIcon.color = new Color(buttonIcon.color.r, buttonIcon.color.g, buttonIcon.color.b, slider.value);
        buttonText.color = new Color(buttonText.color.r, buttonText.color.g, buttonText.color.b, slider.value);
    }
}
