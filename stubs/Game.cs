// Stand-in for XNA 3.1's game loop (Microsoft.Xna.Framework): no window, no engine. Run() steps
// the game every 1/60 s of real time and prints what it draws; RunOneFrame() steps it for tests.
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One = 0,
        Two,
        Three,
        Four,
    }

    public interface IGameComponent
    {
        void Initialize();
    }

    public class GameComponentCollection : Collection<IGameComponent>
    {
    }

    public class GameTime
    {
        internal TimeSpan totalRealTime;
        internal TimeSpan elapsedGameTime;

        public TimeSpan TotalRealTime
        {
            get { return totalRealTime; }
        }

        public TimeSpan ElapsedGameTime
        {
            get { return elapsedGameTime; }
        }
    }

    public class GraphicsDeviceManager
    {
        public int PreferredBackBufferWidth = 800;
        public int PreferredBackBufferHeight = 600;

        public GraphicsDeviceManager(Game game)
        {
            game.graphicsDeviceManager = this;
        }
    }

    public class Game : IDisposable
    {
        static readonly TimeSpan frameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        /// <summary>
        /// True while Run() drives the game: frames, cues and volumes then go to standard output.
        /// </summary>
        internal static bool printing;

        internal GraphicsDeviceManager graphicsDeviceManager;
        GraphicsDevice graphicsDevice;
        readonly ContentManager content = new ContentManager();
        readonly GameComponentCollection components = new GameComponentCollection();
        readonly GameTime gameTime = new GameTime();
        bool initialized;
        volatile bool exitRequested;
        volatile bool screenRequested;
        string lastPrinted = "";

        public ContentManager Content
        {
            get { return content; }
        }

        public GameComponentCollection Components
        {
            get { return components; }
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
        }

        public bool IsActive
        {
            // Always true in this stub, whereas XNA's Game reports false while its window is not
            // the focused one.
            get { return true; }
        }

        /// <summary>
        /// Lets a test see that the game asked to end.
        /// </summary>
        public bool ExitRequested
        {
            get { return exitRequested; }
        }

        /// <summary>
        /// Unlike XNA's Run, this opens no window and takes its input as text lines from standard
        /// input, read on a background thread.
        /// </summary>
        public void Run()
        {
            printing = true;
            Thread reader = new Thread(readStandardInput);
            reader.IsBackground = true;
            reader.Start();

            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan nextFrame = TimeSpan.Zero;
            while (!exitRequested)
            {
                RunOneFrame();
                printFrame();
                nextFrame += frameTime;
                TimeSpan wait = nextFrame - clock.Elapsed;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
            }
            UnloadContent();
        }

        public void RunOneFrame()
        {
            if (!initialized)
            {
                initialized = true;
                graphicsDevice = new GraphicsDevice(graphicsDeviceManager.PreferredBackBufferWidth, graphicsDeviceManager.PreferredBackBufferHeight);
                Initialize();
            }
            // Each step gets exactly one frame of elapsed time, and the real-time total grows by
            // that same frame, so both ignore the wall clock. XNA measures TotalRealTime from the
            // real clock.
            gameTime.elapsedGameTime = frameTime;
            gameTime.totalRealTime += frameTime;
            Update(gameTime);
            Draw(gameTime);
        }

        public void Exit()
        {
            exitRequested = true;
        }

        protected virtual void Initialize()
        {
            foreach (IGameComponent component in components)
            {
                component.Initialize();
            }
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        public void Dispose()
        {
        }

        private void printFrame()
        {
            if (screenRequested)
            {
                screenRequested = false;
                foreach (DrawCall call in SpriteBatch.LastFrame)
                {
                    Console.WriteLine(call);
                }
            }
            string strings = string.Join(" | ", SpriteBatch.LastFrame.FindAll(c => c.Text != null).ConvertAll(c => c.Text));
            if (strings.Length > 0 && strings != lastPrinted)
            {
                Console.WriteLine(strings);
                lastPrinted = strings;
            }
        }

        /// <summary>
        /// Each line is a key name ("Enter"), a pad and a button ("Two A"), or "screen".
        /// </summary>
        private void readStandardInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                Keys key;
                PlayerIndex pad;
                Buttons button;
                if (words.Length == 1 && words[0] == "screen")
                {
                    screenRequested = true;
                }
                else if (words.Length == 1 && Enum.TryParse(words[0], out key))
                {
                    Keyboard.Press(key);
                }
                else if (words.Length == 2 && Enum.TryParse(words[0], out pad) && Enum.TryParse(words[1], out button))
                {
                    GamePad.Press(pad, button);
                }
                else if (words.Length > 0)
                {
                    Console.WriteLine("unknown input: " + line);
                }
            }
        }
    }

    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public override string ToString()
        {
            return "{X:" + X + " Y:" + Y + "}";
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public override string ToString()
        {
            return "{X:" + X + " Y:" + Y + " Width:" + Width + " Height:" + Height + "}";
        }
    }
}
