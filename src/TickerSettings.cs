/*
 * A ticker settings panel. Enabling it loads the stored text, English text and speed into its
 * fields and slider; Save writes them back and closes the panel, so unsaved edits are discarded.
 */
using UnityEngine;
using UnityEngine.UI;

public class TickerSettings : MonoBehaviour
{
    public string text = string.Empty;
    public string engText = string.Empty;
    public float speed = 25;
    public InputField tickerText;
    public InputField tickerEngText;
    public Slider slider;

    private void OnEnable()
    {
        tickerText.text = text;
        tickerEngText.text = engText;
        slider.value = speed;
        // Setting the value does not notify listeners when it is unchanged, so the event is
        // invoked explicitly.
        slider.onValueChanged.Invoke(speed);
    }

    public void Save()
    {
        text = tickerText.text;
        engText = tickerEngText.text;
        speed = slider.value;
        gameObject.SetActive(false);
    }
}
