/*
 * The pause screen, with four rows: resume, restart, options and main menu. Cursor movement and
 * its cooldown work as on the options screen, and the other three rows raise events directly. The
 * main-menu row opens a shared MainMenuDialog. While _returnDialog is set, Draw and Update hand
 * over entirely to that dialog. A yes answer raises OnMainMenu; a no answer closes the dialog and
 * restores the menu. The four events are invoked without null checks, so the owner must subscribe
 * to each one.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.Camera;
using GrenadeGame.Graphics;
using GrenadeGame.MENU.Child.Dialogs;

namespace GrenadeGame.MENU.Child
{
    class Pause
    {
        #region delegates
        public delegate void MainMenuDelegate();
        public delegate void OptionsDelegate();
        public delegate void RestartDelegate();
        public delegate void ReturnDelegate();
        public event OptionsDelegate OnOptions;
        public event MainMenuDelegate OnMainMenu;
        public event RestartDelegate OnRestart;
        public event ReturnDelegate OnReturn;
        #endregion
        #region childclasses
        private MainMenuDialog _mmDialog;
        #endregion
        #region fields

        private Texture2D _menuSprite;
        private AnimatingSprite _pauseASprite;
        private Vector2 _screenSize;
        /// <summary>
        /// The frame size of the animated pause title.
        /// </summary>
        private Vector2 _pauseSpriteSize = new Vector2(300, 58);
        private Vector2 _customerSpriteSize = new Vector2(58, 60);
 
        /// <summary>
        /// While true, the confirmation dialog replaces the menu for both drawing and input.
        /// </summary>
        private bool _returnDialog;
        private Texture2D _customer;

        List<Vector2> _curPosition = new List<Vector2>();

        private int _currentCurPos;
        private int _activeCtr;
        private int _activeCtrMax = 15;
        private InputHelper _input;

        #endregion
        #region constructor
        public Pause(ContentManager Content, Vector2 screenSize, InputHelper input)
        {
            _input = input;
            _screenSize = screenSize;
            _menuSprite = Content.Load<Texture2D>("MENU/Pause/PauseMenu");
            _customer = Content.Load<Texture2D>("Customer/CustomerAS");

            // The dialog is created once and reused; its cursor is reset each time it is opened.
            _mmDialog = new MainMenuDialog(Content, screenSize, input); 
            _mmDialog.OnReturn += new MainMenuDialog.ReturnDelegate(_mmDialog_OnReturn);
            
            for (int x = 1; x < 5; x++)
            {
                // Rows sit at quarter steps of the menu height, offset by half the cursor height.
                // With a 400-high menu on a 720 screen the rows fall at Y = 230, 330, 430 and 530.
                _curPosition.Add(new Vector2(_screenSize.X / 2 - _menuSprite.Width/2 - (_customerSpriteSize.X/2) , _screenSize.Y / 2 - _menuSprite.Height/2 + (_menuSprite.Height * x / 4) - (_customerSpriteSize.Y/2)));
            }

            // The cooldown starts full so the first thumbstick move works at once.
            _activeCtr = _activeCtrMax;

           _pauseASprite = new AnimatingSprite(Content.Load<Texture2D>("MENU/Pause"));
           int w = (int)_pauseSpriteSize.X;
           int h = (int)_pauseSpriteSize.Y;
            // The texture strip is 13 frame widths wide by one frame high.
            Animation anim = new Animation(w * 13, h, 13, 0, 0, 10);
            _pauseASprite.Animations.Add("standard", anim);
            _pauseASprite.CurrentAnimation = "standard";
            _pauseASprite.StartAnimation();
            // The title is centred horizontally, a quarter of the way down the screen.
            _pauseASprite.boundingBox = new Rectangle((int)((screenSize.X/2) - (_pauseSpriteSize.X/2)), (int)((screenSize.Y/4) - (_pauseSpriteSize.Y/2)),(int)_pauseSpriteSize.X, (int)_pauseSpriteSize.Y);

        }

        void _mmDialog_OnReturn(bool YesNo)
        {
            // A yes answer leaves _returnDialog set; only a no answer returns to the menu here.
            if (YesNo) { OnMainMenu(); }
            else { RemoveDialog(); }
        }

        /// <summary>
        /// Public, so the owner can also close the dialog, for example after a yes.
        /// </summary>
        public void RemoveDialog()
        {
            _returnDialog = false;
        }
        #endregion
        #region methods

        public void Draw(SpriteBatch batch)
        {
            int chRect = 0;
            if(_activeCtr < _activeCtrMax)
            {
                chRect = 58;
            }
            // With the dialog open, neither the title, the menu nor the cursor is drawn.
            if(!_returnDialog)
            {
                _pauseASprite.Draw(batch);

            batch.Draw(_menuSprite, new Rectangle((int)(_screenSize.X / 2 - _menuSprite.Width/2),(int)(_screenSize.Y / 2 - _menuSprite.Height/2), 
                                                  _menuSprite.Width, _menuSprite.Height), Color.White);
            
            // Here the cursor is drawn at full frame size, 58×60.
            batch.Draw(_customer, new Rectangle((int)_curPosition[_currentCurPos].X, (int)_curPosition[_currentCurPos].Y, 58, 60), new Rectangle(chRect, 0, 58, 60), Color.White, 0, _customerSpriteSize /2, SpriteEffects.None, 0.5f);
            }
            else
            {
                _mmDialog.Draw(batch);
            }
        }

        public void Update(GameTime time)
        {
            // The title animation and menu input pause while the dialog is open.
            if(!_returnDialog)
            {
            _pauseASprite.Update(time);
            #region up
            // Down increases the index up to 3, with the same stick cooldown as in Options.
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
                // Row 0 resumes, 1 restarts, 2 opens options, and 3 opens the confirmation dialog.
                switch(_currentCurPos)
                {
                    case 0: 
                        OnReturn();
                        break;
                    case 1:
                            OnRestart();
                        break;
                    case 2:
                        OnOptions();
                        break;
                    case 3:
                        _returnDialog = true;
                        _mmDialog.ResetCursor();
                        break;
                }
            }
            #endregion
            #region return
            else if(_input.IsNewPress(Buttons.B))
            {
                OnReturn();
            }
            #endregion
            }
            else
            {
                // The dialog reads its own input and answers through _mmDialog_OnReturn.
                _mmDialog.Update(time);
            }
            // The cooldown keeps counting while the dialog is open, so the stick is ready when the
            // menu returns.
            if(_activeCtr < _activeCtrMax)
            {
                _activeCtr++;
            }
            
        }
        #endregion
        }
    }
