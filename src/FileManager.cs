/*
 * Keeps static, process-wide registries that link textures to UI elements by name. addToRender and
 * addToMaintain register a RawImage or UIImage under a name in which spaces become underscores.
 * When a texture arrives through imageLoaded, each registered element whose name matches receives
 * it, and the byte-array overload also writes the bytes to the cache directory.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class FileManager
{
    public static List<Texture> images = new List<Texture>();
    public static Dictionary<RawImage, string> shouldRender = new Dictionary<RawImage, string>();
    public static HashSet<Texture> alreadyLoaded = new HashSet<Texture>();
    public static Dictionary<UIImage, string> englishRender = new Dictionary<UIImage, string>();
    public static void addImage(Texture texture)
    {
        Debug.Log("ADD image " + texture.name);
        texture.name = texture.name.Replace(' ', '_');
        images.Add(texture);
    }

    public static void addToRender(string name, RawImage image)
    {
        // Escape sequences in the name are turned into characters before spaces become
        // underscores; Dictionary.Add throws if the same image is registered twice.
        name = Regex.Unescape(name).Replace(' ', '_');
        shouldRender.Add(image, name);
    }

    public static void addToMaintain(string name, UIImage image)
    {
        name = Regex.Unescape(name).Replace(' ', '_');
        englishRender.Add(image, name);
    }

    public static void imageLoaded(Texture2D texture, byte[] data)
    {
        imageLoaded(texture);
        cacheImage(data, texture.name);
    }

    public static void imageLoaded(Texture2D texture)
    {
        // The HashSet ignores repeats, but the list gains an entry on every call.
        images.Add(texture);
        alreadyLoaded.Add(texture);
        foreach (var pair in shouldRender)
        {
            // RawImages that have been destroyed compare equal to null in Unity and are skipped.
            if (pair.Key == null) continue;
            // A texture named "my pic" matches a registration stored as "my_pic" through the
            // second comparison.
            if (texture.name == pair.Value || texture.name.Replace(' ', '_') == pair.Value)
            {
                pair.Key.texture = texture;
                UIImage uiImage = pair.Key.transform.parent.GetComponent<UIImage>();
                if (uiImage)
                {
                    uiImage.imageLangs["Русский"].texture = texture;
                }
            }
        }
        foreach (var pair in englishRender)
        {
            if (texture.name == pair.Value || texture.name.Replace(' ', '_') == pair.Value)
            {
                pair.Key.imageLangs["English"].texture = texture;
            }
        }
    }

    public static void cacheImage(byte[] data, string name)
    {
        string path = Path.Combine(EditContent.instance.cacheDir, name);
        try
        {
            // FileMode.Create overwrites an existing cache file. Failures are only logged, so
            // loading continues without a cached copy.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                fs.Write(data, 0, data.Length);
                fs.Close();
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }
}
