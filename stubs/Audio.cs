// Stand-in for XACT audio in XNA 3.1 (Microsoft.Xna.Framework.Audio): the engine, wave bank and
// sound bank files must exist, but nothing is audible. The cues played and the category volumes
// set are recorded for tests, and printed while Game.Run drives the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate,
    }

    public class AudioEngine
    {
        static readonly List<string> cuesPlayed = new List<string>();
        static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

        public AudioEngine(string settingsFile)
        {
            OpenFile(settingsFile);
        }

        /// <summary>
        /// The names of the cues played, in order.
        /// </summary>
        public static List<string> CuesPlayed
        {
            get { return cuesPlayed; }
        }

        /// <summary>
        /// The last volume set on each category, by category name.
        /// </summary>
        public static Dictionary<string, float> Volumes
        {
            get { return volumes; }
        }

        public AudioCategory GetCategory(string name)
        {
            return new AudioCategory(name);
        }

        public void Update()
        {
        }

        /// <summary>
        /// A relative name is resolved against the program's folder; a missing file throws.
        /// </summary>
        internal static void OpenFile(string name)
        {
            File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name)).Dispose();
        }

        internal static void Record(string cueName)
        {
            lock (cuesPlayed)
            {
                cuesPlayed.Add(cueName);
            }
            if (Game.printing)
            {
                Console.WriteLine("sound: " + cueName);
            }
        }

        internal static void Record(string category, float volume)
        {
            lock (volumes)
            {
                volumes[category] = volume;
            }
            if (Game.printing)
            {
                Console.WriteLine("volume: " + category + " " + volume.ToString(CultureInfo.InvariantCulture));
            }
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string filename)
        {
            AudioEngine.OpenFile(filename);
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            AudioEngine.OpenFile(filename);
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }

        public void PlayCue(string name)
        {
            AudioEngine.Record(name);
        }
    }

    public class Cue
    {
        readonly string name;
        bool playing;

        internal Cue(string name)
        {
            this.name = name;
        }

        public bool IsPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
            AudioEngine.Record(name);
        }

        public void Stop(AudioStopOptions options)
        {
            playing = false;
        }
    }

    public struct AudioCategory
    {
        readonly string name;

        internal AudioCategory(string name)
        {
            this.name = name;
        }

        public void SetVolume(float volume)
        {
            AudioEngine.Record(name, volume);
        }
    }
}
