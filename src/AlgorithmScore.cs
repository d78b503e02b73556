/*
 * Accumulates per-hand results for one named algorithm under both the UK and USA scoring systems
 * at once, keeping a hand count, running totals and best and worst values for each. addScore takes
 * both scores for the same hand together, so the two systems always share one hand count. getScore
 * formats whichever system is asked for into a single summary line.
 */
namespace PokerSquares
{
    // AlgorithmScore stores the performance numbers for important algorithms.
    class AlgorithmScore
    {
        private string name;
        private int handCount;
        private int totalScore_uk;
        private int bestScore_uk;
        private int worstScore_uk;
        private int totalScore_usa;
        private int bestScore_usa;
        private int worstScore_usa;

        public AlgorithmScore(string s)
        {
            name = s;

            handCount = 0;
            totalScore_uk = 0;
            bestScore_uk = 0;
            // The worst values start high so that any first score below 100000 replaces them;
            // until a hand is added, getScore reports 100000 as the worst.
            worstScore_uk = 100000;

            totalScore_usa = 0;
            bestScore_usa = 0;
            worstScore_usa = 100000;
        }

        public string getScore(ScoringSystem ss)
        {
            if (ss == ScoringSystem.UK)
            {
                return scoreString(totalScore_uk, worstScore_uk, bestScore_uk, "UK");
            }
            else
            {
                return scoreString(totalScore_usa, worstScore_usa, bestScore_usa, "USA");
            }
        }

        public void addScore(int score_uk, int score_usa)
        {
            handCount++;

            totalScore_uk += score_uk;
            if (score_uk > bestScore_uk)
            {
                bestScore_uk = score_uk;
            }
            if (score_uk < worstScore_uk)
            {
                worstScore_uk = score_uk;
            }

            totalScore_usa += score_usa;
            if (score_usa > bestScore_usa)
            {
                bestScore_usa = score_usa;
            }
            if (score_usa < worstScore_usa)
            {
                worstScore_usa = score_usa;
            }
        }


        private string scoreString(int total, int worst, int best, string ss)
        {
            float average = 0;
            if (handCount != 0)
            {
                // The cast comes before the division so the average keeps its fraction: a total of
                // 85 over 2 hands gives 42.5, not 42.
                average = (float)total / handCount;
            }

            return name + " " + ss + ": count " + handCount + ", average " + average.ToString("0.0") + ", worst " + worst + ", best " + best;
        }



    }
}
