/*
 * The options screen, with four cursor rows: music, FX, ambience and return. Update moves the
 * cursor with the D-pad or either thumbstick, and A toggles the selected flag on the settings
 * object passed in. It then raises OnSettingsUpdate. B, or A on the return row, raises OnReturn.
 * Neither event is null-checked, so both need subscribers before Update runs. Draw shows the
 * settings stored by the most recent Update.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using GrenadeGame.Graphics;
using GrenadeGame.Camera;
using Microsoft.Xna.Framework.Input;

namespace GrenadeGame.MENU.Child
{
    class Options
    {
        #region delegates
        public delegate void ReturnDelegate(Options sender);
        public delegate void SettingsUpdateDelegate(OptionSettings settings);
        public event ReturnDelegate OnReturn;
        public event SettingsUpdateDelegate OnSettingsUpdate;
        #endregion
        #region fields

        private Vector2 _screenSize;
        private InputHelper _input;
        private Texture2D _customer;
        private Texture2D _mText;
        private Texture2D _hText;
        private Texture2D _on;
        private Texture2D _off;
        private Texture2D _gpad;
        private Texture2D _kbmouse;
        private OptionSettings _settings;

        /// <summary>
        /// The frame size in the customer sprite sheet, used for the cursor's origin and row
        /// offsets.
        /// </summary>
        private Vector2 _customerSpriteSize = new Vector2(58, 60);

        List<Vector2> _curPosition = new List<Vector2>();

        /// <summary>
        /// Index into _curPosition, kept within 0–3.
        /// </summary>
        private int _currentCurPos;
        /// <summary>
        /// A cooldown in Update calls. A thumbstick move is accepted only when it equals
        /// _activeCtrMax, and it then restarts at 0. It begins full so the first stick move works
        /// at once.
        /// </summary>
        private int _activeCtr;
        private int _activeCtrMax = 15;

        #endregion
        #region constructor

        public Options(ContentManager Content, Vector2 screenSize, InputHelper input)
        {
            _input = input;
            _screenSize = screenSize;
            _mText = Content.Load<Texture2D>("MENU/Options/Menu");
            _hText = Content.Load<Texture2D>("MENU/Options/Options");
            _customer = Content.Load<Texture2D>("Customer/CustomerAS");
            _on = Content.Load<Texture2D>("MENU/Options/on");
            _off = Content.Load<Texture2D>("MENU/Options/off");
            // The loop builds four rows at x = 1..4. All rows share one X, and Y steps by (menu
            // height/2 + 10)/3 in integer arithmetic; with a height of 300 the offsets are 53,
            // 106, 160 and 213.
            for (int x = 1; x < 5; x++)
            {
                _curPosition.Add(new Vector2(_screenSize.X / 2 - _mText.Width / 3 - 40 - (_customerSpriteSize.X / 3 * 2), _screenSize.Y / 2 - _mText.Height / 2 + (_mText.Height / 2 + 10) * x / 3 - (_customerSpriteSize.Y / 2)));
            }

            _activeCtr = _activeCtrMax;
        }

        #endregion
        #region methods

        public void Draw(SpriteBatch batch)
        {
            batch.Draw(_mText, new Rectangle((int)(_screenSize.X / 2 - _mText.Width / 3 - 40), (int)(_screenSize.Y / 2 - _mText.Height / 2), _mText.Width / 3 * 2, _mText.Height / 3 * 2), Color.White);
            batch.Draw(_hText, new Rectangle((int)(_screenSize.X / 2 - _hText.Width / 2), (int)((_screenSize.Y / 6) - _hText.Height / 2), _hText.Width / 3 * 2, _hText.Height / 3 * 2), Color.White);

            int chRect = 0;
            // During the 15 updates after a move, the cursor shows the second sprite frame, 58
            // pixels across.
            if (_activeCtr < _activeCtrMax)
            {
                chRect = 58;
            }
            // The frame is drawn into 38×45 with its origin at half the frame size, so the stored
            // position acts as the sprite centre.
            batch.Draw(_customer, new Rectangle((int)_curPosition[_currentCurPos].X, (int)_curPosition[_currentCurPos].Y, 38, 45), new Rectangle(chRect, 0, 58, 60), Color.White, 0, _customerSpriteSize / 2, SpriteEffects.None, 0.5f);
            // Only the first three rows have a switch; row 3 is the return row.
            Texture2D[] onOffSwitch = new Texture2D[3];
            if(_settings.Music){onOffSwitch[0] = _on;}else{onOffSwitch[0] = _off;}
            if(_settings.FX){onOffSwitch[1] = _on;}else{onOffSwitch[1] = _off;}
            if(_settings.Ambience){onOffSwitch[2] = _on;}else{onOffSwitch[2] = _off;}

            for (int x = 0; x < 3; x++)
            {
                // Each switch is vertically aligned with its cursor row.
                batch.Draw(onOffSwitch[x], new Rectangle((int)(_screenSize.X / 2 - _mText.Width / 3 + (_mText.Width / 3 * 2) - 30), (int)(_curPosition[x].Y - (onOffSwitch[x].Height/2) + 5), onOffSwitch[x].Width/3*2, onOffSwitch[x].Height/3*2), Color.White);
            }
        }

        public void Update(GameTime time, OptionSettings settings)
        {
            #region up
            // Down moves the index up, to at most 3. A new D-pad press always moves; a stick moves
            // only once the cooldown is full.
            if(_input.IsNewPress(Buttons.DPadDown) || (_input.CurrentGamepadState.ThumbSticks.Right.Y < 0 && _activeCtr == _activeCtrMax) || (_input.CurrentGamepadState.ThumbSticks.Left.Y < 0 && _activeCtr == _activeCtrMax)) {
            if(_currentCurPos < 3)
            {
                _activeCtr = 0;
                _currentCurPos++;
            }
            }
            #endregion
            #region down
            else if(_input.IsNewPress(Buttons.DPadUp) || (_input.CurrentGamepadState.ThumbSticks.Right.Y > 0 && _activeCtr == _activeCtrMax) || (_input.CurrentGamepadState.ThumbSticks.Left.Y > 0 && _activeCtr == _activeCtrMax)) {
            if(_currentCurPos > 0)
            {
                _activeCtr = 0;
                _currentCurPos--;
            }
            }
            #endregion
            #region select
            else if(_input.IsNewPress(Buttons.A))
            {
                // Rows 0–2 toggle Music, FX and Ambience; row 3 leaves.
                switch(_currentCurPos)
                {
                    case 0: 
                        settings.Music = !settings.Music;
                        break;
                    case 1:
                        settings.FX = !settings.FX;
                        break;
                    case 2:
                        settings.Ambience = !settings.Ambience;
                        break;
                    // Choosing return still falls through to the OnSettingsUpdate call below.
                    case 3:
                        OnReturn(this);
                        break;
                }
                OnSettingsUpdate(settings);
            }
            #endregion
            // Stored for Draw, so changes show on the next frame.
            _settings = settings;
            if(_activeCtr < _activeCtrMax)
            {
                _activeCtr++;
            }
            // This check sits outside the if/else chain, so B works even on an update that also
            // moved the cursor or pressed A.
            if(_input.IsNewPress(Buttons.B))
            {
                OnReturn(this);
            }
        }
        #endregion
    }
}
