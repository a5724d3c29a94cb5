/*
 * Shows a preview of the item picked in the media list. A selection builds a server address from
 * the file name and the manager's key. It then either downloads an image into the raw image, or
 * loads a video into the media player and polls it each frame until it is ready. Both paths hide
 * the picture behind a loading label while they wait, and when done they scale the raw image to
 * fit the viewport through Resize. The play and pause buttons work as a pair, one shown at a time,
 * following the player's state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MediaPreviewBox : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last box to wake is the one other code reaches through it.
    /// </summary>
    public static MediaPreviewBox instance;

    public MediaListBox listBox;
    public Text lbl_fileName;
    public Text lbl_loading;
    public RawImage rawImage;
    public RectTransform viewport;

    public MediaPlayerCtrl mediaPlayer;

    public Button btnVolume;
    public Slider sliderVolume;
    public Slider sliderVideo;

    public Button btnPlay;
    public Button btnPause;
    private void Awake()
    {
        instance = this;
        // Wiring happens once in Awake, not in OnEnable, so hiding and showing the pane never adds
        // the handlers twice.
        listBox.SelectionChanged += listBox_OnSelectionChanged;
        sliderVolume.onValueChanged.AddListener(mediaPlayer.SetVolume);
        // The volume button only shows or hides the slider; the slider itself drives the player's
        // volume.
        btnVolume.onClick.AddListener(()=> {
            sliderVolume.gameObject.SetActive(!sliderVolume.gameObject.activeInHierarchy);
        });
    }

    private void OnEnable()
    {
        lbl_fileName.text = "";
        // A load cut off by hiding the pane leaves no loading label to block the rows' clicks.
        lbl_loading.enabled = false;
        rawImage.enabled = true;
        // Clears the size offset left by the last file until a new load measures its media.
        rawImage.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
        btnPlay.gameObject.SetActive(true);
        btnPause.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        // Dropping the texture on hide keeps a reopened pane from showing the last file.
        rawImage.texture = null;
        rawImage.enabled = false;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void listBox_OnSelectionChanged(MediaListBoxItem item)
    {
        lbl_fileName.text = item.fileInfo.FileName;
        mediaPlayer.UnLoad();
        btnPlay.gameObject.SetActive(true);
        btnPause.gameObject.SetActive(false);

        if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING ||
            mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED || 
            mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END)
        {
            mediaPlayer.Stop();
        }

        // The branch is picked by the name's ending alone: "clip.mp4" loads as video and
        // "photo.png" as an image. Any other ending only unloads the player and resets the
        // buttons, and the last image stays in place.
        if (item.fileInfo.FileName.EndsWith("jpg") || item.fileInfo.FileName.EndsWith("png"))
        {
            string path = $"{DataTransfer.AdressServer}/public/files/{MediaControlManager.Instance.Key}/{item.fileInfo.FileName}";
            StartLoadImage(path);
        }
        if (item.fileInfo.FileName.EndsWith("mp4") || item.fileInfo.FileName.EndsWith("avi"))
        {
            string path = $"{DataTransfer.AdressServer}/public/files/{MediaControlManager.Instance.Key}/{item.fileInfo.FileName}";
            StartLoadMovie(path);
        }
    }

    public void StartLoadMovie(string path)
    {
        // Spaces in the address become underscores before the player gets it, as LoadImage also
        // does.
        path = path.Replace(" ", "_");
        mediaPlayer.Load(path);
        StartCoroutine(WaitingForVideoReady());
    }

    IEnumerator WaitingForVideoReady()
    {
        // Draws the texture flipped vertically for video; LoadImage sets the normal rectangle
        // back.
        rawImage.uvRect = new Rect(0, 1, 1, -1);
        lbl_loading.enabled = true;
        rawImage.enabled = false;
        // Polled once per frame; the loop waits for as long as the player stays in any state other
        // than READY or ERROR.
        while (mediaPlayer.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.READY &&
               mediaPlayer.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR)
        {
            yield return null;
        }
        // On error the loading label goes away but nothing plays, and the Play button stays as the
        // selection handler left it.
        if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR)
        {
            lbl_loading.enabled = false;
            rawImage.enabled = true;
            yield break;
        }

        lbl_loading.enabled = false;
        rawImage.enabled = true;
        mediaPlayer.Play();
        btnPlay.gameObject.SetActive(false);
        btnPause.gameObject.SetActive(true);
        // The size is read only once the player has reached READY.
        Resize(mediaPlayer.GetVideoWidth(), mediaPlayer.GetVideoHeight());
    }

    public void StartLoadImage(string path)
    {
        StartCoroutine(LoadImage(path));
    }

    IEnumerator LoadImage(string path)
    {
        rawImage.uvRect = new Rect(0, 0, 1, 1);
        path = path.Replace(" ", "_");
        WWW www = new WWW(path);
        lbl_loading.enabled = true;
        rawImage.enabled = false;
        // Waits for the download to finish; a failed download leaves the previous texture shown,
        // since only the success branch replaces it.
        yield return www;

        lbl_loading.enabled = false;
        rawImage.enabled = true;

        if (www.error == null)
        {
            Texture2D texture = www.texture;
            // The texture of the image shown before is released, as each load makes a new one.
            Destroy(rawImage.texture);
            rawImage.texture = texture;
            Resize(texture.width, texture.height);
        }
    }

    private void Resize(int nWidth, int nHeight)
    {
        RectTransform rt = rawImage.GetComponent<RectTransform>();

        int width, height;
        // The smaller of the two scale factors is used, so the media fits inside the viewport and
        // keeps its aspect ratio. Example: a 800 by 600 viewport and a 1600 by 900 image give rx
        // 0.5 and ry about 0.667. Since rx is not greater, the size becomes 800 by 450, then 798
        // by 448 after the two-unit trim.
        float rx = viewport.rect.size.x / nWidth;
        float ry = viewport.rect.size.y / nHeight;

        if (rx > ry)
        {
            width = Mathf.RoundToInt(nWidth * ry);
            height = Mathf.RoundToInt(nHeight * ry);
        }
        else
        {
            width = Mathf.RoundToInt(nWidth * rx);
            height = Mathf.RoundToInt(nHeight * rx);
        }

        rt.sizeDelta = new Vector2(width-2, height-2);
    }

    public void btnPlay_CLick()
    {
        // Play works from STOPPED, PAUSED, END and READY; clicks in any other state, such as
        // during loading, do nothing.
        if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.STOPPED ||
            mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED || 
            mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END || 
            mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY)
        {
            mediaPlayer.Play();
            btnPlay.gameObject.SetActive(false);
            btnPause.gameObject.SetActive(true);
        }
    }

    public void btnPause_Click()
    {
        // Pause acts only while PLAYING, so the buttons never swap without the player changing
        // state.
        if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
        {
            mediaPlayer.Pause();
            btnPlay.gameObject.SetActive(true);
            btnPause.gameObject.SetActive(false);
        }
    }

}
