/*
 * Lists the seven motion states that MenuOptionBlade.update moves a blade through.
 */
namespace PokerSquares
{
    public enum BladeState
    {
        Normal = 0,
        Retracting,
        Retracted,
        Returning,
        MovingToTitle,
        AtTitle,
        MovingFromTitle,
    }
}
