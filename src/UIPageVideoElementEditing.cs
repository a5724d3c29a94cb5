/*
 * Edits which video a page element plays, either a file from the media manager's list or a YouTube
 * link. Open fills both controls from the element and from the manager's mediaFiles, and Save
 * writes the choice back and hides the panel. The type dropdown's index picks the mode: 0 shows
 * the file panel and 1 shows the YouTube panel. The new-file button asks the manager to open its
 * upload panel. When the manager's NetDone event reports a successful upload, the new name is
 * appended and selected, so it can be saved straight away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPageVideoElementEditing : MonoBehaviour {
    public UIPageVideoElement uiPageVideoElement;
    public Dropdown dropdown_Type;
    public Dropdown dropdown_MyFiles;
    public Button btn_Save;
    public Button btn_NewFile;
    public InputField in_YoutubeLink;
    public RectTransform panel_MyFiles;
    public RectTransform panel_Youtube;

    void Awake() {
        dropdown_Type.onValueChanged.AddListener(On_dropdown_Type_ValueChanged);
        btn_Save.onClick.AddListener(btn_Save_Click);
        // Subscribed in Awake, so uploads reported while the panel is hidden still reach the list;
        // Open rebuilds the list from mediaFiles anyway.
        Singleton<MediaControlManager>.Instance.NetDone += Instance_NetDone;
        btn_NewFile.onClick.AddListener(btn_NewFile_Click);
    }

    private void Instance_NetDone(NetHandleData data)
    {
        // Failed operations, non-file events and every stage other than Upload are ignored.
        if (data.isFail) return;

        if(data.type == NetHandleData.Type.File)
        {
            switch(data.stage)
            {
                case NetHandleData.Stage.Upload:
                    dropdown_MyFiles.AddOptions(new List<string> { data.fileInfo.FileName });
                    // The last index is the option just appended; with three files listed before
                    // the upload, the value becomes 3.
                    dropdown_MyFiles.value = dropdown_MyFiles.options.Count - 1;
                    break;
                default:
                    break;
            }
        }
    }

    // Use this for initialization
    void OnEnable() {
    }
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }
    void On_dropdown_Type_ValueChanged(int value) {
        // Any value other than 0 or 1 hides both panels.
        panel_MyFiles.gameObject.SetActive(value == 0);
        panel_Youtube.gameObject.SetActive(value == 1);
    }

    public void Open(UIPageVideoElement _uiPageVideoElement) {
        gameObject.SetActive(true);

        uiPageVideoElement = _uiPageVideoElement;

        // Cleared first so that opening the panel again does not list the same names twice.
        dropdown_MyFiles.ClearOptions();


        // Changing value fires onValueChanged, which toggles the panels; if the value is already
        // the same, no event fires and the panels keep their last state.
        dropdown_Type.value = _uiPageVideoElement.IsYoutubeVideo ? 1 : 0;

        in_YoutubeLink.text = _uiPageVideoElement.VideoLink;

        var myOptions  = new List<string>();

        foreach (var mediaFile in Singleton<MediaControlManager>.Instance.mediaFiles)
        {
            myOptions.Add(mediaFile.FileName);
        }

        dropdown_MyFiles.AddOptions(myOptions);


        // Finds the file whose name equals the stored link; if none matches, the dropdown's
        // selection is left as it is.
        if (_uiPageVideoElement.VideoLink != "" && _uiPageVideoElement.IsYoutubeVideo == false) {
            int index = 0;
            foreach (var item in dropdown_MyFiles.options)
            {
                if (item.text == _uiPageVideoElement.VideoLink)
                {
                    dropdown_MyFiles.value = index;
                    break;
                }
                index++;
            }
        }
        
        
    }

    public void btn_Save_Click() {
        // Index 1 means YouTube, and the typed link is saved exactly as entered.
        if (dropdown_Type.value == 1) {
            uiPageVideoElement.IsYoutubeVideo = true;
            uiPageVideoElement.VideoLink = in_YoutubeLink.text;
        }
        else if (dropdown_MyFiles.options.Count > 0) {
            // Reached only with an uploaded file listed; with none, the element is left as it was.
            uiPageVideoElement.IsYoutubeVideo = false;
            // The selected option's text, a file name, becomes the link, matching how Open looks
            // the file up by name.
            uiPageVideoElement.VideoLink = dropdown_MyFiles.options[dropdown_MyFiles.value].text;
        }
        gameObject.SetActive(false);
    }


    public void btn_NewFile_Click()
    {
        Singleton<MediaControlManager>.Instance.OpenPanelUploadFile();
    }
}
