/*
 * Checks the benchmark screen reached with X from the main menu: sixteen lines, eight algorithm
 * names each followed by a USA count line, with the last count still rising. Pressing Escape must
 * then end the game's algorithmThread within five seconds and return to a main menu that still
 * moves to High Scores.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace PokerSquares
{
    public class AlgorithmScreenTests
    {
        /// <summary>
        /// Reads the digits between "count " and the next comma; a line without that pattern makes
        /// int.Parse throw.
        /// </summary>
        static int Count(string line)
        {
            return int.Parse(Regex.Match(line, "count (\\d+),").Groups[1].Value);
        }

        [Fact]
        public void XStartsTheBenchmarkOfTheEightAlgorithmsAndBStopsIt()
        {
            GameDriver d = new GameDriver().ToMainMenu();
            d.Press(Keys.X);
            d.Until(() => GameDriver.Strings().Count == 16 && Count(GameDriver.Strings()[0]) > 0);
            string[] lines = GameDriver.Strings().ToArray();
            Assert.Equal(new[] { "FlushVertNums UK", "FlushVertNumsSquash UK", "LastRowFlushVertNums UK", "LastRowFlushVertNumsSquash UK", "FullHousesThenPairs UK", "FullHousesThenFlushes UK", "StraightsThenPairs UK", "StraightsThenFlushes UK" },
                lines.Where((l, i) => i % 2 == 0).Select(l => l.Substring(0, l.IndexOf(':'))));
            Assert.All(lines.Where((l, i) => i % 2 == 1), l => Assert.Contains(" USA: count ", l));
            d.Until(() => Count(GameDriver.Strings()[15]) > Count(lines[15]) + 1);

            Thread thread = d.Get<Thread>("algorithmThread");
            d.Press(Keys.Escape);
            Assert.True(thread.Join(5000));
            Assert.Equal(GameState.MainMenuScreen, d.Get<GameState>("gameState"));
            d.Press(Keys.Down);
            Assert.Equal(MainMenuOption.HighScores, d.Get<MainMenuOption>("mainMenuOption"));
        }
    }
}
