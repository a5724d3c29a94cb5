// Stand-in for the project's missing DateSettings: the date widget settings panel.
using UnityEngine;
using UnityEngine.UI;

public class DateSettings : MonoBehaviour
{
    // Dropdown option i selects dateFormatValues[i]; EditContent saves and restores it by value.
    public string[] dateFormatValues;
    public Dropdown dropdown;
    public bool isOn;
    public GameObject widgetDisable;

    /// <summary>
    /// Needs the children "OnBackground" and "OffBackground". widgetDisable is shown only while the
    /// date is off.
    /// </summary>
    public void SwitchOn()
    {
        isOn = true;
        transform.Find("OnBackground").gameObject.SetActive(isOn);
        transform.Find("OffBackground").gameObject.SetActive(!isOn);
        widgetDisable.SetActive(!isOn);
    }
    public void SwitchOff()
    {
        isOn = false;
        transform.Find("OnBackground").gameObject.SetActive(isOn);
        transform.Find("OffBackground").gameObject.SetActive(!isOn);
        widgetDisable.SetActive(!isOn);
    }

    /// <summary>
    /// Closes the panel; the format lives in the dropdown and the state in the switches.
    /// </summary>
    public void Save()
    {
        gameObject.SetActive(false);
    }
}
