/*
 * Thirteen screens valued zero to twelve in declaration order. Inserting a member shifts the
 * values of all later ones.
 */
namespace PokerSquares
{
    public enum GameState
    {
        MainMenuScreen = 0,
        GameTypeScreen,
        SelectPlayersScreen,
        PlayingScreen,
        PauseScreen,
        HowToPlayScreen,
        OptionsScreen,
        HighScoresScreen,
        CreditsScreen,
        ExitConfirmScreen,
        BuyNowScreen,
        AlgorithmScreen,
        DebugScreen,
    }
}
