/*
 * Audio player element. A file picker passes the path to a WWW load coroutine, and loadAudio then
 * builds an AudioClip chosen by extension. Ogg, wav and other types come straight from WWW, while
 * mp3 is decoded with NAudio into a created clip. Play and pause swap the two buttons and set the
 * isStop and isPause flags. Update reads those flags to detect playback that has ended and to keep
 * the slider at the current position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using NAudio;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
public class UIPageAudio : UIElement
{
    public Button btnPlay;
    public Button btnPause;
    public Slider slider;
    /// <summary>
    /// Raw bytes of the last loaded file, kept as downloaded.
    /// </summary>
    public byte[] objBytes;
    /// <summary>
    /// isStop stays true until Play, and isPause is set by Pause and cleared by Play. Together they
    /// tell Update whether a silent source has finished.
    /// </summary>
    bool isStop = true;
    bool isPause = false;

    void Update()
    {
        AudioSource audioSource = GetComponent<AudioSource>();

        // Playback that ended on its own, not by pause or an earlier stop, resets the slider and
        // brings back the play button. It is checked before the slider is written from time, which
        // is 0 once the source has stopped.
        if (!audioSource.isPlaying && !isPause && slider.value != 0 && !isStop)
        {
            slider.value = 0;
            isStop = true;
            Debug.Log("Stopped");
            audioSource.Stop();
            btnPlay.gameObject.SetActive(true);
            btnPause.gameObject.SetActive(false);
        }

        if (audioSource.clip)
        {
            // The slider holds position as a fraction, so time 30 of a 120-second clip gives 0.25.
            slider.value = audioSource.time / audioSource.clip.length;
        }
    }

    /// <summary>
    /// Does the reverse of Update: a slider at 0.5 on a 120-second clip seeks to 60 seconds.
    /// </summary>
    public void SetTime()
    {
        AudioSource audioSource = GetComponent<AudioSource>();

        if (audioSource.clip)
        {
            audioSource.time = slider.value * audioSource.clip.length;

        }
    }

    public void uploadFile()
    {
        PygmyMonkey.FileBrowser.FileBrowser.OpenFilePanel("Выберите аудио", Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), new string[] { "mp3", "wav", "ogg" }, "Open",
                        delegate (bool canceled, string filePath)
                        {
                            if (!canceled)
                            {
                                // Slashes become the system's separator before the file is loaded, so the
                                // clip is named after the file alone.
                                FileDialogResult(filePath.Replace('/', Path.DirectorySeparatorChar));
                                Debug.Log("[Open File] Selected file: " + filePath);
                            }
                            else
                            {
                                Debug.Log("[Open File] Canceled");
                            }
                        });
    }
    void FileDialogResult(string path)
    {
        loadNewAudio(path);

    }

    /// <summary>
    /// The clip name gets the random suffix but keeps the extension, and loadAudio picks the
    /// decoder from that extension.
    /// </summary>
    public void loadNewAudio(string path)
    {
        string name = StringUtils.NewName(Path.GetFileName(path));
        StartCoroutine(loadAudioFromCache(name, path));
    }

    public IEnumerator loadAudioFromCache(string fileName, string path)
    {
        path = path.Replace('/', '\\');
        var www = new WWW("file://" + path);

        string extension = Path.GetExtension(path);
        yield return www;

        if (www.error != null)
        {
            Debug.Log("Ошибка загрузки Audio: " + path);
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log("Audio загружен: " + path);
            loadAudio(fileName, www);
        }
        print("loadAudio " + fileName + " " + path + " " + extension);
    }

    /// <summary>
    /// The extension check is exact and case-sensitive, so ".MP3" falls through to the
    /// AudioType.UNKNOWN branch.
    /// </summary>
    public void loadAudio(string fileName, WWW www)
    {
        string extension = System.IO.Path.GetExtension(fileName);
        objBytes = www.bytes;
        AudioSource audioSource = GetComponent<AudioSource>();
        if (extension.Equals(".ogg"))
        {

            audioSource.clip = www.GetAudioClip(false, false, AudioType.VORBIS);
            audioSource.clip.name = fileName;

        }
        else if (extension.Equals(".mp3"))
        {

            MemoryStream stream = new MemoryStream(www.bytes);

            Mp3FileReader reader = new Mp3FileReader(stream);

            SampleChannel sampleChannel = new SampleChannel(reader, false);
            int decodedLength = (int)reader.Length;
            // Clip length in frames: the decoded byte count over the bytes of one frame, a sample
            // for every channel.
            audioSource.clip = AudioClip.Create(fileName, decodedLength / reader.WaveFormat.BlockAlign, reader.WaveFormat.Channels, reader.WaveFormat.SampleRate, false);

            // The buffer holds one second of samples, for example 2 * 44100 = 88200 floats for
            // stereo at 44100 Hz.
            float[] data = new float[reader.WaveFormat.Channels * reader.WaveFormat.SampleRate];
            int offset = 0;
            int count;

            while ((count = sampleChannel.Read(data, 0, data.Length)) > 0)
            {
                // A read may fill only part of the buffer (the last one does); only what it read is written.
                if (count < data.Length)
                    Array.Resize(ref data, count);
                // offset counts samples over all channels, and SetData takes a frame position.
                // After one full stereo second, an offset of 88200 becomes frame 44100.
                audioSource.clip.SetData(data, offset / reader.WaveFormat.Channels);
                offset += count;
            }

            // The reader and stream are disposed only after the whole file has been copied into
            // the clip.
            reader.Dispose();
            stream.Dispose();
        }
        else if (extension.Equals(".wav"))
        {
            audioSource.clip = www.GetAudioClip(false, false, AudioType.WAV);
            audioSource.clip.name = fileName;
        }
        else
        {
            audioSource.clip = www.GetAudioClip(false, false, AudioType.UNKNOWN);
            audioSource.clip.name = fileName;
        }
        Debug.Log(audioSource.clip.loadState);
        // Play becomes usable only once a clip has been assigned.
        btnPlay.interactable = true;
        Debug.Log("audioSource.clip Loaded");
    }


    /// <summary>
    /// Plays only a fully loaded clip. Clearing both flags lets Update treat the next silence as
    /// the end of playback.
    /// </summary>
    public void btnPlay_Click()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        if (audioSource.clip.loadState == AudioDataLoadState.Loaded)
        {
            isPause = false;
            isStop = false;

            audioSource.Play();
            btnPlay.gameObject.SetActive(false);
            btnPause.gameObject.SetActive(true);

        }
    }

    /// <summary>
    /// Acts only while playing. isPause keeps Update from treating the paused source as finished,
    /// and isStop stays false.
    /// </summary>
    public void btnPause_Click()
    {
        AudioSource audioSource = GetComponent<AudioSource>();

        if (audioSource.isPlaying)
        {
            isPause = true;
            audioSource.Pause();
            btnPlay.gameObject.SetActive(true);
            btnPause.gameObject.SetActive(false);
        }        
    }
}
