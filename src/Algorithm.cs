/*
 * Defines eight named options valued zero to seven, with a Squash variant after two of them.
 */
namespace PokerSquares
{
    public enum Algorithm
    {
        FlushesThenVerticalNumbers = 0,
        FlushesThenVerticalNumbersSquash,
        LastRowVerticalThenFlushesThenVerticalNumbers,
        LastRowVerticalThenFlushesThenVerticalNumbersSquash,
        FullHousesThenPairs,
        FullHousesThenFlushes,
        StraightsThenPairs,
        StraightsThenFlushes,
    }
}
