/*
 * Drives the menus with key and button presses and checks what is drawn, the state reached, the
 * settings changed and the audio cues and volumes. Each test starts a new game driver at the main
 * menu. It reads the drawn strings and textures, and reads fields such as gameState by name.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace PokerSquares
{
    public class MenuTests
    {
        [Fact]
        public void OptionsChangeEachSettingOnItsBladeAndTheLevelsReachTheAudio()
        {
            GameDriver d = new GameDriver().ToMainMenu();
            d.Press(Keys.Down, Keys.Down, Keys.Enter);
            // Labels and values alternate from index 1: index 2 is the A.I. level, 5 the speed, 7
            // the count down, 9 music, 11 sound FX and 13 the win score. Count Down starts greyed
            // out while the speed is No Limit.
            Assert.Equal(new[] { "Options", "A.I.  ", "Easiest", "Scoring System  ", "Speed Game  ", "No Limit", "Count Down  ", "3 seconds", "Music Level  ", "5", "Sound FX Level  ", "7", "Win Score  ", "50", "TRIAL MODE", "Buy Now" }, GameDriver.Strings());
            Assert.Contains("flags\\ukflag", GameDriver.Textures());
            Assert.Equal(Color.Gray, GameDriver.ColourOf("3 seconds"));

            // Left does not go below Easiest, so Left then Right lands on Easy.
            d.Press(Keys.Left, Keys.Right);
            Assert.Equal("Easy", GameDriver.Strings()[2]);
            // Switching to USA swaps the flag and shows the USA win score of 200 instead of the UK
            // 50.
            d.Press(Keys.Down, Keys.Right);
            Assert.Contains("flags\\usaflag", GameDriver.Textures());
            Assert.Equal("200", GameDriver.Strings()[13]);

            // Two Downs from Scoring System reach Music Level because the greyed Count Down is
            // skipped. Up skips it again on the way back to Speed Game.
            d.Press(Keys.Down, Keys.Down);
            Assert.Equal(OptionMenuOption.MusicLevel, d.Get<OptionMenuOption>("optionMenuOption"));
            d.Press(Keys.Up, Keys.Left);
            Assert.Equal(OptionMenuOption.SpeedGame, d.Get<OptionMenuOption>("optionMenuOption"));
            // Left from No Limit gives 10 seconds, stored as speedGameTime 5; the shown seconds
            // are twice the stored value.
            Assert.Equal("10 seconds", GameDriver.Strings()[5]);
            Assert.Equal(Color.White, GameDriver.ColourOf("3 seconds"));
            d.Press(Keys.Down, Keys.Left, Keys.Left, Keys.Left);
            Assert.Equal("No Count Down", GameDriver.Strings()[7]);

            d.Press(Keys.Down, Keys.Right);
            Assert.Equal("6", GameDriver.Strings()[9]);
            // Levels reach the audio as tenths: music 6 sets the Music volume to 0.6, and sound FX
            // 5 sets Default to 0.5.
            Assert.Equal(0.6f, AudioEngine.Volumes["Music"]);
            d.Press(Keys.Down, Keys.Left, Keys.Left);
            Assert.Equal("5", GameDriver.Strings()[11]);
            Assert.Equal(0.5f, AudioEngine.Volumes["Default"]);
            d.Press(Keys.Down, Keys.Right);
            // One Right raises the USA win score by 5, from 200 to 205. Down from Win Score wraps
            // back to A.I.
            Assert.Equal("205", GameDriver.Strings()[13]);
            d.Press(Keys.Down);
            Assert.Equal(OptionMenuOption.ComputerLevel, d.Get<OptionMenuOption>("optionMenuOption"));

            Settings settings = PokerSquaresGame.settings;
            Assert.Equal(new object[] { ComputerLevel.Easy, ScoringSystem.USA, 5, 0, 6, 5, 205, 50 },
                new object[] { settings.computerLevel, settings.scoringSystem, settings.speedGameTime, settings.countDownTime, settings.musicLevel, settings.soundEffectsLevel, settings.winScoreUSA, settings.winScoreUK });

            d.Press(Keys.Escape);
            // In trial mode, leaving Options shows a not-saved message, and Enter dismisses it.
            Assert.Contains("Settings not saved in Trial Mode", GameDriver.Strings());
            d.Press(Keys.Enter);
            Assert.Equal(GameState.MainMenuScreen, d.Get<GameState>("gameState"));
        }

        [Fact]
        public void HighScoresShowTheTableForTheChosenScoringSpeedAndPeriod()
        {
            GameDriver d = new GameDriver().ToMainMenu();
            HighScoreTables tables = d.Get<HighScoreTables>("highScoreTables");
            tables.considerScore(12, "Bob", new Settings());
            tables.considerScore(42, "Ann", new Settings { scoringSystem = ScoringSystem.USA, speedGameTime = 3 });
            // Writing straight into the all-time USA speed 3 array puts an Old 7 there that the
            // 30-day table lacks.
            tables.getHighScoreTable(HighScoreTime.ALL_TIME, ScoringSystem.USA, 3)[1] = new HighScoreEntry(7, System.DateTime.Today, "Old");

            d.Press(Keys.Down, Keys.Enter);
            Assert.Equal(new[] { "High Scores", "TRIAL MODE", "Buy Now", "12", "Bob", "Scoring System:", "to change", "Speed:", "No Limit", "to change", "Period:", "All Time" }, GameDriver.Strings().Take(12));
            // L changes the scoring system, R the speed and Q the period. Speed 3 shows as 6
            // seconds.
            d.Press(Keys.L);
            Assert.Contains("** EMPTY TABLE **", GameDriver.Strings());
            Assert.Contains("flags\\usaflag", GameDriver.Textures());
            d.Press(Keys.R, Keys.R, Keys.R);
            Assert.Equal(new[] { "42", "Ann", "7", "Old" }, GameDriver.Strings().Skip(3).Take(4));
            Assert.Contains("6 seconds", GameDriver.Strings());
            d.Press(Keys.Q);
            // The 30-day table holds only Ann, so Scoring System: follows her row directly.
            Assert.Equal(new[] { "42", "Ann", "Scoring System:" }, GameDriver.Strings().Skip(3).Take(3));
            Assert.Contains("Last 30 Days", GameDriver.Strings());
            // Three more Rs bring the speed round to No Limit, whose USA 30-day table is empty.
            d.Press(Keys.R, Keys.R, Keys.R);
            Assert.Contains("No Limit", GameDriver.Strings());
            Assert.Contains("** EMPTY TABLE **", GameDriver.Strings());

            d.Press(Keys.Escape);
            Assert.Equal(GameState.MainMenuScreen, d.Get<GameState>("gameState"));
        }

        [Fact]
        public void HowToPlayTurnsItsFivePagesAndRefusesPastEitherEnd()
        {
            GameDriver d = new GameDriver().ToMainMenu();
            d.Press(Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
            Assert.Contains("In Poker Squares 25 cards are randomly dealt, one at a time.", GameDriver.Strings());
            Assert.Equal(Color.Gray, GameDriver.ColourOf("Previous"));
            // Cues are cleared so the next assert sees only the BadA played for the refused step.
            AudioEngine.CuesPlayed.Clear();
            d.Press(Keys.Q);
            Assert.Equal(new[] { "BadA" }, AudioEngine.CuesPlayed);

            d.Press(Keys.P);
            Assert.Contains("Scoring System", GameDriver.Strings());
            // There are five pages. Three more Ps reach the last one, where Next is grey and
            // another P plays BadA, and Q steps back to page four.
            d.Press(Keys.P, Keys.P, Keys.P);
            Assert.Contains("There are 5 A.I. levels to play against. The following table", GameDriver.Strings());
            Assert.Equal(Color.Gray, GameDriver.ColourOf("Next"));
            d.Press(Keys.P);
            Assert.Equal("BadA", AudioEngine.CuesPlayed.Last());
            d.Press(Keys.Q);
            Assert.Contains("A game can be played as a speed game.  Here a player", GameDriver.Strings());

            d.Press(Keys.Escape);
            Assert.Equal(GameState.MainMenuScreen, d.Get<GameState>("gameState"));
        }

        [Fact]
        public void CreditBladesComeInAndGoOutOnB()
        {
            GameDriver d = new GameDriver().ToMainMenu();
            d.Press(Keys.Up, Keys.Up, Keys.Enter);
            // Credit lines alternate a role label and its name.
            Assert.Equal(new[] { "Credits", "Programming  ", "Alex R. Morgan", "Graphics  ", "Sam Morgan", "Music  ", "Grieg" }, GameDriver.Strings().Take(7));
            Assert.Equal(SubscreenMenuState.Normal, d.Get<SubscreenMenuState>("creditMenuState"));
            d.Press(Keys.Escape);
            Assert.Equal(GameState.MainMenuScreen, d.Get<GameState>("gameState"));
            Assert.Contains("How to Play", GameDriver.Strings());
        }

        [Fact]
        public void ExitGoesBackOrToTheBuyNowScreenWhereXEndsTheProgram()
        {
            GameDriver d = new GameDriver().ToMainMenu();
            // One Up from where the main menu starts selects Exit. Enter on the exit screen's
            // first choice, Back, returns to the main menu.
            d.Press(Keys.Up, Keys.Enter);
            Assert.Equal(new[] { "Exit", "Back", "Confirm Exit", "TRIAL MODE", "Buy Now" }, GameDriver.Strings());
            d.Press(Keys.Enter);
            Assert.Equal(GameState.MainMenuScreen, d.Get<GameState>("gameState"));

            // Confirming Exit in trial mode shows the buy-now text instead of ending; only X on
            // that screen requests the exit.
            d.Press(Keys.Enter, Keys.Down, Keys.Enter);
            Assert.Contains("You have been playing the Trial game.  You will have", GameDriver.Strings());
            Assert.False(d.Game.ExitRequested);
            d.Press(Keys.X);
            Assert.True(d.Game.ExitRequested);
        }

        [Fact]
        public void ConfirmExitInTheFullGameEndsTheProgram()
        {
            GameDriver d = new GameDriver(false).ToMainMenu();
            // Outside trial mode, Confirm Exit requests the exit at once, and the state stays on
            // the exit confirm screen.
            d.Press(Keys.Up, Keys.Enter, Keys.Down, Keys.Enter);
            Assert.True(d.Game.ExitRequested);
            Assert.Equal(GameState.ExitConfirmScreen, d.Get<GameState>("gameState"));
        }

        [Fact]
        public void BuyingChecksProfileLiveAndPrivilegeBeforeTheMarketplace()
        {
            GameDriver d = new GameDriver().ToMainMenu();
            // Buying is refused in turn for no signed-in profile, a profile not signed in to LIVE
            // and one without the purchase privilege. Each message is dismissed with Enter before
            // the next try.
            d.Press(Keys.Y);
            Assert.Contains("Profile must be signed in to Buy the Game", GameDriver.Strings());
            d.Press(Keys.Enter);

            SignedInGamer gamer = new SignedInGamer(PlayerIndex.One, "Ace", null, false, false);
            SignedInGamer.SignedInGamers.Add(gamer);
            d.Press(PlayerIndex.One, Buttons.Y);
            Assert.Contains("Profile must be XBox LIVE-enabled to Buy the Game", GameDriver.Strings());
            d.Press(Keys.Enter);
            gamer.IsSignedInToLive = true;
            d.Press(PlayerIndex.One, Buttons.Y);
            Assert.Contains("You are not allowed to Purchase Content", GameDriver.Strings());
            d.Press(Keys.Enter);
            Assert.Empty(Guide.MarketplaceRequests);

            gamer.Privileges.AllowPurchaseContent = true;
            d.Press(PlayerIndex.One, Buttons.Y);
            // Once every check passes, exactly one marketplace request is made, for player one,
            // and the game stays in trial mode.
            Assert.Equal(PlayerIndex.One, Assert.Single(Guide.MarketplaceRequests));
            Assert.Contains("TRIAL MODE", GameDriver.Strings());
        }

        [Fact]
        public void MenuActionsAndTheMusicReachTheAudio()
        {
            GameDriver d = new GameDriver().ToMainMenu();
            // Reaching the main menu plays GameMusic once, and the default levels 7 and 5 become
            // volumes 0.7 and 0.5.
            Assert.Equal(new[] { "GameMusic" }, AudioEngine.CuesPlayed);
            Assert.Equal(0.7f, AudioEngine.Volumes["Default"]);
            Assert.Equal(0.5f, AudioEngine.Volumes["Music"]);
            d.Press(Keys.Down, Keys.Enter, Keys.Escape);
            // Moving, selecting and backing out each play their own cue, in the order of the
            // presses.
            Assert.Equal(new[] { "GameMusic", "MoveBetweenBlades", "SelectBlade", "BackButton" }, AudioEngine.CuesPlayed);
        }

        [Fact]
        public void SignedInProfileGivesTheHumanItsGamertagAndPicture()
        {
            GameDriver d = new GameDriver().ToMainMenu();
            Texture2D picture = new Texture2D(d.Game.GraphicsDevice, 32, 32, 1, TextureUsage.None, SurfaceFormat.Color);
            SignedInGamer.SignedInGamers.Add(new SignedInGamer(PlayerIndex.Two, "Ace", picture, true, true));
            d.StartGame(PlayerIndex.One, PlayerIndex.Two);
            // Player one has no profile and gets Guest 1. Player two's profile supplies its
            // gamertag, which is drawn, and its 32x32 picture.
            Assert.Equal(new[] { "Guest 1", "Ace" }, d.Players().Take(2).Select(p => p.GamerTag));
            Assert.Contains("Ace", GameDriver.Strings());
            Assert.Contains("32x32", GameDriver.Textures());
        }
    }
}
