/*
 * Six main menu entries, with values fixed explicitly from zero to five.
 */
namespace PokerSquares
{
    public enum MainMenuOption
    {
        Play = 0,
        HighScores = 1,
        Options = 2,
        HowToPlay = 3,
        Credits = 4,
        Exit = 5,
    }
}
