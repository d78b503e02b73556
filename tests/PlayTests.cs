/*
 * Drives whole game sessions through GameDriver by pressing keys and pad buttons, then checks the
 * game's state fields, the strings and textures drawn, and the sound cues AudioEngine recorded.
 * Each test builds its own driver and moves it to the main menu. It then starts a game either
 * through the player-selection screens or with StartGame. Some tests change the static
 * PokerSquaresGame.settings before starting, so those values apply to the game they start. Card
 * placement mostly walks the 25 coordinates of GameDriver.Snake, placing one card per coordinate.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace PokerSquares
{
    public class PlayTests
    {
        // The trial game's fixed deal, in the order the cards come.
        static readonly int[] trialNumbers = { 11, 11, 1, 7, 3, 2, 4, 9, 4, 2, 3, 8, 1, 11, 12, 3, 10, 4, 5, 5, 12, 6, 4, 7, 13 };

        [Fact]
        public void ChoosingPlayersJoinsHumansAndAIPlayersAndUndoesTheLast()
        {
            GameDriver d = new GameDriver().ToMainMenu();
            d.Press(Keys.Enter);
            Assert.Contains("Note! The Trial Game Always Deals the Same Cards!", GameDriver.Strings());
            d.Press(Keys.Enter).Press(Keys.X).Press(Keys.S);
            Assert.Null(d.Players()[0]);
            Assert.Equal(GameState.GameTypeScreen, d.Get<GameState>("gameState"));

            d.Press(PlayerIndex.Two, Buttons.A);
            // Clearing the recorded cues first means only the cue from the repeated press is
            // checked.
            AudioEngine.CuesPlayed.Clear();
            // Pad Two has already pressed A once, so this second press is refused with the
            // NotAllowed cue.
            d.Press(PlayerIndex.Two, Buttons.A);
            Assert.Equal(new[] { "NotAllowed" }, AudioEngine.CuesPlayed);
            d.Press(Keys.Enter).Press(PlayerIndex.Three, Buttons.A).Press(Keys.X);
            Player[] players = d.Players();
            // Slots follow the order of joining and record the input source: pad Two gives
            // PadIndex 1, the keyboard gives -1 and pad Three gives 2, while slot 3 holds an AI.
            Assert.Equal(new[] { 1, -1, 2 }, players.Take(3).Select(p => p.PadIndex));
            Assert.True(players[3].IsAI);
            Assert.Contains("Guest 2", GameDriver.Strings());
            Assert.Contains("Guest 3", GameDriver.Strings());
            Assert.Contains("Easiest", GameDriver.Strings());

            // Left from Easiest wraps round to Hardest, and the avatar texture changes with the
            // level.
            d.Press(Keys.Left);
            Assert.Contains("Hardest", GameDriver.Strings());
            Assert.Contains("avatars\\5veryhard", GameDriver.Textures());
            // Pad Four's DPadDown brings the level back to Easiest, and the keyboard's Down then
            // steps it to Easy.
            d.Press(PlayerIndex.Four, Buttons.DPadDown);
            Assert.Contains("Easiest", GameDriver.Strings());
            d.Press(Keys.Down);
            Assert.Equal(ComputerLevel.Easy, players[3].ComputerLevel);
            Assert.Contains("avatars\\2easy", GameDriver.Textures());

            // Three Escapes remove players until only one slot is filled, and S then starts play
            // with that player.
            d.Press(Keys.Escape, Keys.Escape, Keys.Escape);
            Assert.Equal(1, players.Count(p => p != null));
            d.Press(Keys.S);
            Assert.Equal(GameState.PlayingScreen, d.Get<GameState>("gameState"));
            d.Press(Keys.Escape, Keys.X);
            d.Press(Keys.Enter, Keys.Escape, Keys.Escape);
            Assert.Equal(GameState.MainMenuScreen, d.Get<GameState>("gameState"));
            Assert.Contains("High Scores", GameDriver.Strings());
        }

        [Theory]
        [InlineData(ScoringSystem.UK, new[] { 1, 3, 0, 1, 0, 0, 0, 3, 1, 1, 10 })]
        [InlineData(ScoringSystem.USA, new[] { 2, 5, 0, 2, 0, 0, 0, 5, 2, 2, 18 })]
        public void SoloGameScoresTheTrialDealThenRanksTheScore(ScoringSystem scoring, int[] lineScores)
        {
            GameDriver d = new GameDriver();
            // Scoring is a static setting, so it is assigned before StartGame and the line scores
            // below follow it.
            PokerSquaresGame.settings.scoringSystem = scoring;
            d.ToMainMenu().StartGame((PlayerIndex?)null);
            Hand hand = d.Players()[0].Hand;

            d.Place(null, 0, 0);
            Card first = hand.getCard(0, 0);
            AudioEngine.CuesPlayed.Clear();
            // Placing on the already filled cell (0,0) is refused with the BadA cue, and the first
            // card stays put.
            d.Place(null, 0, 0);
            Assert.Equal(new[] { "BadA" }, AudioEngine.CuesPlayed);
            Assert.Same(first, hand.getCard(0, 0));
            // Cell (1,0) still being empty shows the refused card was not put anywhere else.
            Assert.Null(hand.getCard(1, 0));

            // Snake's first coordinate is the cell filled above, so it is skipped.
            foreach (Coordinate c in GameDriver.Snake().Skip(1))
            {
                d.Place(null, c.i, c.j);
            }
            Assert.Equal(trialNumbers, GameDriver.Snake().Select(c => hand.getCard(c).number));
            // The first eleven strings are the ten line scores and then the total: for UK,
            // 1+3+0+1+0+0+0+3+1+1 = 10, and for USA the same lines sum to 18, which is
            // lineScores[10].
            Assert.Equal(lineScores.Select(n => "" + n), GameDriver.Strings().Take(11));

            Assert.Contains("High Scores not saved in Trial Mode", GameDriver.Strings());
            d.Press(Keys.Enter);
            Assert.Contains("Guest 0 score of " + lineScores[10] + " ranked 1st", GameDriver.Strings());
            d.Press(Keys.Enter);
            Assert.Contains("to continue", GameDriver.Strings());
            d.Press(Keys.Enter);
            Assert.Equal(GameState.MainMenuScreen, d.Get<GameState>("gameState"));
            // The state is read only after 60 more frames, at which point the menu is back in its
            // Normal state.
            d.Frames(60);
            Assert.Equal(MainMenuState.Normal, d.Get<MainMenuState>("mainMenuState"));
        }

        [Fact]
        public void AIPlayersPlaceByTheirAlgorithmAndTheDifferenceWinsTheGame()
        {
            GameDriver d = new GameDriver();
            // A win score of 5 is low enough for this hand's gap between the AI and human scores
            // to reach it.
            PokerSquaresGame.settings.winScoreUK = 5;
            d.ToMainMenu().StartGame(new PlayerIndex?[] { null }, 2);
            // Three hands of 25 cells draw 75 card bases, each 40 pixels high.
            Assert.Equal(Enumerable.Repeat(40, 75), SpriteBatch.LastFrame.Where(c => c.Texture != null && c.Texture.ToString() == "cards\\cardbase").Select(c => c.Destination.Value.Height));
            Player human = d.Players()[0];
            Player[] ais = d.Players().Skip(1).Take(2).ToArray();
            Hand expected = new Hand();
            foreach (Coordinate c in GameDriver.Snake())
            {
                d.Place(null, c.i, c.j);
                // A fresh Hand is fed each card the human placed, using the Easiest algorithm, so
                // it shows where an Easiest AI should have put that card.
                expected.placeCardByAlgorithm(human.Hand.getCard(c), d.Game.computerLevelToAlgorithm(ComputerLevel.Easiest));
            }
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    // Cards are compared by their number and suit text, not by reference, so equal
                    // values in separate Card objects still match.
                    Assert.All(ais, ai => Assert.Equal(expected.getCard(i, j).number + "" + expected.getCard(i, j).suit, ai.Hand.getCard(i, j).number + "" + ai.Hand.getCard(i, j).suit));
                }
            }
            // As an example, an AI hand scoring 20 against a human's 12 gives 8; this must be at
            // least the win score of 5.
            int difference = expected.getScore(ScoringSystem.UK) - human.Hand.getScore(ScoringSystem.UK);
            Assert.True(difference >= 5);

            d.Until(() => d.Get<PlayingScreenState>("playingScreenState") == PlayingScreenState.WaitingForA);
            d.Press(Keys.Enter);
            // After the hand, the human keeps 0 and each AI gains the whole difference.
            Assert.Equal(new[] { 0, difference, difference }, d.Players().Take(3).Select(p => p.Score));
            Assert.Equal(new[] { "The Winners!", "A.I.", "A.I.", "to continue" }, GameDriver.Strings().SkipWhile(s => s != "The Winners!"));
            d.Press(Keys.Enter, Keys.Enter, Keys.Enter);
            Assert.Equal(GameState.MainMenuScreen, d.Get<GameState>("gameState"));
        }

        [Fact]
        public void TwoHumansOnTwoPadsEachPlaceEveryCardAndTheNextHandIsDealt()
        {
            GameDriver d = new GameDriver().ToMainMenu().StartGame(PlayerIndex.Two, PlayerIndex.Three);
            Player[] players = d.Players();
            int k = 0;
            foreach (Coordinate c in GameDriver.Snake())
            {
                d.Place(PlayerIndex.Two, c.i, c.j);
                Assert.True(players[0].Played && !players[1].Played);
                // Pad Three fills cell (k%5, (k/5+k%5)%5). So k=0 gives (0,0), k=1 gives (1,1) and
                // k=5 gives (0,1). Across k=0..24, each row gets all five columns, so no cell is
                // used twice.
                d.Place(PlayerIndex.Three, k % 5, (k / 5 + k % 5) % 5);
                k++;
            }
            // The second hand's UK score of 11 beats the first's 10 by 1, which becomes the second
            // player's game score below.
            Assert.Equal(10, players[0].Hand.getScore(ScoringSystem.UK));
            Assert.Equal(11, players[1].Hand.getScore(ScoringSystem.UK));

            d.Until(() => d.Get<PlayingScreenState>("playingScreenState") == PlayingScreenState.WaitingForA);
            Assert.Equal(0, players[0].Score);
            Assert.Equal(1, players[1].Score);
            Assert.Equal(3, d.Get<List<DialogMessage>>("messagesToShow").Count);
            // Four A presses from pad Two get past the three messages and deal a new hand. The new
            // hand is empty while the scores are kept.
            d.Press(PlayerIndex.Two, Buttons.A, Buttons.A, Buttons.A, Buttons.A);
            Assert.Equal(PlayingScreenState.Playing, d.Get<PlayingScreenState>("playingScreenState"));
            Assert.Null(players[1].Hand.getCard(0, 0));
            Assert.Equal(1, players[1].Score);
        }

        [Fact]
        public void SpeedGameCountsDownThenPlacesForTheHumanWhoDidNot()
        {
            GameDriver d = new GameDriver();
            // A one-unit speed time makes the timer run out within the Until loops below.
            PokerSquaresGame.settings.speedGameTime = 1;

            d.ToMainMenu().StartGame(PlayerIndex.Two, PlayerIndex.Three);
            Player[] players = d.Players();
            Assert.Equal(PlayingScreenState.CountDown, d.Get<PlayingScreenState>("playingScreenState"));
            // A new hand starts with a countdown that draws the game\3 texture.
            Assert.Contains("game\\3", GameDriver.Textures());

            d.Until(() => d.Get<PlayingScreenState>("playingScreenState") == PlayingScreenState.Playing);
            // Only pad Two places a card, so pad Three's timer is left to run.
            d.Place(PlayerIndex.Two, 2, 2);
            Assert.DoesNotContain("Timer", AudioEngine.CuesPlayed);
            d.Until(() => AudioEngine.CuesPlayed.Contains("Timer"));
            Assert.Null(players[1].Hand.getCard(0, 0));

            d.Until(() => d.Get<PlayingScreenState>("playingScreenState") == PlayingScreenState.CountDown);
            // When time runs out, the game puts pad Three's card at (0,0). That is the same Card
            // object pad Two put at (2,2). A new countdown then begins with both Played flags
            // cleared.
            Assert.Same(players[0].Hand.getCard(2, 2), players[1].Hand.getCard(0, 0));
            Assert.Null(players[0].Hand.getCard(0, 0));
            Assert.False(players[0].Played || players[1].Played);
        }

        [Fact]
        public void PauseResumesTheSameHandOrLeavesToTheMainMenu()
        {
            GameDriver d = new GameDriver().ToMainMenu().StartGame((PlayerIndex?)null);
            Hand hand = d.Players()[0].Hand;
            d.Place(null, 0, 0);
            Card first = hand.getCard(0, 0);

            d.Press(Keys.Escape);
            Assert.Contains("Pause Screen", GameDriver.Strings());
            // A second Escape resumes the same hand, with the first card still at (0,0).
            d.Press(Keys.Escape);
            Assert.Equal(GameState.PlayingScreen, d.Get<GameState>("gameState"));
            Assert.Same(first, hand.getCard(0, 0));
            d.Place(null, 1, 0);

            d.Press(Keys.S);
            Assert.Contains("to exit current game", GameDriver.Strings());
            d.Press(Keys.X);
            Assert.Equal(GameState.MainMenuScreen, d.Get<GameState>("gameState"));
            Assert.Contains("Options", GameDriver.Strings());
            d.Press(Keys.Down);
            // After leaving a game, Down from the main menu's selection lands on High Scores.
            Assert.Equal(MainMenuOption.HighScores, d.Get<MainMenuOption>("mainMenuOption"));
        }
    }
}
