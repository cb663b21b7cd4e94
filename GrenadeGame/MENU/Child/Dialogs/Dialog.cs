/*
 * A centred yes/no box with a customer sprite as the cursor beside one of two rows. Update reads
 * the pad: DPad presses move the cursor at once, the sticks move it only when the repeat counter
 * is full, A answers through OnReturn with whether the upper row is chosen, and B answers no.
 * Subclasses only choose the box texture.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.Camera;

namespace GrenadeGame.MENU.Child.Dialogs
{
    /// <summary>
    /// A yes/no question answered with the pad: the customer cursor picks Yes or No, A answers, B says no.
    /// </summary>
    class Dialog
    {
        public delegate void ReturnDelegate(bool YesNo);
        public event ReturnDelegate OnReturn;

        private Texture2D _menuSprite;
        private Texture2D _customer;
        private Vector2 _screenSize;
        private Vector2 _customerSpriteSize = new Vector2(58, 60);
        private List<Vector2> _curPosition = new List<Vector2>();
        private int _currentCurPos;
        private int _activeCtr;
        private int _activeCtrMax = 15;
        private InputHelper _input;

        public Dialog(ContentManager Content, Vector2 screenSize, InputHelper input, string sprite)
        {
            _input = input;
            _screenSize = screenSize;
            _menuSprite = Content.Load<Texture2D>(sprite);
            _customer = Content.Load<Texture2D>("Customer/CustomerAS");

            // Yes, then No
            for (int i = 1; i < 3; i++)
            {
                // Row 0 (Yes) sits a third of the way down the box and row 1 (No) two thirds, both
                // half a cursor width left of the box's left edge.
                _curPosition.Add(new Vector2(_screenSize.X / 2 - _menuSprite.Width / 2 - _customerSpriteSize.X / 2, _screenSize.Y / 2 - _menuSprite.Height / 2 + (_menuSprite.Height * i) / 3 - _customerSpriteSize.Y / 2));
            }

            ResetCursor();
        }

        /// <summary>
        /// Puts the cursor on No.
        /// </summary>
        public void ResetCursor()
        {
            _currentCurPos = 1;
            // Filling the counter lets the stick move the cursor straight away.
            _activeCtr = _activeCtrMax;
        }

        public void Update(GameTime time)
        {
            // The branches are exclusive, so an update that reads up or down does not read A or B,
            // even when the cursor cannot move further.
            if (_input.IsNewPress(Buttons.DPadDown) || ((_input.CurrentGamepadState.ThumbSticks.Right.Y < 0 || _input.CurrentGamepadState.ThumbSticks.Left.Y < 0) && _activeCtr == _activeCtrMax))
            {
                if (_currentCurPos < 1)
                {
                    // Zeroing the counter blocks stick moves for the next 15 updates.
                    _activeCtr = 0;
                    _currentCurPos++;
                }
            }
            else if (_input.IsNewPress(Buttons.DPadUp) || ((_input.CurrentGamepadState.ThumbSticks.Right.Y > 0 || _input.CurrentGamepadState.ThumbSticks.Left.Y > 0) && _activeCtr == _activeCtrMax))
            {
                if (_currentCurPos > 0)
                {
                    _activeCtr = 0;
                    _currentCurPos--;
                }
            }
            else if (_input.IsNewPress(Buttons.A))
            {
                // A answers yes only with the cursor on row 0.
                OnReturn(_currentCurPos == 0);
            }
            else if (_input.IsNewPress(Buttons.B))
            {
                OnReturn(false);
            }

            if (_activeCtr < _activeCtrMax)
            {
                _activeCtr++;
            }
        }

        public void Draw(SpriteBatch batch)
        {
            batch.Draw(_menuSprite, new Rectangle((int)(_screenSize.X / 2 - _menuSprite.Width / 2), (int)(_screenSize.Y / 2 - _menuSprite.Height / 2), _menuSprite.Width, _menuSprite.Height), Color.White);

            int idx = 0;
            if (_activeCtr < _activeCtrMax)
            {
                // While the counter refills after a move, the second frame of the customer sheet,
                // 58 pixels in, is shown.
                idx = 58;
            }
            batch.Draw(_customer, new Rectangle((int)_curPosition[_currentCurPos].X, (int)_curPosition[_currentCurPos].Y, 58, 60), new Rectangle(idx, 0, 58, 60), Color.White, 0, _customerSpriteSize / 2, SpriteEffects.None, 0.5f);
        }
    }
}
