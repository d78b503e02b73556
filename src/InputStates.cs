/*
 * Tracks keyboard and four gamepad states across two successive polls so that a press counts only
 * on the poll where a key or button goes from up to down. updateStates must be called once per
 * update before any query, since every query compares the current snapshot with the previous one.
 * Pad queries either target one slot by index or, when StartPlayerIndex is -1, scan slots 0 to 3,
 * and the thumbstick queries also keep per-pad, per-direction hold timers that give a slower
 * auto-repeat. Helpers such as wasUp and wasA combine a keyboard key with the matching pad input.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace PokerSquares
{
    public class InputStates
    {
        private KeyboardState prevKeyboardState;
        private KeyboardState currKeyboardState;

        private GamePadState[] prevGamePadState;
        private GamePadState[] currGamePadState;

        // thumbstickMS is the time that a players left thumbstick has been held in an UP, DOWN, LEFT, RIGHT direction
        // We use this, along with knowing if the thumbstick has moved in that direction and waiting an amount of time
        // that isnt as quick as scrolling with the d-pad. 
        double[][] thumbstickMS;

        public int StartPlayerIndex
        {
            get { return startPlayerIndex; }
            set { startPlayerIndex = value; }
        }
        /// <summary>
        /// -1 means no pad is singled out, so the pad queries without an index search all four
        /// slots.
        /// </summary>
        int startPlayerIndex = -1;

        public InputStates()
        {
            prevGamePadState = new GamePadState[4];
            currGamePadState = new GamePadState[4];

            thumbstickMS = new double[4][];
            for (int i = 0; i < thumbstickMS.Length; i++)
            {
                thumbstickMS[i] = new double[4];
            }
        }

        /// <summary>
        /// Current becomes previous before new state is read, which is what makes the up-to-down
        /// comparison work; on the first call the previous snapshot is the default state with
        /// nothing pressed, so anything already held then counts as a fresh press.
        /// </summary>
        public void updateStates()
        {
            // Keyboard state
            prevKeyboardState = currKeyboardState;
            currKeyboardState = Keyboard.GetState();

            // Gamepad state
            for (int j = 0; j < prevGamePadState.Length; j++)
            {
                prevGamePadState[j] = currGamePadState[j];
            }
            // Slot j holds the pad for PlayerIndex j+1, so index 0 means player one throughout
            // this class.
            currGamePadState[0] = GamePad.GetState(PlayerIndex.One);
            currGamePadState[1] = GamePad.GetState(PlayerIndex.Two);
            currGamePadState[2] = GamePad.GetState(PlayerIndex.Three);
            currGamePadState[3] = GamePad.GetState(PlayerIndex.Four);
        }

        public bool wasKeyPressed(Keys key)
        {
            return (currKeyboardState.IsKeyDown(key) && prevKeyboardState.IsKeyUp(key));
        }

        public bool wasButtonPressed(Buttons button)
        {
            if (startPlayerIndex != -1)
            {
                // Once a pad is chosen, presses on the other pads are ignored entirely.
                return wasButtonPressed(button, startPlayerIndex);
            }

            // Search for the button in any of these slots
            if (wasButtonPressed(button, 0))
            {
                return true;
            }

            if (wasButtonPressed(button, 1))
            {
                return true;
            }

            if (wasButtonPressed(button, 2))
            {
                return true;
            }

            if (wasButtonPressed(button, 3))
            {
                return true;
            }

            return false;
        }

        public bool wasButtonPressed(Buttons button, int index)
        {
            // Returns false instead of indexing the arrays, so a pad index of -1 never reports a
            // press.
            if (index == -1)
            {
                return false;
            }

            return (currGamePadState[index].IsButtonDown(button) && prevGamePadState[index].IsButtonUp(button));
        }

        public int whoPressedButton(Buttons button)
        {
            // Pads are checked in order 0 to 3 and the first one with a fresh press wins; -1 comes
            // back when none was pressed, the same value the index overloads treat as no pad.
            if (wasButtonPressed(button, 0))
            {
                return 0;
            }

            if (wasButtonPressed(button, 1))
            {
                return 1;
            }

            if (wasButtonPressed(button, 2))
            {
                return 2;
            }

            if (wasButtonPressed(button, 3))
            {
                return 3;
            }

            return -1;
        }

        /// <summary>
        /// The scan stops at the first pad that returns true, so pads later in the order do not
        /// have their hold timers advanced on that call.
        /// </summary>
        public bool wasLeftThumbstickMovement(Buttons button, GameTime gt)
        {
            if (startPlayerIndex != -1)
            {
                return wasLeftThumbstickMovement(button, gt, startPlayerIndex);
            }

            // Search for the button in any of these slots
            if (wasLeftThumbstickMovement(button, gt, 0))
            {
                return true;
            }

            if (wasLeftThumbstickMovement(button, gt, 1))
            {
                return true;
            }

            if (wasLeftThumbstickMovement(button, gt, 2))
            {
                return true;
            }

            if (wasLeftThumbstickMovement(button, gt, 3))
            {
                return true;
            }

            return false;
        }

        public bool wasLeftThumbstickMovement(Buttons button, GameTime gt, int index)
        {
            if (index == -1)
            {
                return false;
            }

            // We need an array for each GamePad, but we also need the array to stor the different directions: the slot we store the "how long has this thumbstick moved that way" data at
            int directionIndex = 0;

            // Any direction other than right, up or down, including LeftThumbstickLeft, falls into
            // slot 0.
            if (button == Buttons.LeftThumbstickRight)
            {
                directionIndex = 1;
            }
            if (button == Buttons.LeftThumbstickUp)
            {
                directionIndex = 2;
            }
            if (button == Buttons.LeftThumbstickDown)
            {
                directionIndex = 3;
            }

            // If the button is down
            if (currGamePadState[index].IsButtonDown(button))
            {
                // If the button was up
                if (prevGamePadState[index].IsButtonUp(button))
                {
                    // Reset this variable to 0
                    thumbstickMS[index][directionIndex] = 0;
                    // A fresh push fires immediately and restarts the hold timer for that
                    // direction.
                    return true;
                }
                else
                {
                    // Was down, is down, so increment the variable. If it's above a threshold, say true.
                    thumbstickMS[index][directionIndex] += gt.ElapsedGameTime.TotalMilliseconds;
                    // While held, frame time keeps adding up and the method fires again once the
                    // total passes 240 ms, then starts over from 0: at about 16.7 ms per frame,
                    // the 15th held frame after the push reaches roughly 250 ms and returns true.
                    if (thumbstickMS[index][directionIndex] > 240)
                    {
                        thumbstickMS[index][directionIndex] = 0;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Releasing the stick leaves the timer as it is, but the next push resets it in
                // the fresh-press branch, so old hold time never carries over.
                return false;
            }
        }

        public int countAttachedControllers()
        {
            int count = 0;

            // Reads only the latest snapshot, so the count reflects connections as of the last
            // updateStates call.
            for (int i = 0; i < currGamePadState.Length; i++)
            {
                if (currGamePadState[i].IsConnected)
                {
                    count++;
                }
            }

            return count;
        }

        public bool wasUp(GameTime gt)
        {
            // The || chain stops at the first true input, so on a poll where the key or d-pad
            // fires, the thumbstick timer is not advanced.
            return wasKeyPressed(Keys.Up) || wasButtonPressed(Buttons.DPadUp) || wasLeftThumbstickMovement(Buttons.LeftThumbstickUp, gt);
        }

        public bool wasUp(Keys k, GameTime gt, int index)
        {
            // The caller supplies the key, and pad input comes only from the given slot; with an
            // index of -1 only the key is checked.
            return wasKeyPressed(k) || wasButtonPressed(Buttons.DPadUp, index) || wasLeftThumbstickMovement(Buttons.LeftThumbstickUp, gt, index);
        }

        public bool wasDown(GameTime gt)
        {
            return wasKeyPressed(Keys.Down) || wasButtonPressed(Buttons.DPadDown) || wasLeftThumbstickMovement(Buttons.LeftThumbstickDown, gt);
        }

        public bool wasDown(Keys k, GameTime gt, int index)
        {
            return wasKeyPressed(k) || wasButtonPressed(Buttons.DPadDown, index) || wasLeftThumbstickMovement(Buttons.LeftThumbstickDown, gt, index);
        }

        public bool wasLeft(GameTime gt)
        {
            return wasKeyPressed(Keys.Left) || wasButtonPressed(Buttons.DPadLeft) || wasLeftThumbstickMovement(Buttons.LeftThumbstickLeft, gt);
        }

        public bool wasLeft(Keys k, GameTime gt, int index)
        {
            return wasKeyPressed(k) || wasButtonPressed(Buttons.DPadLeft, index) || wasLeftThumbstickMovement(Buttons.LeftThumbstickLeft, gt, index);
        }

        public bool wasRight(GameTime gt)
        {
            return wasKeyPressed(Keys.Right) || wasButtonPressed(Buttons.DPadRight) || wasLeftThumbstickMovement(Buttons.LeftThumbstickRight, gt);
        }

        public bool wasRight(Keys k, GameTime gt, int index)
        {
            return wasKeyPressed(k) || wasButtonPressed(Buttons.DPadRight, index) || wasLeftThumbstickMovement(Buttons.LeftThumbstickRight, gt, index);
        }

        public bool wasA()
        {
            return wasKeyPressed(Keys.Enter) || wasButtonPressed(Buttons.A);
        }

        public bool wasA(Keys k, int index)
        {
            return wasKeyPressed(k) || wasButtonPressed(Buttons.A, index);
        }

        public bool wasB()
        {
            // This and the remaining helpers each pair one fixed key with one pad button and
            // follow StartPlayerIndex through the index-free wasButtonPressed.
            return wasKeyPressed(Keys.Escape) || wasButtonPressed(Buttons.B);
        }

        public bool wasX()
        {
            return wasKeyPressed(Keys.X) || wasButtonPressed(Buttons.X);
        }

        public bool wasY()
        {
            return wasKeyPressed(Keys.Y) || wasButtonPressed(Buttons.Y);
        }

        public bool wasLeftTrigger()
        {
            return wasKeyPressed(Keys.L) || wasButtonPressed(Buttons.LeftTrigger);
        }

        public bool wasRightTrigger()
        {
            return wasKeyPressed(Keys.R) || wasButtonPressed(Buttons.RightTrigger);
        }

        public bool wasLeftShoulder()
        {
            return wasKeyPressed(Keys.Q) || wasButtonPressed(Buttons.LeftShoulder);
        }

        public bool wasRightShoulder()
        {
            return wasKeyPressed(Keys.P) || wasButtonPressed(Buttons.RightShoulder);
        }

        public bool wasStart()
        {
            return wasKeyPressed(Keys.S) || wasButtonPressed(Buttons.Start);
        }
    }
}
