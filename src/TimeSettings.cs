/*
 * A time widget panel. SwitchOn and SwitchOff set isOn and show the matching OnBackground or
 * OffBackground child, and widgetDisable is shown only while the widget is off. Save just closes
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeSettings : MonoBehaviour
{
    public int[] shiftUTCValues;
    public Dropdown dropdown;
    public bool isOn;
    public GameObject widgetDisable;

    public void SwitchOn()
    {
        isOn = true;
        // transform.Find searches only direct children by name.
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
    public void Save()
    {
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {

    }
}
