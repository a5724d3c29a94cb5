// Stand-in for Unity's UnityEngine.AudioClip: keeps interleaved float samples; WAV is decoded here, OGG through NVorbis.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, VORBIS = 14, WAV = 20 }

    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public sealed class AudioClip : Object
    {
        float[] data = new float[0];

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public AudioDataLoadState loadState { get; private set; }

        AudioClip() { loadState = AudioDataLoadState.Loaded; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0)
                throw new ArgumentException("Length of created clip, channels and frequency must be larger than 0");
            // The stream flag is ignored; all samples are kept in memory at once, unlike a
            // streamed clip in Unity.
            return Make(name, channels, frequency, new float[lengthSamples * channels]);
        }

        static AudioClip Make(string name, int channels, int frequency, float[] data)
        {
            return new AudioClip { name = name, channels = channels, frequency = frequency, data = data, samples = data.Length / channels };
        }

        // offsetSamples counts frames (one sample per channel); data runs past the end wrap to the start, as in Unity.
        public bool SetData(float[] data, int offsetSamples)
        {
            if (this.data.Length == 0 || offsetSamples < 0) return false;
            for (int i = 0; i < data.Length; i++) this.data[(offsetSamples * channels + i) % this.data.Length] = data[i];
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            if (this.data.Length == 0 || offsetSamples < 0) return false;
            for (int i = 0; i < data.Length; i++) data[i] = this.data[(offsetSamples * channels + i) % this.data.Length];
            return true;
        }

        // Decodes downloaded bytes; the format is recognised from the data, MP3 and unknown data fail as on Unity desktop.
        internal static AudioClip Decode(byte[] bytes, AudioType type)
        {
            AudioClip clip = null;
            try
            {
                string magic = bytes.Length >= 4 ? Encoding.ASCII.GetString(bytes, 0, 4) : "";
                if (magic == "RIFF") clip = FromWav(bytes);
                else if (magic == "OggS") clip = FromOgg(bytes);
            }
            catch (Exception) { clip = null; }
            if (clip != null) return clip;
            Debug.LogError("Error: Cannot create FMOD::Sound instance for clip \"\" (FMOD error: Unsupported file or audio format. )");
            clip = new AudioClip { channels = 1, frequency = 44100, loadState = AudioDataLoadState.Failed };
            return clip;
        }

        static AudioClip FromWav(byte[] b)
        {
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return null;
            int pos = 12, format = 0, ch = 0, rate = 0, bits = 0;
            while (pos + 8 <= b.Length)
            {
                string id = Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4), body = pos + 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToUInt16(b, body);
                    ch = BitConverter.ToUInt16(b, body + 2);
                    rate = BitConverter.ToInt32(b, body + 4);
                    bits = BitConverter.ToUInt16(b, body + 14);
                    if (format == 0xFFFE && size >= 26) format = BitConverter.ToUInt16(b, body + 24);
                }
                else if (id == "data")
                {
                    if (ch <= 0 || rate <= 0 || (format != 1 && format != 3) || bits % 8 != 0 || bits == 0) return null;
                    if (size < 0 || body + size > b.Length) size = b.Length - body;
                    int step = bits / 8, n = size / step / ch * ch;
                    var s = new float[n];
                    for (int i = 0; i < n; i++)
                    {
                        int o = body + i * step;
                        if (format == 3) s[i] = bits == 64 ? (float)BitConverter.ToDouble(b, o) : BitConverter.ToSingle(b, o);
                        else if (bits == 8) s[i] = (b[o] - 128) / 128f;
                        else if (bits == 16) s[i] = BitConverter.ToInt16(b, o) / 32768f;
                        else if (bits == 24) s[i] = ((b[o] << 8 | b[o + 1] << 16 | b[o + 2] << 24) >> 8) / 8388608f;
                        else s[i] = BitConverter.ToInt32(b, o) / 2147483648f;
                    }
                    return Make("", ch, rate, s);
                }
                pos = body + size + (size & 1);
            }
            return null;
        }

        static AudioClip FromOgg(byte[] b)
        {
            using (var reader = new NVorbis.VorbisReader(new MemoryStream(b), true))
            {
                var all = new List<float>((int)Math.Max(0, Math.Min(reader.TotalSamples * reader.Channels, 1 << 26)));
                var buffer = new float[reader.Channels * 4096];
                int n;
                while ((n = reader.ReadSamples(buffer, 0, buffer.Length)) > 0)
                    for (int i = 0; i < n; i++) all.Add(buffer[i]);
                return Make("", reader.Channels, reader.SampleRate, all.ToArray());
            }
        }
    }
}
