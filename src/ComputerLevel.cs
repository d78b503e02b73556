/*
 * Five difficulty levels, ordered from Easiest at zero to Hardest at four.
 */
namespace PokerSquares
{
    public enum ComputerLevel
    {
        Easiest = 0,
        Easy,
        Medium,
        Hard,
        Hardest,
    }
}
