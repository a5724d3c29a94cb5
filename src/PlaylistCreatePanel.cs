/*
 * Dialog for a new playlist: checks the typed name, then adds an empty playlist to the manager and
 * closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlaylistCreatePanel : MonoBehaviour
{
    public Text lbl_error;
    public Button btnOk;

    public InputField inputName;

    private void Awake()
    {
        // The click handler is attached in code.
        btnOk.onClick.AddListener(btnOk_Click);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void btnOk_Click()
    {
        // An empty name shows an error and keeps the dialog open; a name made only of spaces
        // passes.
        if (string.IsNullOrEmpty(inputName.text))
        {
            lbl_error.gameObject.SetActive(true);
            lbl_error.text = "Укажите название!";
            return;
        }

        // Names are compared exactly, so a name differing only in case counts as new.
        foreach (var item in MediaControlManager.Instance.playlists)
        {
            if (item.Name == inputName.text)
            {
                lbl_error.gameObject.SetActive(true);
                lbl_error.text = "Плейлист с таким названием уже есть!";
                return;
            }
        }

        Playlist p = new Playlist(inputName.text, new List<string>(), new List<int>());
        MediaControlManager.Instance.AddPlaylist(p);

        gameObject.SetActive(false);
    }
}
