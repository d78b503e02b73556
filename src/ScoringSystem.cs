/*
 * Two scoring systems: UK at zero and USA at one.
 */
namespace PokerSquares
{
    public enum ScoringSystem
    {
        UK = 0,
        USA,
    }
}
