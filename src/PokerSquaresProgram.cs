/*
 * Entry point that creates the game, runs it, and disposes of it afterwards.
 */
namespace PokerSquares
{
    static class PokerSquaresProgram
    {
        static void Main(string[] args)
        {
            using (PokerSquaresGame game = new PokerSquaresGame())
            {
                game.Run();
            }
        }
    }
}
