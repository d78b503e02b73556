/*
 * Six playing screen phases, from CountDown at zero to WaitingForA at five.
 */
namespace PokerSquares
{
    public enum PlayingScreenState
    {
        CountDown = 0,
        Playing,
        ScoresMoving,
        ScoresResolving,
        DifferenceMoving,
        WaitingForA,
    }
}
