/*
 * Holds one news entry's editable fields and lets the user pick its icon image through a Windows
 * Forms file dialog. The file is read, decoded into a texture, fitted to the icon's box, named
 * after the file and registered with FileManager.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Windows.Forms;

public class NewsItem : UIButton {
    public InputField title;
    public InputField desc;
    public RectTransform link;
    public RawImage icon;

    public void OpenImage() {
        System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();

        if(openFileDialog.ShowDialog() == DialogResult.OK) {
            FileDialogResult(Path.GetFileName(openFileDialog.FileName), openFileDialog.FileName);
        }
    }

    void FileDialogResult(string filename, string path) {
        try {
            FileStream sourceStream = new FileStream(path, FileMode.Open, FileAccess.Read);
            using(sourceStream) {
                byte[] buffer = new byte[sourceStream.Length];
                int bytesRead, count = (int)sourceStream.Length, offset = 0;

                // Read may return fewer bytes than asked, so it loops until all are read or the
                // stream ends.
                while(count > 0 && (bytesRead = sourceStream.Read(buffer, offset, count)) > 0) {
                    offset += bytesRead;
                    count -= bytesRead;
                }

                var tex = new Texture2D(1, 1);
                tex.LoadImage(buffer);
                icon.texture = tex;

                // The icon's side matching the image's longer side is kept: an 800x400 image in a
                // 200x200 icon becomes 200x100.
                if(tex.width > tex.height) {
                    var ratio = icon.rectTransform.sizeDelta.x / tex.width;
                    icon.rectTransform.sizeDelta = new Vector2(icon.rectTransform.sizeDelta.x, tex.height * ratio);
                } else {
                    var ratio = icon.rectTransform.sizeDelta.y / tex.height;
                    icon.rectTransform.sizeDelta = new Vector2(tex.width * ratio, icon.rectTransform.sizeDelta.y);
                }
                tex.name = filename;
                FileManager.addImage(tex);
            }
            sourceStream.Close();
        } catch(Exception ex) {
            // Failures to open or read the file are only logged.
            Debug.Log(ex.Message);
        }
    }
}
