/*
 * A weather settings panel. Enabling it fills the three input fields from the stored city, English
 * city and city id; Save copies them back and closes the panel, so unsaved edits are lost.
 * SwitchOn and SwitchOff set isOn, show the matching background child and show widgetDisable only
 * while off.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeatherSettings : MonoBehaviour
{
    public string city = string.Empty, engCity = string.Empty, cityId = string.Empty;
    public InputField cityText, cityEngText, cityIdText;
    public bool isOn;
    public GameObject widgetDisable;

    private void OnEnable()
    {
        cityText.text = city;
        cityEngText.text = engCity;
        cityIdText.text = cityId;
    }

    public void Save()
    {
        city = cityText.text;
        engCity = cityEngText.text;
        cityId = cityIdText.text;
        gameObject.SetActive(false);
    }

    public void SwitchOn()
    {
        isOn = true;
        // transform.Find searches only direct children, so both background objects must sit
        // directly under this panel.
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
}
