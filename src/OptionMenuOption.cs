/*
 * Seven option menu entries valued zero to six in declaration order.
 */
namespace PokerSquares
{
    public enum OptionMenuOption
    {
        ComputerLevel = 0,
        ScoringSystem,
        SpeedGame,
        CountDownTime,
        MusicLevel,
        SoundEffectsLevel,
        WinScore,
    }
}
