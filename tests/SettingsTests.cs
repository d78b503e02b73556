/*
 * Steps each Settings value with its increment and decrement methods. It checks the values
 * reached, the limits where they stop, and whether a change plays a sound. Walk does the stepping
 * on one object, so each walk starts where the previous one ended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace PokerSquares
{
    public class SettingsTests
    {
        /// <summary>
        /// Steps a setting twenty times one way and returns every value it took.
        /// </summary>
        static List<int> Walk(Settings settings, Action<Settings> step, Func<Settings, int> value)
        {
            List<int> values = new List<int>();
            for (int i = 0; i < 20; i++)
            {
                step(settings);
                values.Add(value(settings));
            }
            return values;
        }

        [Fact]
        public void EachSettingStopsAtItsLimits()
        {
            Settings s = new Settings();
            // Starting from 0, the computer level rises 1, 2, 3, 4 and then stays at 4 for the
            // remaining 16 steps.
            Assert.Equal(Enumerable.Range(1, 4).Concat(Enumerable.Repeat(4, 16)), Walk(s, x => x.incrementComputerLevel(), x => (int)x.computerLevel));
            Assert.Equal(0, Walk(s, x => x.decrementComputerLevel(), x => (int)x.computerLevel).Last());
            Assert.Equal(1, Walk(s, x => x.incrementScoringSystem(), x => (int)x.scoringSystem).Last());
            Assert.Equal(0, Walk(s, x => x.decrementScoringSystem(), x => (int)x.scoringSystem).Last());
            Assert.Equal(10, Walk(s, x => x.incrementMusicLevel(), x => x.musicLevel).Last());
            Assert.Equal(0, Walk(s, x => x.decrementMusicLevel(), x => x.musicLevel).Last());
            Assert.Equal(10, Walk(s, x => x.incrementSoundEffectsLevel(), x => x.soundEffectsLevel).Last());
            Assert.Equal(0, Walk(s, x => x.decrementSoundEffectsLevel(), x => x.soundEffectsLevel).Last());
            // The countdown time runs from 0 to 3.
            Assert.Equal(3, Walk(s, x => x.incrementCountDownTime(), x => x.countDownTime).Last());
            Assert.Equal(0, Walk(s, x => x.decrementCountDownTime(), x => x.countDownTime).Last());
        }

        [Fact]
        public void OnlyAStepThatChangesTheValuePlaysTheSound()
        {
            SoundManager.Initialize();
            Settings s = new Settings { musicLevel = 10 };
            AudioEngine.CuesPlayed.Clear();
            s.decrementMusicLevel();
            // One step down from 10 changes the level, so the SelectBlade cue plays once.
            Assert.Equal(new[] { "SelectBlade" }, AudioEngine.CuesPlayed);
            s.musicLevel = 10;
            AudioEngine.CuesPlayed.Clear();
            s.incrementMusicLevel();
            s.decrementComputerLevel();
            s.incrementSpeedGameTime();
            // Each of these steps starts at its limit: music at 10, the computer level at 0, and
            // the speed time at -1 on a new Settings. So none changes and no cue plays.
            Assert.Empty(AudioEngine.CuesPlayed);
        }

        [Fact]
        public void SpeedGameRunsOffThenFiveDownToOneAndBack()
        {
            Settings s = new Settings();
            // The speed time starts at -1. Decrementing jumps to 5, then falls to 1 and stays
            // there.
            Assert.Equal(new[] { 5, 4, 3, 2, 1, 1 }, Walk(s, x => x.decrementSpeedGameTime(), x => x.speedGameTime).Take(6));
            // From 1, incrementing climbs to 5, then returns to -1 and stays there.
            Assert.Equal(new[] { 2, 3, 4, 5, -1, -1 }, Walk(s, x => x.incrementSpeedGameTime(), x => x.speedGameTime).Take(6));
        }

        [Fact]
        public void TheWinScoreStepsByFiveWithinTheLimitsOfTheChosenScoringSystem()
        {
            Settings s = new Settings();
            // UK win scores step by 5 within 5..100, while the separate USA value stays at 200.
            Assert.Equal(100, Walk(s, x => x.incrementWinScore(), x => x.getWinScore()).Last());
            Assert.Equal(5, Walk(s, x => x.decrementWinScore(), x => x.getWinScore()).Last());
            Assert.Equal(200, s.winScoreUSA);

            s.scoringSystem = ScoringSystem.USA;
            // Once the scoring system is USA, steps act on the USA value, from 200 up to 400, and
            // leave the UK value at 5.
            Assert.Equal(new[] { 205, 210 }, Walk(s, x => x.incrementWinScore(), x => x.getWinScore()).Take(2));
            Assert.Equal(400, Walk(s, x => x.incrementWinScore(), x => x.getWinScore()).Last());
            Assert.Equal(5, s.winScoreUK);
        }
    }
}
