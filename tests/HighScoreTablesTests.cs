/*
 * Checks high score tables kept for each scoring system, speed setting and period, all time or
 * last 30 days. considerScore ranks a new score in the matching tables and returns a message
 * naming the place and the table, or null when no table takes it. getHighScoreTable hands back the
 * table's own array, so tests seed entries by writing into it directly.
 */
using System;
using System.Linq;
using Xunit;

namespace PokerSquares
{
    public class HighScoreTablesTests
    {
        /// <summary>
        /// Default Settings write to the UK No Limit table, which these tests read with speed -1 or
        /// 0.
        /// </summary>
        static readonly Settings ukNoLimit = new Settings();

        static int?[] Scores(HighScoreEntry[] table)
        {
            // Empty slots become null so that whole tables compare by value.
            return table.Select(e => e == null ? (int?)null : e.score).ToArray();
        }

        [Fact]
        public void ScoresRankInOrderAndATieRanksBelow()
        {
            HighScoreTables tables = new HighScoreTables();
            Assert.Equal("Ann score of 50 ranked 1st", tables.considerScore(50, "Ann", ukNoLimit).Line1);
            Assert.Equal("Bob score of 70 ranked 1st", tables.considerScore(70, "Bob", ukNoLimit).Line1);
            // A score equal to an existing one ranks below it, so Cat's 50 goes under Ann's 50 in
            // third place.
            DialogMessage tie = tables.considerScore(50, "Cat", ukNoLimit);
            Assert.Equal("Cat score of 50 ranked 3rd", tie.Line1);
            Assert.Equal("on the All Time high score table", tie.Line2);
            HighScoreEntry[] allTime = tables.getHighScoreTable(HighScoreTime.ALL_TIME, ScoringSystem.UK, -1);
            Assert.Equal(new[] { "Bob", "Ann", "Cat" }, allTime.Take(3).Select(e => e.name));
            Assert.Equal(Scores(allTime), Scores(tables.getHighScoreTable(HighScoreTime.THIRTY_DAYS, ScoringSystem.UK, -1)));
        }

        [Fact]
        public void AFullTableRefusesAScoreAtOrUnderItsLastEntry()
        {
            HighScoreTables tables = new HighScoreTables();
            for (int score = 100; score >= 10; score -= 10)
            {
                tables.considerScore(score, "P", ukNoLimit);
            }
            // With ten entries from 100 down to 10, a score of 10 ties the last entry and is
            // refused. 11 beats it, takes 10th place and pushes the 10 out.
            Assert.Null(tables.considerScore(10, "Q", ukNoLimit));
            Assert.Equal("Q score of 11 ranked 10th", tables.considerScore(11, "Q", ukNoLimit).Line1);
            Assert.Equal(new int?[] { 100, 90, 80, 70, 60, 50, 40, 30, 20, 11 }, Scores(tables.getHighScoreTable(HighScoreTime.ALL_TIME, ScoringSystem.UK, -1)));
        }

        [Fact]
        public void The30DayTableTakesAScoreTheAllTimeTableRefuses()
        {
            HighScoreTables tables = new HighScoreTables();
            HighScoreEntry[] allTime = tables.getHighScoreTable(HighScoreTime.ALL_TIME, ScoringSystem.UK, -1);
            for (int i = 0; i < 10; i++)
            {
                // Ten all-time entries of 200, dated 100 days back, fill only that array. The
                // 30-day table stays empty and takes the 20, and the message names that table.
                allTime[i] = new HighScoreEntry(200, DateTime.Today.AddDays(-100), "Old");
            }
            DialogMessage message = tables.considerScore(20, "New", ukNoLimit);
            Assert.Equal("New score of 20 ranked 1st", message.Line1);
            Assert.Equal("on the 30 Day high score table", message.Line2);
        }

        [Fact]
        public void EachScoringSystemAndSpeedHasItsOwnTableAndNoLimitSharesSpeedZeros()
        {
            HighScoreTables tables = new HighScoreTables();
            tables.considerScore(30, "Usa", new Settings { scoringSystem = ScoringSystem.USA, speedGameTime = 4 });
            tables.considerScore(20, "Uk", ukNoLimit);
            Assert.Equal("Usa", tables.getHighScoreTable(HighScoreTime.THIRTY_DAYS, ScoringSystem.USA, 4)[0].name);
            // USA speed 3 and UK speed 4 stay empty because the score went only to USA speed 4.
            Assert.Null(tables.getHighScoreTable(HighScoreTime.ALL_TIME, ScoringSystem.USA, 3)[0]);
            Assert.Null(tables.getHighScoreTable(HighScoreTime.ALL_TIME, ScoringSystem.UK, 4)[0]);
            Assert.Equal("Uk", tables.getHighScoreTable(HighScoreTime.ALL_TIME, ScoringSystem.UK, 0)[0].name);
        }

        [Fact]
        public void FlushingDropsOld30DayEntriesAndClosesTheGaps()
        {
            HighScoreTables tables = new HighScoreTables();
            HighScoreEntry[] thirtyDays = tables.getHighScoreTable(HighScoreTime.THIRTY_DAYS, ScoringSystem.USA, 2);
            HighScoreEntry[] allTime = tables.getHighScoreTable(HighScoreTime.ALL_TIME, ScoringSystem.USA, 2);
            // Entries aged 31 and 45 days are dropped, while age 30 and younger stay. Scores run
            // from 90 down to 86, so the survivors 90, 88 and 86 show that order is kept and the
            // gaps close at the end. The all-time table is left untouched.
            int[] ages = { 1, 31, 30, 45, 0 };
            for (int i = 0; i < ages.Length; i++)
            {
                thirtyDays[i] = new HighScoreEntry(90 - i, DateTime.Today.AddDays(-ages[i]), "P");
                allTime[i] = thirtyDays[i];
            }
            tables.flushOldEntries();
            Assert.Equal(new int?[] { 90, 88, 86, null, null, null, null, null, null, null }, Scores(thirtyDays));
            Assert.Equal(new int?[] { 90, 89, 88, 87, 86, null, null, null, null, null }, Scores(allTime));
        }
    }
}
