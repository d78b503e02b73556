/*
 * Stores one high score with its points, the day it was set and a name; the parameterless
 * constructor fills placeholder values, including score -1.
 */
namespace PokerSquares {
    public class HighScoreEntry {
        public int score;
        public System.DateTime date;
        public string name;

        public HighScoreEntry() {
            // Parameterless constructor.
            this.score = -1;
            this.date = new System.DateTime(1000, 01, 01);
            this.name = "Parameterless Constructor";
        }

        public HighScoreEntry(int s, System.DateTime d, string n) {
            this.score = s;
            this.date = d;
            this.name = n;
        }
    }
}
