/*
 * Holds the user-adjustable game options as public fields with their starting values, and pairs
 * each option with decrement and increment methods that step it within fixed bounds. Every step
 * that changes a value plays the same selection cue, while a request at a bound does nothing and
 * stays silent. The music and sound effects steps also pass the new level to SoundManager at once.
 * getWinScore returns whichever target belongs to the current scoring system.
 */
namespace PokerSquares
{
    public class Settings
    {
        public int winScoreUK = 50;
        public int winScoreUSA = 200;
        public ScoringSystem scoringSystem = ScoringSystem.UK;
        /// <summary>
        /// -1 lies outside the numeric range 1 to 5; the step methods order the values as 1, 2, 3,
        /// 4, 5, -1, with -1 at the top.
        /// </summary>
        public int speedGameTime = -1;
        public int countDownTime = 3;
        public int musicLevel = 5;
        public int soundEffectsLevel = 7;
        public ComputerLevel computerLevel = ComputerLevel.Easiest;

        /// <summary>
        /// Win scores move in steps of 5 and the bounds are checked by equality, so values stay on
        /// multiples of 5 between 5 and 100 for UK and between 5 and 400 for USA, given starting
        /// values that are such multiples, as the defaults 50 and 200 are.
        /// </summary>
        static int MIN_WIN_SCORE_UK = 5;
        static int MAX_WIN_SCORE_UK = 100;

        static int MIN_WIN_SCORE_USA = 5;
        static int MAX_WIN_SCORE_USA = 400;

        
        static int MIN_MUSIC_LEVEL = 0;
        static int MAX_MUSIC_LEVEL = 10;

        static int MIN_SOUNDFX_LEVEL = 0;
        static int MAX_SOUNDFX_LEVEL = 10;

        static int MIN_COUNT_DOWN_TIME = 0;
        static int MAX_COUNT_DOWN_TIME = 3;

        /// <summary>
        /// The shared selection cue, played whenever an option changes.
        /// </summary>
        static Sound sound = Sound.SelectBlade;

        public Settings()
        {
        }

        public void decrementWinScore()
        {
            if (scoringSystem == ScoringSystem.UK)
            {
                // At the minimum the value is left alone; otherwise the default 50, for example,
                // steps down to 45.
                if (winScoreUK == MIN_WIN_SCORE_UK )
                {
                    // No-op
                }
                else
                {
                    SoundManager.playCue(sound);
                    winScoreUK = winScoreUK - 5;
                }
            }
            else
            {
                if (winScoreUSA == MIN_WIN_SCORE_USA )
                {
                    // No-op
                }
                else
                {
                    SoundManager.playCue(sound);
                    winScoreUSA = winScoreUSA - 5;
                }
            }
        }

        public void incrementWinScore()
        {
            if (scoringSystem == ScoringSystem.UK)
            {
                if (winScoreUK == MAX_WIN_SCORE_UK)
                {
                    // No-op
                }
                else
                {
                    SoundManager.playCue(sound);
                    winScoreUK = winScoreUK + 5;
                }
            }
            else
            {
                if (winScoreUSA == MAX_WIN_SCORE_USA)
                {
                    // No-op
                }
                else
                {
                    SoundManager.playCue(sound);
                    winScoreUSA = winScoreUSA + 5;
                }
            }
        }

        public void decrementScoringSystem()
        {
            if (scoringSystem == ScoringSystem.UK)
            {
                // No-op
            }
            else
            {
                SoundManager.playCue(sound);
                // Steps the enum by one; the code treats UK as the lowest value and USA as the
                // highest.
                scoringSystem--;
            }
        }

        public void incrementScoringSystem()
        {
            if (scoringSystem == ScoringSystem.USA)
            {
                // No-op
            }
            else
            {
                SoundManager.playCue(sound);
                scoringSystem++;
            }
        }

        public void decrementSpeedGameTime()
        {
            if (speedGameTime == 1)
            {
                // No-op
            }
            else
            {
                SoundManager.playCue(sound);
                // Stepping down from -1 jumps to 5, then goes through 4, 3 and 2 and stops at 1.
                if (speedGameTime == -1)
                {
                    speedGameTime = 5;
                }
                else
                {
                    speedGameTime--;
                }
            }
        }

        public void incrementSpeedGameTime()
        {
            if (speedGameTime == -1)
            {
                // No-op
            }
            else
            {
                SoundManager.playCue(sound);
                // Stepping up past 5 wraps to -1, and from -1 no further step is taken.
                if (speedGameTime == 5)
                {
                    speedGameTime = -1;
                }
                else
                {
                    speedGameTime++;
                }
            }
        }

        public void decrementMusicLevel()
        {
            if (musicLevel == MIN_MUSIC_LEVEL)
            {
                // No-op
            }
            else
            {
                SoundManager.playCue(sound);
                musicLevel--;

                // The new level is applied right after the change, so the music level changes at
                // once; SoundManager clamps it to 0 to 10 and ignores it if audio did not load.
                SoundManager.setMusicVolume(musicLevel);
            }
        }

        public void incrementMusicLevel()
        {
            if (musicLevel == MAX_MUSIC_LEVEL)
            {
                // No-op
            }
            else
            {
                SoundManager.playCue(sound);
                musicLevel++;

                SoundManager.setMusicVolume(musicLevel);
            }
        }

        public void decrementSoundEffectsLevel()
        {
            if (soundEffectsLevel == MIN_SOUNDFX_LEVEL)
            {
                // No-op
            }
            else
            {
                soundEffectsLevel--;
                // Here the volume is set before the cue plays, so the feedback cue is issued after
                // the new effects level has been applied.
                SoundManager.setSoundFXVolume(soundEffectsLevel);
                SoundManager.playCue(sound);
            }
        }
        public void incrementSoundEffectsLevel()
        {
            if (soundEffectsLevel == MAX_SOUNDFX_LEVEL)
            {
                // No-op
            }
            else
            {
                soundEffectsLevel++;
                SoundManager.setSoundFXVolume(soundEffectsLevel);
                SoundManager.playCue(sound);
            }
        }

        public void decrementComputerLevel()
        {
            if (computerLevel == ComputerLevel.Easiest)
            {
                // No-op
            }
            else
            {
                SoundManager.playCue(sound);
                // Like the scoring system, this relies on enum order, with Easiest lowest and
                // Hardest highest.
                computerLevel--;
            }
        }

        public void incrementComputerLevel()
        {
            if (computerLevel == ComputerLevel.Hardest)
            {
                // No-op
            }
            else
            {
                SoundManager.playCue(sound);
                computerLevel++;
            }
        }

        public void decrementCountDownTime()
        {
            if (countDownTime == MIN_COUNT_DOWN_TIME)
            {
                // No-op
            }
            else
            {
                SoundManager.playCue(sound);
                // The countdown time stays between 0 and 3 through the same equality checks.
                countDownTime--;
            }
        }

        public void incrementCountDownTime()
        {
            if (countDownTime == MAX_COUNT_DOWN_TIME)
            {
                // No-op
            }
            else
            {
                SoundManager.playCue(sound);
                countDownTime++;
            }
        }

        public int getWinScore()
        {
            // Only the target for the active system is returned; the other keeps its own value,
            // which is used again when the system is switched back.
            if (scoringSystem == ScoringSystem.UK)
            {
                return winScoreUK;
            }
            else
            {
                return winScoreUSA;
            }
        }
    }
}
