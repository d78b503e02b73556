/*
 * Animates a score value moving in a straight line toward a target point over a set number of
 * steps. Call moveScoreTo first to set the target and per-step deltas, then moveScoreOneStep each
 * frame until haveArrived returns true.
 */
namespace PokerSquares {
    internal class MovingScore {
        int score;

        float currentX;
        float currentY;

        int destX;
        int destY;

        float deltaX;
        float deltaY;

        public int Score {
            set {
                score = value;
            }

            get {
                return score;
            }
        }

        public int X {
            get {
                return (int)currentX;
            }
        }

        public int Y {
            get {
                return (int)currentY;
            }
        }

        public MovingScore(int s, int cx, int cy) {
            score = s;
            currentX = cx;
            currentY = cy;
        }

        public void moveScoreTo(int dx, int dy, int nSteps) {
            destX = dx;
            destY = dy;

            // Example: moving from x 0 to 30 in 10 steps gives deltaX 3.
            deltaX = (destX - currentX) / nSteps;
            deltaY = (destY - currentY) / nSteps;
        }

        public void moveScoreOneStep() {
            currentX += deltaX;
            // Clamping at the target lets haveArrived's exact comparison succeed despite float
            // rounding; a zero delta takes the else branch and leaves the value unchanged.
            if (deltaX > 0) {
                if (currentX > destX) {
                    currentX = destX;
                }
            } else {
                if (currentX < destX) {
                    currentX = destX;
                }
            }

            currentY += deltaY;
            if (deltaY > 0) {
                if (currentY > destY) {
                    currentY = destY;
                }
            } else {
                if (currentY < destY) {
                    currentY = destY;
                }
            }
        }

        public bool haveArrived() {
            return (currentX == destX) && (currentY == destY);
        }
    }
}
