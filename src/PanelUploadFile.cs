/*
 * Lets the user pick a local file and upload it through the media manager. Setting filePath
 * updates the label and the name field and turns the upload button on or off. The panel resets the
 * path each time it is shown or hidden. An upload reads the whole file, fills a MediaFileInfo from
 * the form, refuses a name already on the server, opens the progress panel and starts the
 * transfer, then hides the panel.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using PygmyMonkey.FileBrowser;

public class PanelUploadFile : MonoBehaviour
{
    public Text txtFileName;
    public InputField Name;
    public InputField Description;

    public Button btn_upload;

    private string _filePath;
    /// <summary>
    /// Every set goes through CheckButton, so the upload button is interactable only while a
    /// non-empty path is held. An empty or null value shows the placeholder prompt instead of a
    /// name.
    /// </summary>
    public string filePath
    {
        get { return _filePath; }
        set
        {
            if (string.IsNullOrEmpty(value)){
                txtFileName.text = "ВЫБЕРИТЕ ФАЙЛ";
            }
            else
            {
                string fileName = Path.GetFileName(value);
                txtFileName.text = fileName;
                // The name field is overwritten with the file name, so a name typed earlier is
                // lost when a file is picked.
                Name.text = fileName;
            }
            _filePath = value;
            CheckButton();
        }
    }

    [DllImport("user32.dll")]
    static extern void OpenFileDialog();

    private void Update()
    {
        // Each frame checks that the chosen file still exists; a file deleted or moved after
        // picking clears the path and disables the button.
        if (_filePath != "")
        {
            if (!File.Exists(filePath))
            {
                filePath = string.Empty;
            }
        }
    }

    private void OnDisable()
    {
        filePath = "";
    }

    private void OnEnable()
    {
        filePath = "";
        // The list the upload adds to must be the server's, also when the panel opens outside the media screen.
        MediaControlManager.Instance.StartLoadMediaList();
    }

    public void BrowseFile()
    {
        string path="";

        // The dialog offers image and several video extensions. The callback stores the chosen
        // path, and on cancel it leaves the path empty, so the selection is cleared.
        FileBrowser.OpenFilePanel("Выберите изображение", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
        new string[] { "jpg", "jpeg", "png", "mp4", "avi", "3gp", "flv", "mkv", "mov", "vob", "wmv", "webm" }, "Open", (bool canceled, string filePath) => {
            if (canceled)
            {
                Debug.Log("[Open File] Canceled");
                return;
            }
            path = filePath;
            Debug.Log("[Open File] Selected file: " + filePath);
        });

        this.filePath = path;
    }

    public void BrowseImageFile()
    {
        string path = "";

        // Same as BrowseFile, but only image extensions are offered.
        FileBrowser.OpenFilePanel("Выберите изображение", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
            new string[] { "jpg", "jpeg", "png"}, "Open", (bool canceled, string filePath) => {
                if (canceled)
                {
                    Debug.Log("[Open File] Canceled");
                    return;
                }
                path = filePath;
                Debug.Log("[Open File] Selected file: " + filePath);
            });

        this.filePath = path;
    }

    public void CheckButton()
    {
        if (string.IsNullOrEmpty(filePath))
        {
            btn_upload.interactable = false;
            return;
        }

        btn_upload.interactable = true;
    }

    public void StartUpload()
    {
        // The whole file is read into memory before the duplicate check.
        byte[] data = File.ReadAllBytes(filePath);
        string fileName = Path.GetFileName(filePath);
        MediaFileInfo fileInfo = new MediaFileInfo();
        fileInfo.FileName = fileName;
        fileInfo.Name = Name.text;
        fileInfo.LocalPath = Path.GetFullPath(filePath);
        fileInfo.Description = Description.text;
        // Day, month and year without zero padding, joined by slashes.
        fileInfo.Date = $"{System.DateTime.Now.Day}/{System.DateTime.Now.Month}/{System.DateTime.Now.Year}";

        // Duplicates are judged by file name with extension; a match shows the error panel and
        // keeps this panel open.
        if (MediaControlManager.Instance.CheckDuplicate(fileName))
        {
            MediaControlManager.Instance.panelError.Show("Файл с этим именем и расширением уже есть на сервере.");
            return;
        }

        // The progress panel listens before the upload starts, as the answer can come before the call returns.
        MediaControlManager.Instance.OpenUploadProgressPanel(fileName);
        MediaControlManager.Instance.StartUploadMediaFile(fileName, data, fileInfo);
        gameObject.SetActive(false);
    }

    public void StartImageUpload()
    {
        byte[] data = File.ReadAllBytes(filePath);
        string fileName = Path.GetFileName(filePath);
        MediaFileInfo fileInfo = new MediaFileInfo();
        fileInfo.FileName = fileName;
        fileInfo.Name = Name.text;
        fileInfo.LocalPath = Path.GetFullPath(filePath);
        fileInfo.Description = Description.text;
        fileInfo.Date = $"{System.DateTime.Now.Day}/{System.DateTime.Now.Month}/{System.DateTime.Now.Year}";

        if (MediaControlManager.Instance.CheckDuplicate(fileName))
        {
            MediaControlManager.Instance.panelError.Show("Файл с этим именем и расширением уже есть на сервере.");
            return;
        }

        // The progress panel listens before the upload starts, as the answer can come before the call returns.
        MediaControlManager.Instance.OpenUploadProgressPanel(fileName);
        MediaControlManager.Instance.StartUploadMediaFile(fileName, data, fileInfo);
        gameObject.SetActive(false);
        // The image upload also passes the local path to the image view, after the panel is
        // hidden.
        UIImage.Instance.FileDialogResult(fileInfo.LocalPath);
        Debug.Log(fileInfo.LocalPath);
    }
}
