// Stand-in for the project's missing BannerButton: the picture of a banner slider page.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picture of one banner slider page; lang is the language the page is shown for (the text of an
/// option of the slider's "Langs" dropdown).
/// </summary>
[RequireComponent(typeof(RawImage))]
public class BannerButton : MonoBehaviour
{
    public string lang = "Русский";
}
