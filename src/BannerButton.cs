// Stand-in for the project's missing BannerButton: the picture of a banner slider page.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picture of one banner slider page. lang is the language the page is shown for (the text of an
/// option of the slider's "Langs" dropdown); a click loads a picture from a file.
/// </summary>
[RequireComponent(typeof(RawImage))]
public class BannerButton : MonoBehaviour
{
    public string lang = "Русский";

    public void ChooseImage()
    {
        ChooseLogoDynamic.OpenPicture(texture =>
        {
            GetComponent<RawImage>().texture = texture;
            // The placeholder title and hint are hidden once a picture is set, as on load.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        });
    }
}
