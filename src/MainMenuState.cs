/*
 * Five main menu states valued zero to four, starting at Normal.
 */
namespace PokerSquares
{
    public enum MainMenuState
    {
        Normal = 0,
        OtherBladesRetracting,
        SelectedBladeToTitle,
        SelectedBladeToPosition,
        OtherBladesReturning
    }
}
