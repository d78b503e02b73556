/*
 * Keeps 24 ranked tables of up to ten high scores, one per combination of time span, scoring
 * system and speed setting. considerScore finds the all-time and thirty-day tables for the current
 * settings through computeIndex, ranks the score with scoreIndex and shifts lower entries down
 * with insertScore. flushOldEntries clears entries more than thirty days old from tables 12 to 23
 * and closes the gaps, keeping filled entries packed at the front of each table.
 */
namespace PokerSquares {
    public class HighScoreTables {
        /// <summary>
        /// Outer index comes from computeIndex; each inner array holds up to ten entries in
        /// descending score order, null when unused.
        /// </summary>
        public HighScoreEntry[][] highScores;

        public HighScoreTables() {
            this.highScores = new HighScoreEntry[24][];
            for (int i = 0; i < this.highScores.Length; i++) {
                this.highScores[i] = new HighScoreEntry[10];
            }
        }

        // Consider inserting a score into the highscore list.
        public DialogMessage considerScore(int score, string name, Settings settings) {
            // The score goes into both tables independently; the dialog reports the all-time rank
            // when there is one, else the thirty-day rank, and null means the score made neither
            // table.
            DialogMessage dm = null;

            // All time high score
            HighScoreEntry[] allTimeScores = this.getHighScoreTable(
                                                    HighScoreTime.ALL_TIME,
                                                    settings.scoringSystem,
                                                    settings.speedGameTime);
            int i = scoreIndex(score, allTimeScores);
            if (i != -1) {
                insertScore(score, name, i, allTimeScores);
                dm = new DialogMessage(
                            name + " score of " + score + " ranked " + index2Rank(i),
                            "on the All Time high score table",
                            true,
                            Sound.Clap);
            }

            // Thirty Day high score
            HighScoreEntry[] thirtyDayScores = this.getHighScoreTable(
                                                    HighScoreTime.THIRTY_DAYS,
                                                    settings.scoringSystem,
                                                    settings.speedGameTime);
            int j = scoreIndex(score, thirtyDayScores);
            if (j != -1) {
                insertScore(score, name, j, thirtyDayScores);
                if (dm == null) {
                    dm = new DialogMessage(
                                name + " score of " + score + " ranked " + index2Rank(j),
                                "on the 30 Day high score table",
                                true,
                                Sound.Clap);
                }
            }
            return dm;
        }

        /// <summary>
        /// Tables 12 to 23 are those whose computeIndex uses (int)time equal to 1; only these are
        /// pruned by age.
        /// </summary>
        public void flushOldEntries() {
            for (int i = 12; i < 24; i++) {
                flushOldEntries(this.highScores[i]);
            }
        }

        // Get highscore table depending on what kind of rules are being played.
        public HighScoreEntry[] getHighScoreTable(HighScoreTime time, ScoringSystem ss,
                                                    int speed) {
            return this.highScores[computeIndex(time, ss, speed)];
        }

        private void flushOldEntries(HighScoreEntry[] entries) {
            // Entries dated strictly before today minus thirty days are removed; an entry from
            // exactly thirty days ago stays.
            System.DateTime thirtyDaysAgo = System.DateTime.Today.AddDays(-30);

            // Ensure no entries are out of date by removing outdated high scores.
            for (int i = 0; i < entries.Length; i++) {
                HighScoreEntry hse = entries[i];
                if (hse != null) {
                    if (hse.date.CompareTo(thirtyDaysAgo) < 0) {
                        entries[i] = null;
                    }
                }
            }

            // Bubble nulls to the end of the array.
            for (int i = 0; i < entries.Length - 1; i++) {
                // Each gap takes the next non-null entry after it, so surviving scores keep their
                // order. Example: [A, null, B, null, C] becomes [A, B, C, null, null].
                if (entries[i] == null) {
                    int lookForNonNull = -1;
                    for (int j = i + 1; j < entries.Length; j++) {
                        if (entries[j] != null) {
                            lookForNonNull = j;
                            break;
                        }
                    }
                    if (lookForNonNull != -1) {
                        entries[i] = entries[lookForNonNull];
                        entries[lookForNonNull] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first slot that is empty or holds a strictly lower score, so a tie ranks
        /// below the existing entry; -1 when all ten slots hold scores at least as high.
        /// </summary>
        private int scoreIndex(int score, HighScoreEntry[] entries) {
            for (int i = 0; i < entries.Length; i++) {
                HighScoreEntry hse = entries[i];

                if (hse == null) {
                    return i;
                } else {
                    if (score > hse.score) {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Shifts entries from index onward down one place, dropping the last, then writes the new
        /// entry dated today.
        /// </summary>
        private void insertScore(int score, string name, int index, HighScoreEntry[] entries) {
            for (int i = entries.Length - 1; i > index; i--) {
                entries[i] = entries[i - 1];
            }
            entries[index] = new HighScoreEntry(score, System.DateTime.Today, name);
        }

        /// <summary>
        /// Each time value takes a block of 12, each scoring system 6 within it, and speed is the
        /// offset, with -1 sharing slot 0. Example: time 1, system 1, speed 3 gives 12 + 6 + 3 =
        /// 21. Speed must stay between -1 and 5 to remain inside its block.
        /// </summary>
        private int computeIndex(HighScoreTime time, ScoringSystem ss, int speed) {
            if (speed == -1) {
                speed = 0;
            }

            return ((int)time * 12) + ((int)ss * 6) + speed;
        }

        /// <summary>
        /// Turns a zero-based index into an ordinal; ranks from 4 upward take "th", which covers
        /// all ten table positions.
        /// </summary>
        private string index2Rank(int index) {
            int rank = index + 1;
            if (rank == 1) {
                return "1st";
            } else if (rank == 2) {
                return "2nd";
            } else if (rank == 3) {
                return "3rd";
            } else {
                return "" + rank + "th";
            }
        }
    }
}
