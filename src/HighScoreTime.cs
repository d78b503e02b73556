/*
 * Two high-score periods: all time at zero, thirty days at one.
 */
namespace PokerSquares
{
    public enum HighScoreTime
    {
        ALL_TIME = 0,
        THIRTY_DAYS,
    }
}
