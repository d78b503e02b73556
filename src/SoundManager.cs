/*
 * Static wrapper around the XNA audio engine, wave bank and sound bank, which Initialize loads
 * once from fixed content paths. Any exception during loading is swallowed and leaves the
 * remaining fields null, and the other methods check for that, so audio calls then do nothing.
 * Cues are played either fire-and-forget through playCue or handed to callers through getCue. Only
 * one music cue is tracked at a time, so a new track replaces the old one, and update must be
 * called regularly for the engine to process its work.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Audio;

namespace PokerSquares
{
    class SoundManager
    {
        private static AudioEngine audioEngine;
        private static WaveBank waveBank;
        private static SoundBank soundBank;

        private static AudioCategory defaultCategory;
        private static AudioCategory musicCategory;

        private static Cue musicCue;

        /// <summary>
        /// The constructor is private; the class is used only through its static members.
        /// </summary>
        private SoundManager()
        {
        }

        public static void Initialize()
        {
            try
            {
                audioEngine = new AudioEngine("Content/audio/PokerSquares.xgs");
                if (audioEngine == null)
                {
                    return;
                }

                waveBank = new WaveBank(audioEngine, "Content/audio/WaveBank.xwb");
                if (waveBank == null)
                {
                    return;
                }

                soundBank = new SoundBank(audioEngine, "Content/audio/SoundBank.xsb");

                defaultCategory = audioEngine.GetCategory("Default");
                // These are the two categories that the volume setters adjust.
                musicCategory = audioEngine.GetCategory("Music");
            }
            catch (Exception)
            {
                
            }
        }

        public static Cue getCue(string soundName)
        {
            if (soundBank == null)
            {
                return null;
            }

            return soundBank.GetCue(soundName);
        }

        public static Cue getCue(Sound sound)
        {
            // The enum member's name is used as the cue name, so each Sound value must match a cue
            // in the sound bank.
            return getCue(sound.ToString());
        }

        public static void playCue(string soundName)
        {
            if (soundBank == null)
            {
                return;
            }

            soundBank.PlayCue(soundName);
        }

        public static void playCue(Sound sound)
        {
            playCue(sound.ToString());
        }

        public static void playMusic(string musicName)
        {
            if (soundBank == null)
            {
                return;
            }

            // Stopping first means at most one music cue is tracked; the previous one is halted
            // immediately, with no fade.
            stopMusic();

            musicCue = soundBank.GetCue(musicName);
            if (musicCue != null)
            {
                musicCue.Play();
            }
        }

        public static void playMusic(Sound sound)
        {
            playMusic(sound.ToString());
        }

        public static void stopMusic()
        {
            if (musicCue != null)
            {
                musicCue.Stop(AudioStopOptions.Immediate);
                musicCue = null;
            }
        }



        // Integer values from 0 to 10

        // 10 = 1.0f for volume 100%
        // 9 = 0.9f for volume 90%
        // 8 = 0.8f for volume 80%
        // 7 = 0.7f for volume 70%
        // 6 = 0.6f for volume 60%
        // 5 = 0.5f for volume 50% ETC.

        public static void setSoundFXVolume(int volume)
        {
            if (soundBank == null)
            {
                // Xbox runtime didnt work
                return;
            }

            // Enforce a volume between 0 and 10
            if (volume < 0)
            {
                // Out-of-range levels are clamped, so 12 becomes 10 and gives full volume, 1.0f.
                volume = 0;
            }
            if (volume > 10)
            {
                volume = 10;
            }

            float newVolume = volume / 10.0f;
            defaultCategory.SetVolume(newVolume);
        }

        public static void setMusicVolume(int volume)
        {
            if (soundBank == null)
            {
                return;
            }

            // Enforce a volume between 0 and 10
            if (volume < 0)
            {
                volume = 0;
            }
            if (volume > 10)
            {
                volume = 10;
            }

            float newVolume = volume / 10.0f;
            musicCategory.SetVolume(newVolume);
        }


        public static void update()
        {
            if (audioEngine == null)
            {
                return;
            }

            // The audio engine needs this regular call, typically once per game update, for its
            // cues to progress.
            audioEngine.Update();
        }
    }
}
