/*
 * A person card with a list of string values, a name label and an icon. OpenImage shows a file
 * browser for jpg, jpeg and png files, starting in the user's Pictures folder. When a file is
 * chosen, FileDialogResult reads its bytes, loads them into a texture and fits that texture into
 * the icon's original box, which Awake recorded. It then names the texture after the file and
 * passes it to FileManager.addImage. The values and the name label are filled by PersonPopup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dummiesman;
using PygmyMonkey.FileBrowser;
using UnityEngine;
using UnityEngine.UI;

public class Person : MonoBehaviour
{
    public List<string> values = new List<string>();
    public Text personName;
    public RawImage icon;
    // The icon's own box and place, before any picture is fitted into it.
    Vector2 iconSize, iconPosition;

    void Awake()
    {
        iconSize = icon.rectTransform.sizeDelta;
        iconPosition = icon.rectTransform.anchoredPosition;
    }

    public void Delete()
    {
        // DestroyImmediate removes the card right away, not at the end of the frame.
        DestroyImmediate(gameObject);
    }

    public void OpenImage()
    {
        FileBrowser.OpenFilePanel("Выберите изображение",
            Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
            new[] {"jpg", "jpeg", "png"},
            "Open",
            delegate(bool canceled, string filePath)
            {
                // On cancel the browser result is only logged, and the icon stays as it was.
                if (canceled)
                {
                    Debug.Log("[Open File] Canceled");
                    return;
                }

                FileDialogResult(Path.GetFileName(filePath), filePath);
                Debug.Log("[Open File] Selected file: " + filePath);
            });
        
    }

    private void FileDialogResult(string filename, string path)
    {
        try
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                byte[] bytes = new byte[fs.Length];
                int read;

                int remaining = (int) fs.Length;
                int pos = 0;
                // Read can return fewer bytes than asked for, so this loops until none remain. A
                // zero return stops early and leaves the rest of the buffer as zeros.
                while (remaining > 0)
                {
                    read = fs.Read(bytes, pos, remaining);
                    if (read == 0)
                        break;

                    pos += read;
                    remaining -= read;
                }
                
                // The 1×1 size is only a start; LoadImage resizes the texture to the decoded
                // image.
                Texture2D tex = new Texture2D(1, 1);
                
                tex.LoadImage(bytes);
                icon.texture = tex;
                // Each picture is fitted into the card's own box, not the one an earlier one left.
                icon.rectTransform.sizeDelta = iconSize;
                icon.rectTransform.anchoredPosition = iconPosition;

                float siz = icon.rectTransform.sizeDelta.x;
                
                // A wider image keeps the box width and scales its height. With a 200×200 box and
                // a 400×100 image, the ratio is 0.5 and the height becomes 50. Otherwise the
                // height is kept: a 100×400 image gets a width of 50.
                if (tex.width > tex.height)
                {
                    float ratio = icon.rectTransform.sizeDelta.x / tex.width;
                    icon.rectTransform.sizeDelta = new Vector2(icon.rectTransform.sizeDelta.x, tex.height * ratio);
                }
                else
                {
                    float ratio = icon.rectTransform.sizeDelta.y / tex.height;
                    icon.rectTransform.sizeDelta = new Vector2(tex.width * ratio, icon.rectTransform.sizeDelta.y);
                }

                // If the width shrank, x is set to half the gap. In the 50-wide case, x becomes
                // (200 − 50) / 2 = 75.
                if (icon.rectTransform.sizeDelta.x < siz)
                {
                    float dif = (siz - icon.rectTransform.sizeDelta.x) / 2;
                    icon.rectTransform.anchoredPosition = new Vector2(dif, icon.rectTransform.anchoredPosition.y);
                }

                tex.name = filename;
                FileManager.addImage(tex);
            }
        }
        catch (IOException ex)
        {
            Debug.Log(ex.Message);
        }
    }
}
