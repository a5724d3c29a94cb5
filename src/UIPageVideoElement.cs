/*
 * Plays a server-hosted mp4 or avi file, shows a jpg or png image, or streams a YouTube video
 * inside a RawImage that is sized to fit the viewport. Setting VideoLink raises VideoLinkChanged,
 * and its handler, attached in Awake, picks the source from IsYoutubeVideo and the link's ending,
 * stops the MediaPlayerCtrl and starts a loading coroutine. OnEnable repeats the same choice with
 * the stored link. The coroutines show lbl_loading while they wait, then reveal the RawImage and
 * call Resize with the media's pixel size. Update hides the edit and remove buttons during
 * playback, and the play and pause buttons swap visibility as playback starts and pauses.
 */
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
using YouTube_Downloader;
using UnityEngine.UI;

public class UIPageVideoElement : MonoBehaviour
{
    public bool IsYoutubeVideo;
    public string videoLink;

    public UIPageVideoElementEditing editingWindow;

    /// <summary>
    /// Raised by the VideoLink setter with the new link. Awake subscribes OnVideoLinkChanged.
    /// </summary>
    public event KeyHandler VideoLinkChanged;

    public Text lbl_loading;
    public RawImage rawImage;
    public RectTransform viewport;
    public MediaPlayerCtrl mediaPlayer;

    public Button btnVolume;
    public Slider sliderVolume;
    public Slider sliderVideo;
    public Button btnPlay;
    public Button btnPause;

    public Button btn_OpenEditWindow;
    public Button btn_RemoveUIElement;

    /// <summary>
    /// The setter invokes VideoLinkChanged directly. Once Awake has subscribed, every assignment
    /// reloads the media, even an assignment of the same value.
    /// </summary>
    public string VideoLink
    {
        get
        {
            return videoLink;
        }
        set
        {
            videoLink = value;
            VideoLinkChanged(value);
        }
    }

    void Awake()
    {
        // Slider values feed straight into the player's volume. The volume button only toggles the
        // slider's visibility.
        sliderVolume.onValueChanged.AddListener(mediaPlayer.SetVolume);
        btnVolume.onClick.AddListener(() =>
        {
            sliderVolume.gameObject.SetActive(!sliderVolume.gameObject.activeInHierarchy);
        });

        VideoLinkChanged += OnVideoLinkChanged;
        btn_OpenEditWindow.onClick.AddListener(btn_OpenEditWindow_Click);
        btn_RemoveUIElement.onClick.AddListener(btn_RemoveUIElement_Click);
        // The video texture is assigned on the first-frame event. Until then the RawImage keeps
        // the black texture set in WaitingForVideoReady.
        mediaPlayer.OnVideoFirstFrameReady += MediaPlayer_OnVideoFirstFrameReady;
        btnPlay.onClick.AddListener(btnPlay_Click);
        btnPause.onClick.AddListener(btnPause_Click);
    }

    void MediaPlayer_OnVideoFirstFrameReady()
    {
        rawImage.texture = mediaPlayer.GetVideoTexture();
    }

    void OnVideoLinkChanged(string link)
    {
        // For server files, any playing, paused or finished playback is stopped first. Links
        // ending in "jpg" or "png" unload the player and load an image, and links ending in "mp4"
        // or "avi" load as a movie. Any other ending, including upper-case ones such as "JPG",
        // loads nothing. The URL is built as server/public/files/key/link. For example, "a b.mp4"
        // becomes ".../public/files/<key>/a b.mp4", and later "a_b.mp4" once the loader replaces
        // spaces.
        if (!IsYoutubeVideo && VideoLink != "")
        {
            if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING ||
                mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED ||
                mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END)
            {
                mediaPlayer.Stop();
            }
            if (VideoLink.EndsWith("jpg") || VideoLink.EndsWith("png"))
            {
                mediaPlayer.UnLoad();
                string path = string.Format("{0}/public/files/{1}/{2}", DataTransfer.AdressServer, MediaControlManager.Instance.Key, VideoLink);

                StartLoadImage(path);
            }
            else if (VideoLink.EndsWith("mp4") || VideoLink.EndsWith("avi"))
            {
                string path = string.Format("{0}/public/files/{1}/{2}", DataTransfer.AdressServer, MediaControlManager.Instance.Key, VideoLink);

                StartLoadMovie(path);
            }
        }
        else if (IsYoutubeVideo && VideoLink != "")
        {
            if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING ||
                mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED ||
                mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END)
            {
                mediaPlayer.Stop();
            }

            mediaPlayer.UnLoad();

            // Heights are tried in the order 720, 480, 360, 240 by Dimension.y. The first list
            // entry with that exact height is used.
            List<YouTubeVideoQuality> qualities = YouTubeDownloader.GetYouTubeVideoUrls(VideoLink);
            YouTubeVideoQuality video = qualities.Find(info => info.Dimension.y == 720);
            if (video == null)
            {
                video = qualities.Find(info => info.Dimension.y == 480);
            }
            if (video == null)
            {
                video = qualities.Find(info => info.Dimension.y == 360);
            }
            if (video == null)
            {
                video = qualities.Find(info => info.Dimension.y == 240);
            }
            StartLoadMovie(video.DownloadUrl);
        }
    }

    void OnEnable()
    {
        rawImage.enabled = true;
        // A zero size keeps the image collapsed until Resize sets a fitted size after loading.
        rawImage.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
        btnPlay.gameObject.SetActive(true);
        btnPause.gameObject.SetActive(false);

        // Uses the same source selection as OnVideoLinkChanged, except that the image branch
        // doesn't unload the player first.
        if (!IsYoutubeVideo && VideoLink != "")
        {
            if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING ||
                mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED ||
                mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END)
            {
                mediaPlayer.Stop();
            }
            if (VideoLink.EndsWith("jpg") || VideoLink.EndsWith("png"))
            {
                string path = string.Format("{0}/public/files/{1}/{2}", DataTransfer.AdressServer, MediaControlManager.Instance.Key, VideoLink);

                StartLoadImage(path);
            }
            else if (VideoLink.EndsWith("mp4") || VideoLink.EndsWith("avi"))
            {
                string path = string.Format("{0}/public/files/{1}/{2}", DataTransfer.AdressServer, MediaControlManager.Instance.Key, VideoLink);

                StartLoadMovie(path);
            }
        }
        else if (IsYoutubeVideo && VideoLink != "")
        {
            if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING ||
                mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED ||
                mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END)
            {
                mediaPlayer.Stop();
            }

            mediaPlayer.UnLoad();

            List<YouTubeVideoQuality> qualities = YouTubeDownloader.GetYouTubeVideoUrls(VideoLink);
            YouTubeVideoQuality video = qualities.Find(info => info.Dimension.y == 720);
            if (video == null)
            {
                video = qualities.Find(info => info.Dimension.y == 480);
            }
            if (video == null)
            {
                video = qualities.Find(info => info.Dimension.y == 360);
            }
            if (video == null)
            {
                video = qualities.Find(info => info.Dimension.y == 240);
            }
            StartLoadMovie(video.DownloadUrl);
        }
    }

    void OnDisable()
    {
        // Clears the texture and unloads the player, so a later OnEnable starts from an empty
        // state. The play and pause buttons return to their idle pair.
        rawImage.texture = null;
        rawImage.enabled = false;

        if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING ||
                mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED ||
                mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END)
        {
            mediaPlayer.Stop();
        }

        mediaPlayer.UnLoad();
        btnPlay.gameObject.SetActive(true);
        btnPause.gameObject.SetActive(false);
    }

    void Update()
    {
        // Checked every frame. Edit and remove are hidden only in the PLAYING state and reappear
        // in any other state.
        if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
        {
            btn_OpenEditWindow.gameObject.SetActive(false);
            btn_RemoveUIElement.gameObject.SetActive(false);
        }
        else
        {
            btn_OpenEditWindow.gameObject.SetActive(true);
            btn_RemoveUIElement.gameObject.SetActive(true);
        }
    }

    public void StartLoadMovie(string path)
    {
        // Spaces become underscores before loading, so "a b.mp4" is requested as "a_b.mp4". This
        // also applies to YouTube download URLs.
        path = path.Replace(" ", "_");
        mediaPlayer.Load(path);

        StartCoroutine(WaitingForVideoReady());
    }

    IEnumerator WaitingForVideoReady()
    {
        // A uvRect that starts at y 1 with height -1 flips the video texture vertically. LoadImage
        // restores the normal 0,0,1,1 rect.
        rawImage.texture = Texture2D.blackTexture;
        rawImage.uvRect = new Rect(0f, 1f, 1f, -1f);
        lbl_loading.enabled = true;
        rawImage.enabled = false;

        // Polls once per frame until the player reports READY or ERROR. On ERROR the label is
        // hidden and the RawImage is re-enabled, but Resize isn't called, so the image keeps its
        // previous size.
        while (mediaPlayer.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.READY &&
               mediaPlayer.GetCurrentState() != MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR)
        {
            yield return null;
        }

        if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR)
        {
            lbl_loading.enabled = false;
            rawImage.enabled = true;
            yield break;
        }

        lbl_loading.enabled = false;
        rawImage.enabled = true;
        btnPlay.gameObject.SetActive(true);
        btnPause.gameObject.SetActive(false);

        Resize(mediaPlayer.GetVideoWidth(), mediaPlayer.GetVideoHeight());
    }

    public void StartLoadImage(string path)
    {
        StartCoroutine(LoadImage(path));
    }
    /// <summary>
    /// A space-free link is requested unchanged. On a download error the label is hidden and the
    /// RawImage shows whatever texture it already had, with no resize.
    /// </summary>
    IEnumerator LoadImage(string path)
    {
        rawImage.uvRect = new Rect(0, 0, 1, 1);
        path = path.Replace(" ", "_");

        WWW www = new WWW(path);
        lbl_loading.enabled = true;
        rawImage.enabled = false;
        yield return www;

        lbl_loading.enabled = false;
        rawImage.enabled = true;
        if (www.error == null)
        {
            Texture2D texture = www.texture;
            rawImage.texture = texture;

            Resize(texture.width, texture.height);
        }
    }

    /// <summary>
    /// Scales the media uniformly to match one viewport side. In a portrait viewport, a landscape
    /// source matches the width and a portrait or square source matches the height. In a landscape
    /// or square viewport, a landscape source matches the height and any other source matches the
    /// width. The percentage is the scale factor times 100. Example: viewport 400x800 and video
    /// 1280x720 give percentage 400*100/1280 = 31.25, so width = 12.8*31.25 = 400 and height =
    /// 7.2*31.25 = 225.
    /// </summary>
    private void Resize(int nWidth, int nHeight)
    {
        RectTransform rectTransform = rawImage.GetComponent<RectTransform>();
        int width;
        int height;
        if (viewport.rect.height > viewport.rect.width)
        {
            if (nWidth > nHeight)
            {
                float percentage = viewport.rect.width * 100 / nWidth;
                width = Mathf.RoundToInt((nWidth / 100f) * percentage);
                height = Mathf.RoundToInt((nHeight / 100f) * percentage);
            }
            else
            {
                float percentage = viewport.rect.height * 100 / nHeight;
                width = Mathf.RoundToInt((nWidth / 100f) * percentage);
                height = Mathf.RoundToInt((nHeight / 100f) * percentage);
            }
        }
        else if (nWidth > nHeight)
        {
            float percentage = viewport.rect.height * 100 / nHeight;
            width = Mathf.RoundToInt((nWidth / 100f) * percentage);
            height = Mathf.RoundToInt((nHeight / 100f) * percentage);
        }
        else
        {
            float percentage = viewport.rect.width * 100 / nWidth;
            width = Mathf.RoundToInt((nWidth / 100f) * percentage);
            height = Mathf.RoundToInt((nHeight / 100f) * percentage);
        }

        rectTransform.sizeDelta = new Vector2(width, height);
    }

    /// <summary>
    /// Play is allowed only from STOPPED, PAUSED, END or READY. In any other state the click does
    /// nothing, and the buttons keep their current visibility.
    /// </summary>
    public void btnPlay_Click()
    {
        if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.STOPPED
            || mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED
            || mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END
            || mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY
            )
        {
            mediaPlayer.Play();
            btnPlay.gameObject.SetActive(false);
            btnPause.gameObject.SetActive(true);
        }
    }

    public void btnPause_Click()
    {
        // Pause only acts during playback. Otherwise the buttons stay as they are.
        if (mediaPlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
        {
            mediaPlayer.Pause();
            btnPlay.gameObject.SetActive(true);
            btnPause.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hands this element to the shared editing window held by EditContent.instance.
    /// </summary>
    public void btn_OpenEditWindow_Click()
    {
        EditContent.instance.uiPageVideoElementEditing.Open(this);
    }
    /// <summary>
    /// Removal goes through the UIElement component on this GameObject.
    /// </summary>
    public void btn_RemoveUIElement_Click()
    {
        GetComponent<UIElement>().Delete();
    }
}
