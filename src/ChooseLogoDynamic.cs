// Stand-in for the project's missing ChooseLogoDynamic: the picture chooser window.
using PygmyMonkey.FileBrowser;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picture chooser window (Constructor/ChooseButtonBackgroundWindow). Callers point target at the
/// RawImage to fill and clear preview before opening it. noImage is shown while no picture is
/// chosen and offers a file, the library pictures and SiteAsBg/SiteAsBgInputField, the site address
/// shown instead of a background, which the layout saves.
/// </summary>
public class ChooseLogoDynamic : MonoBehaviour
{
    public RawImage target;
    public Texture2D preview;
    public RawImage previewImage;
    public GameObject noImage;

    void OnEnable()
    {
        ShowPreview();
    }

    /// <summary>
    /// Opens the window for a picture without a site address (the logo, a banner slider page), as
    /// MainPageSettings.ChooseBackground does for the background.
    /// </summary>
    public void Show(RawImage picture)
    {
        preview = null;
        target = picture;
        gameObject.SetActive(true);
        EditContent.instance.UIMaskWindow.EnableMask(transform);
        noImage.transform.Find("SiteAsBg").gameObject.SetActive(false);
    }

    public void OpenFile()
    {
        FileBrowser.OpenFilePanel("Выберите изображение", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), new string[] { "jpg", "jpeg", "png" }, "Open", (canceled, filePath) =>
        {
            if (!canceled)
            {
                FileChosen(filePath);
            }
        });
    }

    /// <summary>
    /// The file dialog's result: the picture becomes the preview, named with a random suffix so
    /// uploads of equally named files stay apart on the server.
    /// </summary>
    public void FileChosen(string path)
    {
        Texture2D texture = new Texture2D(1, 1);
        texture.name = StringUtils.NewName(Path.GetFileName(path));
        texture.LoadImage(File.ReadAllBytes(path));
        preview = texture;
        ShowPreview();
    }

    public void ChooseLibraryImage(RawImage picture)
    {
        preview = picture.texture as Texture2D;
        ShowPreview();
    }

    /// <summary>
    /// Writes the chosen picture into target (the home page's logo and background through
    /// EditContent) and closes the window with its mask.
    /// </summary>
    public void Apply()
    {
        if (preview)
        {
            MainPageSettings settings = EditContent.instance.mainPageSettings;
            if (target == settings.background)
            {
                EditContent.instance.setBackground(preview);
            }
            else if (target == settings.logoButton)
            {
                EditContent.instance.setLogo(preview);
            }
            else
            {
                target.texture = preview;
            }
        }
        EditContent.instance.UIMaskWindow.DisableMask();
    }

    void ShowPreview()
    {
        previewImage.texture = preview;
        previewImage.gameObject.SetActive(preview != null);
        noImage.SetActive(preview == null);
    }
}
