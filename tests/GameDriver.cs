using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PokerSquares
{
    /// <summary>
    /// Starts a PokerSquaresGame as the program does, on a fresh stand-in, and steps it frame by
    /// frame. The game keeps its state in static fields (one game per process on the Xbox), so
    /// those are put back to their first values before each start.
    /// </summary>
    public class GameDriver
    {
        public readonly PokerSquaresGame Game;
        public readonly string SaveFolder;

        public GameDriver(bool trial = true, string saveFolder = null)
        {
            Guide.IsTrialMode = trial;
            Guide.MarketplaceRequests.Clear();
            SignedInGamer.SignedInGamers.Clear();
            AudioEngine.CuesPlayed.Clear();
            AudioEngine.Volumes.Clear();
            SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "pokersquares-" + Guid.NewGuid());
            StorageDevice.RootDirectory = SaveFolder;
            StorageDevice.Device.IsConnected = true;

            SetStatic("storageDevice", null);
            SetStatic("storageDeviceWasConnected", false);
            SetStatic("saveSettingsToDisk", false);
            SetStatic("saveHighScoresToDisk", false);
            SetStatic("startedSound", false);
            PokerSquaresGame.settings = new Settings();

            Game = new PokerSquaresGame();
        }

        public static void SetStatic(string name, object value)
        {
            typeof(PokerSquaresGame).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }

        public T Get<T>(string name)
        {
            return (T)typeof(PokerSquaresGame).GetField(name, BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game);
        }

        public string SavedFile(string name)
        {
            return Path.Combine(SaveFolder, "PokerSquares", name);
        }

        /// <summary>
        /// Runs until the main menu takes input: the loading title lasts 300 frames (5 s of game
        /// clock), and the loading thread may need real time too.
        /// </summary>
        public GameDriver ToMainMenu()
        {
            Frames(300);
            Until(() => Strings().Contains("Exit"));
            if (!Guide.IsTrialMode)
            {
                // The full game reads its saved data on a thread of its own.
                Until(() => Get<bool>("saveHighScoresToDisk") || Get<List<DialogMessage>>("messagesToShow").Count > 0);
            }
            return Frames(40);
        }

        public GameDriver Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Game.RunOneFrame();
            }
            return this;
        }

        /// <summary>
        /// Steps frames until the condition holds, giving the game's own threads real time.
        /// </summary>
        public GameDriver Until(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out; the screen shows: " + string.Join(" | ", Strings()));
                Game.RunOneFrame();
                Thread.Sleep(1);
            }
            return this;
        }

        /// <summary>
        /// Each press is followed by enough frames for the screen's moves to settle.
        /// </summary>
        public GameDriver Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Keyboard.Press(key);
                Frames(90);
            }
            return this;
        }

        public GameDriver Press(PlayerIndex pad, params Buttons[] buttons)
        {
            foreach (Buttons button in buttons)
            {
                GamePad.Press(pad, button);
                Frames(90);
            }
            return this;
        }

        public Player[] Players()
        {
            return Get<Player[]>("players");
        }

        /// <summary>
        /// Opens Play from the main menu, dismisses the trial note, joins the given humans (null
        /// for the keyboard) and A.I. players, and starts the deal.
        /// </summary>
        public GameDriver StartGame(params PlayerIndex?[] humans)
        {
            return StartGame(humans, 0);
        }

        public GameDriver StartGame(PlayerIndex?[] humans, int aiPlayers)
        {
            Press(Keys.Enter);
            if (Guide.IsTrialMode)
            {
                Assert.Contains("Note! The Trial Game Always Deals the Same Cards!", Strings());
                Press(Keys.Enter);
            }
            foreach (PlayerIndex? pad in humans)
            {
                Tap(pad, Keys.Enter, Buttons.A);
            }
            for (int i = 0; i < aiPlayers; i++)
            {
                Press(Keys.X);
            }
            return Press(Keys.S);
        }

        /// <summary>
        /// A key for the keyboard player (null), or a button on a pad, then two frames: one with
        /// it down and one with it up.
        /// </summary>
        public GameDriver Tap(PlayerIndex? pad, Keys key, Buttons button)
        {
            if (pad.HasValue)
            {
                GamePad.Press(pad.Value, button);
            }
            else
            {
                Keyboard.Press(key);
            }
            return Frames(2);
        }

        /// <summary>
        /// Moves the human's cursor to column i, row j and presses A.
        /// </summary>
        public GameDriver Place(PlayerIndex? pad, int i, int j)
        {
            int padIndex = pad.HasValue ? (int)pad.Value : -1;
            Player player = Players().First(p => p != null && !p.IsAI && p.PadIndex == padIndex);
            while (player.Cursor.i != i || player.Cursor.j != j)
            {
                if (player.Cursor.i < i)
                {
                    Tap(pad, Keys.Right, Buttons.DPadRight);
                }
                else if (player.Cursor.i > i)
                {
                    Tap(pad, Keys.Left, Buttons.DPadLeft);
                }
                else if (player.Cursor.j < j)
                {
                    Tap(pad, Keys.Down, Buttons.DPadDown);
                }
                else
                {
                    Tap(pad, Keys.Up, Buttons.DPadUp);
                }
            }
            return Tap(pad, Keys.Enter, Buttons.A);
        }

        /// <summary>
        /// The 25 squares row by row, left to right on even rows and back on odd ones.
        /// </summary>
        public static IEnumerable<Coordinate> Snake()
        {
            for (int j = 0; j < 5; j++)
            {
                for (int k = 0; k < 5; k++)
                {
                    yield return new Coordinate(j % 2 == 0 ? k : 4 - k, j);
                }
            }
        }

        public static List<string> Strings()
        {
            return SpriteBatch.LastFrame.Where(c => c.Text != null).Select(c => c.Text).ToList();
        }

        public static List<string> Textures()
        {
            return SpriteBatch.LastFrame.Where(c => c.Texture != null).Select(c => c.Texture.ToString()).ToList();
        }

        public static Color ColourOf(string text)
        {
            return SpriteBatch.LastFrame.Last(c => c.Text == text).Color;
        }
    }
}
