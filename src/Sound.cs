/*
 * Fifteen sound identifiers valued zero to fourteen in alphabetical declaration order. Reordering
 * them changes their values.
 */
namespace PokerSquares
{
    public enum Sound
    {
        BackButton = 0,
        BadA,
        Clap,
        CountDownBeep,
        GameMusic,
        GameWin,
        LoseAI,
        MoveBetweenBlades,
        MoveCursor,
        NotAllowed,
        Pause,
        PlayGame,
        SelectA,
        SelectBlade,
        Timer,
    }
}
