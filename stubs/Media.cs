// Stand-in for the Unity engine's media and download types (UnityEngine): audio sources and clips,
// fonts, text assets, textures and WWW. No sound is played and nothing is rendered; WWW reads local
// files only (a file:// URL or a path), since the game's servers are not here. NAudio.Core decodes WAV
// and SixLabors.ImageSharp encodes JPEG.
using System;
using System.IO;
using System.Text;
using NAudio.Wave;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine {
    /// <summary>Plays nothing: it records the clip, the loop flag and that it plays.</summary>
    public class AudioSource : Component {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }
    }

    /// <summary>Interleaved float samples.</summary>
    public class AudioClip : Object {
        float[] data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        }

        public bool SetData(float[] data, int offsetSamples) {
            Array.Copy(data, 0, this.data, offsetSamples * channels, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }

        public bool GetData(float[] data, int offsetSamples) {
            Array.Copy(this.data, offsetSamples * channels, data, 0, Math.Min(data.Length, this.data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class Font : Object {
    }

    public class TextAsset : Object {
        readonly string text;

        public TextAsset(string text) {
            this.text = text;
        }

        public byte[] bytes {
            get { return Encoding.UTF8.GetBytes(text); }
        }
    }

    /// <summary>Blank pixels of the given size.</summary>
    public class Texture2D : Object {
        readonly int width, height;

        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
        }

        public byte[] EncodeToJPG() {
            using (Image<Rgba32> image = new Image<Rgba32>(width, height)) {
                MemoryStream stream = new MemoryStream();
                image.SaveAsJpeg(stream);
                return stream.ToArray();
            }
        }
    }

    /// <summary>Reads a local file at once, so the download is done when the object is made.</summary>
    public class WWW {
        public byte[] bytes { get; private set; }

        public WWW(string url) {
            bytes = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
        }

        public string text {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>Decodes the downloaded WAV bytes.</summary>
        public AudioClip GetAudioClip() {
            using (WaveFileReader reader = new WaveFileReader(new MemoryStream(bytes))) {
                float[] data = new float[reader.SampleCount * reader.WaveFormat.Channels];
                reader.ToSampleProvider().Read(data);
                AudioClip clip = AudioClip.Create("download", (int)reader.SampleCount, reader.WaveFormat.Channels, reader.WaveFormat.SampleRate, false);
                clip.SetData(data, 0);
                return clip;
            }
        }
    }
}
