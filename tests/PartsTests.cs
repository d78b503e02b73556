/*
 * Checks smaller game parts one at a time: a score that moves across the screen in steps, a menu
 * blade sliding out, back, to the title and home, and the input states' one-shot presses,
 * start-pad filter and stick repeat. It also checks algorithm score statistics and the winners'
 * message. Blade positions are read by drawing into a sprite batch and taking the first recorded
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace PokerSquares
{
    public class PartsTests
    {
        [Theory]
        [InlineData(0, 0, 10, 7, 3)]
        [InlineData(603, 355, 129, 82, 40)]
        public void AMovingScoreArrivesExactlyOnItsLastStep(int x, int y, int destX, int destY, int steps)
        {
            // The score lands exactly even when the distance does not divide by the steps: 474
            // pixels over 40 steps is 11.85 a step, yet X ends on 129.
            MovingScore score = new MovingScore(5, x, y);
            score.moveScoreTo(destX, destY, steps);
            for (int i = 1; i < steps; i++)
            {
                score.moveScoreOneStep();
                Assert.False(score.haveArrived());
            }
            score.moveScoreOneStep();
            Assert.True(score.haveArrived());
            Assert.Equal(new[] { destX, destY }, new[] { score.X, score.Y });
        }

        static Vector2 PositionOf(MenuOptionBlade blade)
        {
            SpriteBatch batch = new SpriteBatch(null);
            batch.Begin();
            blade.draw(batch, null);
            batch.End();
            return SpriteBatch.LastFrame[0].Position;
        }

        static void UpdateUntil(MenuOptionBlade blade, Func<bool> state)
        {
            // Capped at 100 updates, so a blade that never reaches the state fails the assert
            // instead of looping.
            for (int i = 0; i < 100 && !state(); i++)
            {
                blade.update();
            }
            Assert.True(state());
        }

        [Fact]
        public void ABladeRetractsAndReturnsAndGlidesToTheTitleAndBackToWhereItBegan()
        {
            Texture2D image = new Texture2D(null, 660, 48, 1, TextureUsage.None, SurfaceFormat.Color);
            MenuOptionBlade blade = new MenuOptionBlade(new Vector2(-69, 453), null, "How to Play", image, true);
            // Settles the blade in its normal place so its start position can be read.
            blade.returnFromRetract();
            UpdateUntil(blade, blade.isNormal);
            Vector2 start = PositionOf(blade);
            Assert.Equal(new[] { -69f, 453f }, new[] { start.X, start.Y });

            blade.retract();
            UpdateUntil(blade, blade.isRetracted);
            // Retracting moves it at least its full 660-pixel width left of where it started.
            Assert.True(PositionOf(blade).X <= -69 - 660);
            blade.returnFromRetract();
            UpdateUntil(blade, blade.isNormal);
            Assert.Equal(start.X, PositionOf(blade).X);

            blade.moveToTitle();
            UpdateUntil(blade, blade.isAtTitle);
            // At the title the blade sits at (46, 203), with X compared to three decimals.
            Assert.Equal(46f, PositionOf(blade).X, 3);
            Assert.Equal(203f, PositionOf(blade).Y);
            blade.moveBackFromTitle();
            UpdateUntil(blade, blade.isNormal);
            Assert.Equal(start.X, PositionOf(blade).X, 3);
            Assert.Equal(start.Y, PositionOf(blade).Y);
        }

        static GameTime Elapsed(double milliseconds)
        {
            GameTime time = new GameTime();
            // Sets the non-public elapsedGameTime field through reflection so each update sees a
            // chosen elapsed time.
            typeof(GameTime).GetField("elapsedGameTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(time, TimeSpan.FromMilliseconds(milliseconds));
            return time;
        }

        [Fact]
        public void InputStatesSeeAPressOnceAndFollowTheStartPad()
        {
            InputStates input = new InputStates();
            Keyboard.Press(Keys.Enter);
            input.updateStates();
            // Enter counts as A, but only on the update where the press is first seen.
            Assert.True(input.wasA());
            input.updateStates();
            Assert.False(input.wasA());

            // With StartPlayerIndex 1, only pad Two counts for wasX. whoPressedButton still
            // reports pad Three's X as index 2, and returns -1 when no pad pressed Y.
            input.StartPlayerIndex = 1;
            GamePad.Press(PlayerIndex.Three, Buttons.X);
            input.updateStates();
            Assert.False(input.wasX());
            Assert.Equal(2, input.whoPressedButton(Buttons.X));
            Assert.Equal(-1, input.whoPressedButton(Buttons.Y));
            input.updateStates();

            GamePad.Press(PlayerIndex.Two, Buttons.X);
            input.updateStates();
            Assert.True(input.wasX());
            Assert.False(input.wasA(Keys.Enter, -1));
            input.updateStates();
        }

        [Fact]
        public void AHeldThumbstickRepeatsOnceMoreThan240MsHaveBuiltUp()
        {
            InputStates input = new InputStates();
            GamePad.Press(PlayerIndex.Four, Buttons.LeftThumbstickUp, 7);
            List<bool> seen = new List<bool>();
            for (int i = 0; i < 8; i++)
            {
                input.updateStates();
                seen.Add(input.wasUp(Elapsed(100)));
            }
            // Each held update adds 100 ms. The first reading fires at once, 100 and 200 ms build
            // up with nothing, and at 300 ms, past 240, it fires again and starts over.
            Assert.Equal(new[] { true, false, false, true, false, false, true, false }, seen);
        }

        [Fact]
        public void AlgorithmScoresKeepCountAverageWorstAndBestForBothSystems()
        {
            AlgorithmScore score = new AlgorithmScore("Test");
            // With no scores, worst starts at 100000 and best at 0, so the first score replaces
            // both.
            Assert.Equal("Test UK: count 0, average 0.0, worst 100000, best 0", score.getScore(ScoringSystem.UK));
            score.addScore(10, 20);
            score.addScore(31, 5);
            // addScore takes UK then USA points: UK 10 and 31 average 20.5, and USA 20 and 5
            // average 12.5.
            Assert.Equal("Test UK: count 2, average 20.5, worst 10, best 31", score.getScore(ScoringSystem.UK));
            Assert.Equal("Test USA: count 2, average 12.5, worst 5, best 20", score.getScore(ScoringSystem.USA));
        }

        [Fact]
        public void TheWinnersMessageTitleFollowsTheNumberOfWinners()
        {
            List<Player> one = new List<Player> { new Player(ComputerLevel.Easy, null) };
            DialogMessage message = new DialogMessage(one, Sound.GameWin);
            Assert.Equal("The Winner!", message.Line1);
            Assert.Null(message.Line2);
            Assert.True(message.ShowContinueButton);
            // The same list now holds two players, so the next message's title turns plural.
            one.Add(new Player(1, null));
            Assert.Equal("The Winners!", new DialogMessage(one, Sound.LoseAI).Line1);
        }
    }
}
