// Stand-in for the project's missing CurrencySettings: the currency widget settings panel.
using UnityEngine;

public class CurrencySettings : MonoBehaviour
{
    public bool isOn;
    public GameObject widgetDisable;

    /// <summary>
    /// Needs the children "OnBackground" and "OffBackground"; widgetDisable is shown while the
    /// currency rates are off.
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
}
