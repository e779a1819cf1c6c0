// Stand-in for the XNA Framework 3.1 host: XACT audio. Each bank opens its file, which must exist;
// nothing is heard, and every cue started is recorded for the frame line.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored }

    internal static class AudioFile
    {
        /// <summary>
        /// Paths are relative to the program's folder and may use '\'.
        /// </summary>
        internal static void Open(string path)
        {
            using (File.OpenRead(Path.Combine(AppContext.BaseDirectory, path.Replace('\\', '/'))))
            {
            }
        }
    }

    public class AudioCategory
    {
        public void SetVolume(float volume) { }
    }

    public class AudioEngine : IDisposable
    {
        public AudioEngine(string settingsFile) { AudioFile.Open(settingsFile); }

        public AudioCategory GetCategory(string name) { return new AudioCategory(); }
        public void Update() { }
        public void Dispose() { }
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { AudioFile.Open(nonStreamingWaveBankFilename); }
        public WaveBank(AudioEngine audioEngine, string streamingWaveBankFilename, int offset, short packetsize) { AudioFile.Open(streamingWaveBankFilename); }

        public void Dispose() { }
    }

    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename) { AudioFile.Open(filename); }

        public Cue GetCue(string name) { return new Cue(name); }
        public void PlayCue(string name) { GetCue(name).Play(); }
        public void Dispose() { }
    }

    public class Cue : IDisposable
    {
        internal Cue(string name) { Name = name; }

        public string Name { get; private set; }

        public void Play() { Host.PlaySound(Name); }
        public void Pause() { }
        public void Resume() { }
        public void Stop(AudioStopOptions options) { }
        public void Dispose() { }
    }
}
