// Stand-in for the project's missing ChooseLogoDynamic: the picture chooser window.
using PygmyMonkey.FileBrowser;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picture chooser window (Constructor/ChooseButtonBackgroundWindow). Callers point target at the
/// RawImage to fill and clear preview before opening it. A picture comes from a file or from the
/// library pictures in the window; noImage is shown while none is chosen and holds
/// SiteAsBg/SiteAsBgInputField, the site address shown instead of a picture, which the layout saves.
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

    public void OpenFile()
    {
        OpenPicture(texture =>
        {
            preview = texture;
            ShowPreview();
        });
    }

    /// <summary>
    /// Asks for a picture file and hands it to done, named with a random suffix so uploads of
    /// equally named files stay apart on the server.
    /// </summary>
    public static void OpenPicture(Action<Texture2D> done)
    {
        FileBrowser.OpenFilePanel("Выберите изображение", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), new string[] { "jpg", "jpeg", "png" }, "Open", (canceled, filePath) =>
        {
            if (canceled)
            {
                return;
            }
            try
            {
                Texture2D texture = new Texture2D(1, 1);
                texture.name = StringUtils.NewName(Path.GetFileName(filePath));
                texture.LoadImage(File.ReadAllBytes(filePath));
                done(texture);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        });
    }

    /// <summary>
    /// Wired to the library pictures of the window: the clicked picture becomes the preview.
    /// </summary>
    public void ChooseLibraryImage(RawImage picture)
    {
        preview = picture.texture as Texture2D;
        ShowPreview();
    }

    /// <summary>
    /// Writes the chosen picture into target and closes the window with its mask. Without a
    /// picture only the site address (kept in its field) stays.
    /// </summary>
    public void Apply()
    {
        if (preview && target)
        {
            if (EditContent.instance.mainPageSettings && target == EditContent.instance.mainPageSettings.background)
            {
                EditContent.instance.setBackground(preview);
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
        if (previewImage)
        {
            previewImage.texture = preview;
            previewImage.gameObject.SetActive(preview != null);
        }
        if (noImage)
        {
            noImage.SetActive(preview == null);
        }
    }
}
