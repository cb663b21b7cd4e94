using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace GrenadeGame.Camera
{
    /// <summary>
    /// Helper class for handling game input
    /// </summary>
    public class InputHelper
    {
        /// <summary>
        /// Gamepad state back in time
        /// </summary>
        private GamePadState _lastGamepadState;

        /// <summary>
        /// Latest known gamepad state
        /// </summary>
        private GamePadState _currentGamepadState;

        /// <summary>
        /// Set by the first Update. Until then, changing Index does not poll the pad.
        /// </summary>
        private bool refreshData;

        /// <summary>
        /// Player index to take control over
        /// </summary>
        private PlayerIndex _index = LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One);

        /// <summary>
        /// Input helper. Sorts out pre-character press/release events as
        /// well as releasing keys held for multiple frames.
        /// </summary>
        public InputHelper()
        {
        }


        /// <summary>
        /// Update the various internal buffers. Call this before you process
        /// any and all events for this frame.
        /// </summary>
        public void Update()
        {
            if (!refreshData)
            {
                refreshData = true;
            }
            // The old current state becomes the last state before the new read, so press checks
            // compare consecutive frames. Call this once per frame; a second call in the same
            // frame makes both states nearly equal and hides new presses.
            _lastGamepadState = _currentGamepadState;
            _currentGamepadState = GamePad.GetState(_index);
        }

        /// <summary>
        /// Previous game pad state. ie input state on the previous frame
        /// </summary>
        public GamePadState LastGamepadState
        {
            get { return _lastGamepadState; }
        }

        /// <summary>
        /// Current gamepad state
        /// </summary>
        public GamePadState CurrentGamepadState
        {
            get { return _currentGamepadState; }
        }

        /// <summary>
        /// Index of the current player we are handling game input for
        /// </summary>
        public PlayerIndex Index
        {
            get { return _index; }
            set
            {
                _index = value;

                if (refreshData)
                {
                    // Two reads fill both the last and current states from the new pad. This way
                    // the old pad's state cannot show up as a press or a stick velocity.
                    Update();
                    Update();
                }
            }
        }

        #region Queue accessors

        /// <summary>
        /// The position of the left thumbstick
        /// </summary>
        public Vector2 LeftStickPosition
        {
            get {
                    // Y is negated so pushing up gives a negative value, matching screen
                    // coordinates where Y grows downward.
                    return new Vector2(_currentGamepadState.ThumbSticks.Left.X, -CurrentGamepadState.ThumbSticks.Left.Y);
            }
        }

        /// <summary>
        /// The position of the right thumbstick
        /// </summary>
        public Vector2 RightStickPosition
        {
            get
            {
                return new Vector2(_currentGamepadState.ThumbSticks.Right.X, -_currentGamepadState.ThumbSticks.Right.Y);
            }
        }

        /// <summary>
        /// The velocity of the left thumbstick
        /// </summary>
        public Vector2 LeftStickVelocity
        {
            get
            {
                // Change since the previous Update, not per second: moving from 0.2 to 0.8 in one
                // frame gives 0.6.
                Vector2 left = _currentGamepadState.ThumbSticks.Left - _lastGamepadState.ThumbSticks.Left;
                return new Vector2(left.X, -left.Y);
            }
        }

        /// <summary>
        /// The velocity of the right thumbstick
        /// </summary>
        public Vector2 RightStickVelocity
        {
            get
            {
                Vector2 right = _currentGamepadState.ThumbSticks.Right - _lastGamepadState.ThumbSticks.Right;
                return new Vector2(right.X, -right.Y);
            }
        }

        /// <summary>
        /// The position of the left trigger
        /// </summary>
        public float LeftTriggerPosition
        {
            get { return _currentGamepadState.Triggers.Left; }
        }

        /// <summary>
        /// The position of the right trigger
        /// </summary>
        public float RightTriggerPosition
        {
            get { return _currentGamepadState.Triggers.Right; }
        }

        /// <summary>
        /// The velocity of the left trigger
        /// </summary>
        public float LeftTriggerVelocity
        {
            get
            {
                // Per-frame change. It is negative while the trigger is being released.
                return _currentGamepadState.Triggers.Left - _lastGamepadState.Triggers.Left;
            }
        }

        /// <summary>
        /// The velocity of the right trigger
        /// </summary>
        public float RightTriggerVelocity
        {
            get
            {
                return _currentGamepadState.Triggers.Right - _lastGamepadState.Triggers.Right;
            }
        }

        #endregion

        /// <summary>
        /// Returns true if "back" and "start" button are pressed
        /// </summary>
        public bool ExitRequested
        {
            // Both buttons must be held across two consecutive frames. The frame they go down does
            // not count.
            get { return IsCurPress(Buttons.Back) && IsCurPress(Buttons.Start); }
        }

        /// <summary>
        /// Returns true if a button has been pressed down
        /// </summary>
        /// <param name="button">Determines button</param>
        /// <returns></returns>
        public bool IsNewPress(Buttons button)
        {
            // True only on the first frame the button is down.
            return (_lastGamepadState.IsButtonUp(button) &&
                    _currentGamepadState.IsButtonDown(button));
        }

        /// <summary>
        /// Returns true if a button is being held down
        /// </summary>
        /// <param name="button">Determines button</param>
        /// <returns></returns>
        public bool IsCurPress(Buttons button)
        {
            // False on the first frame of a press, because the last state must also be down.
            return (_lastGamepadState.IsButtonDown(button) &&
                    _currentGamepadState.IsButtonDown(button));
        }

        /// <summary>
        /// Returns true if a button is not being held down and has
        /// been pressed previously
        /// </summary>
        /// <param name="button">Determines button</param>
        /// <returns></returns>
        public bool IsOldPress(Buttons button)
        {
            // True only on the frame the button is released.
            return (_lastGamepadState.IsButtonDown(button) &&
                    _currentGamepadState.IsButtonUp(button));
        }

    }
}
