// Stand-in for SavWav, an outside helper that no registry serves: it saves an AudioClip as a WAV file.
// Written from its one caller; NAudio.Core's writer does the encoding, as 16-bit PCM.
using NAudio.Wave;
using UnityEngine;

public static class SavWav {
    public static void Save(string filename, AudioClip clip) {
        float[] data = new float[clip.samples * clip.channels];
        clip.GetData(data, 0);
        using (WaveFileWriter writer = new WaveFileWriter(filename, new WaveFormat(clip.frequency, 16, clip.channels))) {
            writer.WriteSamples(data, 0, data.Length);
        }
    }
}
