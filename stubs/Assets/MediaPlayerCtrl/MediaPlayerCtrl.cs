// Stand-in for the MediaPlayerCtrl video player asset: no decoding; Load/Play/Pause/Stop/UnLoad move its state, seek and volume are kept.
using System;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

    // Nothing is decoded, so a loaded video reports this frame size and a blank texture.
    const int FrameWidth = 1280, FrameHeight = 720;

    public event Action OnVideoFirstFrameReady;

    MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
    string url;
    bool loading, firstFrameShown;
    float seek, volume = 1f;
    Texture2D texture;

    // The stream opens on the next frame: READY for an http(s) address or an existing file, else ERROR.
    public void Load(string path)
    {
        UnLoad();
        url = path;
        loading = true;
    }

    void Update()
    {
        if (!loading) return;
        loading = false;
        bool remote = url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        string file = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
        state = remote || System.IO.File.Exists(file) ? MEDIAPLAYER_STATE.READY : MEDIAPLAYER_STATE.ERROR;
        if (state == MEDIAPLAYER_STATE.READY) texture = new Texture2D(FrameWidth, FrameHeight);
    }

    public void Play()
    {
        if (state == MEDIAPLAYER_STATE.NOT_READY || state == MEDIAPLAYER_STATE.ERROR) return;
        if (state == MEDIAPLAYER_STATE.END) seek = 0;
        state = MEDIAPLAYER_STATE.PLAYING;
        if (!firstFrameShown) { firstFrameShown = true; OnVideoFirstFrameReady?.Invoke(); }
    }

    public void Pause()
    {
        if (state == MEDIAPLAYER_STATE.PLAYING) state = MEDIAPLAYER_STATE.PAUSED;
    }

    public void Stop()
    {
        if (state == MEDIAPLAYER_STATE.PLAYING || state == MEDIAPLAYER_STATE.PAUSED || state == MEDIAPLAYER_STATE.END)
        {
            state = MEDIAPLAYER_STATE.STOPPED;
            seek = 0;
        }
    }

    public void UnLoad()
    {
        state = MEDIAPLAYER_STATE.NOT_READY;
        url = null;
        loading = firstFrameShown = false;
        seek = 0;
        texture = null;
    }

    public MEDIAPLAYER_STATE GetCurrentState() => state;
    public Texture2D GetVideoTexture() => texture;
    public int GetVideoWidth() => texture != null ? FrameWidth : 0;
    public int GetVideoHeight() => texture != null ? FrameHeight : 0;
    public float GetSeekBarValue() => seek;
    public void SetSeekBarValue(float value) => seek = Math.Max(0f, Math.Min(1f, value));
    public void SetVolume(float value) => volume = value;
}
