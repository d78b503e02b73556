/*
 * Four suits valued zero to three; each Card stores one.
 */
namespace PokerSquares
{
    public enum CardSuit
    {
        Spades = 0,
        Hearts,
        Diamonds,
        Clubs,
    }
}
