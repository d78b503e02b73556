/*
 * Two menu states: Normal at zero and Fading at one.
 */
namespace PokerSquares
{
    public enum GameTypeMenuState
    {
        Normal = 0,
        Fading
    }
}
