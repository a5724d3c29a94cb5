/*
 * Holds a template's color theme, orientation and settings-buttons object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Template : MonoBehaviour
{
    public ColorTheme colorTheme;
    public Orientation orientation;

    public GameObject buttonsSettings;
}
