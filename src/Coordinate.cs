/*
 * Holds a mutable pair of grid indices; Hand reads i as the column and j as the row.
 */
namespace PokerSquares {
    public class Coordinate {
        public Coordinate(int i, int j) {
            this.i = i;
            this.j = j;
        }

        public int i {
            get;
            set;
        }

        public int j {
            get;
            set;
        }
    }
}
