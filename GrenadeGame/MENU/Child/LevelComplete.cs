/*
 * Runs the screen shown after a level: an animated victory banner, the level and total scores, and
 * a three-entry menu whose cursor is a customer figure. _state decides what Update and Draw
 * handle. In Main the cursor moves with the D-pad or thumbsticks, and A picks continue, main menu
 * or exit. Continue raises OnContinue at once. The other two open a confirmation dialog whose
 * answer raises OnMainMenu or OnExit, or returns to Main through ResetDialogs.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using GrenadeGame.Camera;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.MENU.Child.Dialogs;
using GrenadeGame.Graphics;

namespace GrenadeGame.MENU.Child
{
    internal class LevelComplete
    {
        private Texture2D _menuSprite;
        private Texture2D _customer;
        private Texture2D _lvlScoreSprite;
        private Texture2D _totalScoreSprite;
        private AnimatingSprite _victoryASprite;
        private SpriteFont _font;
        private Vector2 _screenSize;
        private MainMenuDialog _mmDialog;
        private ExitDialog _eDialog;
        private MenuState _state;
        /// <summary>
        /// Size of one victory banner frame, used to build its nine-frame animation and to place
        /// it.
        /// </summary>
        private Vector2 _victorySpriteSize = new Vector2(241, 188);
        private List<Vector2> _curPosition = new List<Vector2>();
        /// <summary>
        /// Size of one cursor frame, used in Draw as the drawn size and, halved, as the origin.
        /// </summary>
        private Vector2 _customerSpriteSize = new Vector2(58, 60);
        /// <summary>
        /// Selected entry: 0 continue, 1 main menu, 2 exit. Update keeps it within 0..2.
        /// </summary>
        private int _currentCurPos;
        /// <summary>
        /// Updates since the cursor last moved. Stick input counts only when this equals
        /// _activeCtrMax, and below that the cursor shows its second frame.
        /// </summary>
        private int _activeCtr;
        private int _activeCtrMax = 15;
        private int _lvlScore;
        private int _totalScore;
        private InputHelper _input;

        public LevelComplete(ContentManager Content, Vector2 screenSize, InputHelper input)
	{
            _input = input;
            _screenSize = screenSize;
            _menuSprite = Content.Load<Texture2D>("MENU/LevelComplete/SubMenu");
            _customer = Content.Load<Texture2D>("Customer/CustomerAS");
            _lvlScoreSprite = Content.Load<Texture2D>("MENU/LevelComplete/level score");
            _totalScoreSprite = Content.Load<Texture2D>("MENU/LevelComplete/total score");
            _font = Content.Load<SpriteFont>("MENU/LevelComplete/Score");

            _mmDialog = new MainMenuDialog(Content, screenSize, input);
            _eDialog = new ExitDialog(Content, screenSize, input);
            _mmDialog.OnReturn += new MainMenuDialog.ReturnDelegate(_mmDialog_OnReturn);
            _eDialog.OnReturn += new ExitDialog.ReturnDelegate(_eDialog_OnReturn);

            for (int i = 1; i < 4; i++)
            {
                // One position per entry, at one, two and three thirds of the menu height. With a
                // 1280x720 screen and a 400x300 menu, x is 640-200-29 = 411 and y is 280, 380 and
                // 480.
                _curPosition.Add(new  Vector2(_screenSize.X / 2 - _menuSprite.Width / 2 - _customerSpriteSize.X / 2, _screenSize.Y / 2 - _menuSprite.Height / 2 + (_menuSprite.Height * i) / 3 - _customerSpriteSize.Y / 2));
            }

            // Starting the counter full lets the stick move the cursor on the very first update.
            _activeCtr = _activeCtrMax;
            _victoryASprite = new AnimatingSprite(Content.Load<Texture2D>("MENU/LevelComplete/Victory"));
            int width = (int)_victorySpriteSize.X;
            int height = (int)_victorySpriteSize.Y;
            Animation animation = new Animation(width * 9, height, 9, 0, 0, 10);
            _victoryASprite.Animations.Add("standard", animation);
            _victoryASprite.CurrentAnimation = "standard";
            _victoryASprite.StartAnimation();
            // The banner is centred horizontally with its bottom edge at one third of the screen
            // height; on a 720-pixel screen it spans y 52 to 240.
            _victoryASprite.boundingBox = new Rectangle((int)(screenSize.X / 2 - _victorySpriteSize.X / 2), (int)(screenSize.Y / 3 - _victorySpriteSize.Y), (int)_victorySpriteSize.X, (int)_victorySpriteSize.Y); 
        }

        public void ResetDialogs()
        {
            _state = MenuState.Main;
            _state = MenuState.Main;
        }

        private void _mmDialog_OnReturn(bool YesNo)
        {
            if (YesNo)
            {
                OnMainMenu();
            }
            else
            {
                // Declining a dialog returns to the main choices.
                ResetDialogs();
            }
        }

        private void _eDialog_OnReturn(bool YesNo)
        {
            if (YesNo)
            {
                OnExit();
            }
            else
            {
                ResetDialogs();
            }
        }

        public void Draw(SpriteBatch batch)
        {
            switch (_state)
            {
                case MenuState.Main:
                    _victoryASprite.Draw(batch);
                    batch.Draw(_menuSprite, new Rectangle((int)(_screenSize.X / 2 - _menuSprite.Width / 2), (int)(_screenSize.Y / 2 - _menuSprite.Height / 2), _menuSprite.Width, _menuSprite.Height), Color.White);
                    int idx = 0;
                    if (_activeCtr < _activeCtrMax)
                    {
                        // For the updates after a move, until the counter is full again, the
                        // cursor uses the second 58-pixel frame of the customer texture.
                        idx = 58;
                    }
                    // The origin is half the frame size, so the stored cursor position marks where
                    // the frame's centre is drawn.
                    batch.Draw(_customer, new Rectangle((int)(_curPosition[_currentCurPos].X), (int)(_curPosition[_currentCurPos].Y), 58, 60), new Rectangle(idx, 0, 58, 60), Color.White, 0, _customerSpriteSize / 2, SpriteEffects.None, 0.5f);

                    // Labels start two thirds of their width left of centre, with integer
                    // division. A 150-pixel label on a 1280 screen starts at 640-100 = 540, and
                    // its number follows 10 pixels after the label, at 700.
                    batch.Draw(_lvlScoreSprite, new Vector2(_screenSize.X / 2 - _lvlScoreSprite.Width/3 * 2, _screenSize.Y/3 * 2), Color.White);
                    batch.DrawString(_font, _lvlScore.ToString(), new Vector2(_screenSize.X / 2 - _lvlScoreSprite.Width / 3 * 2 +_lvlScoreSprite.Width + 10, _screenSize.Y/3 * 2), Color.Yellow);
                    
                    // The total row sits below the level row by the level label's height plus 20
                    // pixels.
                    batch.Draw(_totalScoreSprite, new Vector2(_screenSize.X / 2 - _totalScoreSprite.Width / 3 * 2, _screenSize.Y / 3 * 2 + _lvlScoreSprite.Height + 20), Color.White);
                    batch.DrawString(_font, _totalScore.ToString(), new Vector2(_screenSize.X / 2 - _totalScoreSprite.Width / 3 * 2 + _totalScoreSprite.Width + 10, _screenSize.Y / 3 * 2 + _lvlScoreSprite.Height + 20), Color.Yellow);
                    
                    break;

                case MenuState.Return:
                    _mmDialog.Draw(batch);
                    break;

                case MenuState.Exit:
                    _eDialog.Draw(batch);
                    break;

            }
        }

        public void Update(GameTime time, int lvlScore, int totalScore)
        {
            switch (_state)
            {
                case MenuState.Main:
                    // Scores are copied only while the main choices are shown, so they stay fixed
                    // while a dialog is open.
                    _lvlScore = lvlScore;
                    _totalScore = totalScore;
                    _victoryASprite.Update(time);
                    // The D-pad reacts to each new press. A held stick repeats only when the
                    // counter is full, which is once every 15 updates after a move.
                    if (_input.IsNewPress(Buttons.DPadDown) || ((_input.CurrentGamepadState.ThumbSticks.Right.Y < 0 || _input.CurrentGamepadState.ThumbSticks.Left.Y < 0) && _activeCtr == _activeCtrMax))
                    {
                        if (_currentCurPos < 2)
                        {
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
                        switch (_currentCurPos)
                        {
                            case 0:
                                OnContinue();
                                break;
                            case 1:
                                // The dialog's cursor is reset before it is shown, then _state
                                // hands Update and Draw to that dialog.
                                _mmDialog.ResetCursor();
                                _state = MenuState.Return;
                                break;
                            case 2:
                                _eDialog.ResetCursor();
                                _state = MenuState.Exit;
                                break;

                        }
                    }
                    break;
                case MenuState.Return:
                    _mmDialog.Update(time);
                    break;
                case MenuState.Exit:
                    _eDialog.Update(time);
                    break;
            }
            // The counter also advances while a dialog is open, so it keeps counting until full
            // whatever the state.
            if (_activeCtr < _activeCtrMax)
            {
                _activeCtr++;
            }
        }

        public delegate void ContinueDelegate();
        public event ContinueDelegate OnContinue;

        public delegate void MainMenuDelegate();
        public event MainMenuDelegate OnMainMenu;

        public delegate void ExitDelegate();
        public event ExitDelegate OnExit;
    }
}
