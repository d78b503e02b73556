// Stand-in for XNA 3.1's keyboard and Xbox 360 controllers (Microsoft.Xna.Framework.Input).
// Presses queued by Game.Run (from standard input) or by a test come out in order: each is down
// for one GetState call of its device and up on the next. All four pads are connected.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        Enter,
        Escape,
        Up,
        Down,
        Left,
        Right,
        L,
        P,
        Q,
        R,
        S,
        X,
        Y,
    }

    public enum Buttons
    {
        A,
        B,
        X,
        Y,
        Start,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        LeftShoulder,
        RightShoulder,
        LeftTrigger,
        RightTrigger,
        LeftThumbstickUp,
        LeftThumbstickDown,
        LeftThumbstickLeft,
        LeftThumbstickRight,
    }

    /// <summary>
    /// One queue for the keyboard (device -1) and the four pads (0 to 3), so presses on different
    /// devices are seen in the order they were queued, never in the same frame.
    /// </summary>
    internal static class PressQueue
    {
        internal class Press
        {
            public int Device;
            public int Code;
            public int CallsLeft;
        }

        static readonly Queue<Press> queue = new Queue<Press>();
        static Press held;

        internal static void Add(int device, int code, int calls)
        {
            lock (queue)
            {
                queue.Enqueue(new Press { Device = device, Code = code, CallsLeft = calls });
            }
        }

        /// <summary>
        /// The code that is down for this call of the device's GetState, or -1 for none.
        /// </summary>
        internal static int Next(int device)
        {
            lock (queue)
            {
                if (held == null && queue.Count > 0 && queue.Peek().Device == device)
                {
                    held = queue.Dequeue();
                }
                if (held == null || held.Device != device)
                {
                    return -1;
                }
                if (held.CallsLeft == 0)
                {
                    held = null;
                    return -1;
                }
                held.CallsLeft--;
                return held.Code;
            }
        }
    }

    public struct KeyboardState
    {
        readonly Keys? down;

        internal KeyboardState(Keys? down)
        {
            this.down = down;
        }

        public bool IsKeyDown(Keys key)
        {
            return down == key;
        }

        public bool IsKeyUp(Keys key)
        {
            return down != key;
        }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            int code = PressQueue.Next(-1);
            return new KeyboardState(code == -1 ? (Keys?)null : (Keys)code);
        }

        public static void Press(Keys key)
        {
            PressQueue.Add(-1, (int)key, 1);
        }
    }

    public struct GamePadState
    {
        readonly Buttons? down;
        readonly bool connected;

        internal GamePadState(Buttons? down)
        {
            this.down = down;
            connected = true;
        }

        public bool IsConnected
        {
            get { return connected; }
        }

        public bool IsButtonDown(Buttons button)
        {
            return down == button;
        }

        public bool IsButtonUp(Buttons button)
        {
            return down != button;
        }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            int code = PressQueue.Next((int)playerIndex);
            return new GamePadState(code == -1 ? (Buttons?)null : (Buttons)code);
        }

        /// <summary>
        /// The button stays down for the given number of GetState calls of that pad (a held
        /// thumbstick, say), then goes up.
        /// </summary>
        public static void Press(PlayerIndex playerIndex, Buttons button, int calls = 1)
        {
            PressQueue.Add((int)playerIndex, (int)button, calls);
        }
    }
}
