/*
 * Checks that the first sixty frames draw only the loading title, and that the main menu then
 * draws its six entries followed by the trial text.
 */
using Xunit;

namespace PokerSquares
{
    public class StartTests
    {
        [Fact]
        public void LoadingTitleThenTheSixBladesOfTheMainMenu()
        {
            GameDriver driver = new GameDriver();
            driver.Frames(60);
            Assert.Equal(new[] { "*** LOADING ***" }, GameDriver.Strings());

            driver.ToMainMenu();
            Assert.Equal(new[] { "Play", "High Scores", "Options", "How to Play", "Credits", "Exit", "TRIAL MODE", "Buy Now" }, GameDriver.Strings());
        }
    }
}
