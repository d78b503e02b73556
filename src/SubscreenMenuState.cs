/*
 * Three subscreen menu states: normal, blades retracting and blades returning.
 */
namespace PokerSquares
{
    public enum SubscreenMenuState
    {
        Normal = 0,
        BladesRetracting,
        BladesReturning,
    }
}
