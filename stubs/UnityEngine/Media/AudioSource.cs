// Stand-in for Unity's UnityEngine.AudioSource: no sound; the play position runs with the frame clock and stops at the clip end unless looping.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        /// <summary>
        /// Volume and mute are only stored, because nothing is heard here, while Unity plays the
        /// clip at this volume unless muted.
        /// </summary>
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [NonSerialized] bool playing, paused, hooked;
        [NonSerialized] double position;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { if (!ReferenceEquals(m_Clip, value)) { Stop(); m_Clip = value; } }
        }

        public float volume { get { return m_Volume; } set { m_Volume = Math.Min(Math.Max(value, 0f), 1f); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool isPlaying { get { return playing; } }

        public float time
        {
            get { return clip != null && clip.frequency > 0 ? (float)(position / clip.frequency) : 0f; }
            set { if (clip != null) position = Math.Min(Math.Max(value, 0f) * (double)clip.frequency, clip.samples); }
        }

        public int timeSamples
        {
            get { return (int)position; }
            set { if (clip != null) position = Math.Min(Math.Max(value, 0), clip.samples); }
        }

        // Play resumes a paused source and restarts a playing one.
        public void Play()
        {
            if (clip == null) return;
            if (playing) position = 0;
            playing = true;
            paused = false;
            Hook();
        }

        public void Pause()
        {
            if (!playing) return;
            playing = false;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            playing = true;
            Hook();
        }

        public void Stop()
        {
            playing = paused = false;
            position = 0;
        }

        void Hook()
        {
            if (hooked) return;
            hooked = true;
            EngineLoop.FrameEnded += Advance;
        }

        void Advance()
        {
            if (this == null || !playing || clip == null)
            {
                EngineLoop.FrameEnded -= Advance;
                hooked = false;
                if (this != null && playing) Stop();
                return;
            }
            if (!isActiveAndEnabled) { Stop(); return; }
            // The position advances by scaled frame time, so Time.timeScale slows or halts
            // playback here, unlike Unity, where audio keeps playing in real time whatever the
            // timeScale.
            position += Time.deltaTime * (double)clip.frequency;
            if (position >= clip.samples)
            {
                if (loop && clip.samples > 0) position %= clip.samples;
                else Stop();
            }
        }
    }
}
