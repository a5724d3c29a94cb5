using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OpenFileDialog : MonoBehaviour, IPointerDownHandler {
    public UIImageList imageList;
    public Texture texture;

    void Start() {
	}

    public void OnPointerDown(PointerEventData eventData) {
        System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();

        if(openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
            // Packs name and file URL into one string split where "@file:///" begins; a file name
            // holds no '/', so an '@' in it stays in the name.
            FileDialogResult(System.IO.Path.GetFileName(openFileDialog.FileName) + "@file:///"  + openFileDialog.FileName);
        }
    }
 
    public void FileDialogResult(string fileUrl) {
        var splitedIndex = fileUrl.IndexOf("@file:///");
        var filename = fileUrl.Substring(0, splitedIndex);
        fileUrl = fileUrl.Remove(0, splitedIndex + 1);
        StartCoroutine(PreviewCoroutine(fileUrl, filename));
    }

    IEnumerator PreviewCoroutine(string url, string filename) {
        var www = new WWW(url);
        yield return www;

        // A copy is made so its name can be set and it outlives the WWW object; the texture the
        // WWW decoded is destroyed once copied.
        Texture2D loaded = www.texture;
        Texture2D texture = Instantiate(loaded);
        Destroy(loaded);
        texture.name = filename;
        FileManager.addImage(texture);
        imageList.addItem(texture, filename);
    }
}
