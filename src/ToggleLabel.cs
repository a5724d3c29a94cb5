/*
 * Sets this object's Text to onColor or offColor according to a toggle state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleLabel : MonoBehaviour
{
    public Color onColor;
    public Color offColor;

    public void SwitchColor(bool isOn)
    {
        GetComponent<Text>().color = isOn ? onColor : offColor;
    }
}
