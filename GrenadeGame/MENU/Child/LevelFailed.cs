/*
 * Runs the level-failed screen: an animated defeat banner above a three-choice menu (retry, main
 * menu, exit) with a customer sprite as the cursor. In the Main state, Update moves the cursor
 * with new D-pad presses or a held thumbstick and acts on A. Retry raises OnRetry directly, while
 * the other two choices switch to a yes/no confirmation dialog state. Each dialog's OnReturn
 * either raises OnMainMenu or OnExit, or goes back to Main through ResetDialogs. A counter from 0
 * to 15 throttles stick repeats and picks the cursor frame. Draw and Update both dispatch on the
 * same state.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using GrenadeGame.Graphics;

namespace GrenadeGame.MENU.Child
{
    class LevelFailed
    {
        public delegate void RetryDelegate();
        public event RetryDelegate OnRetry;

        public delegate void MainMenuDelegate();
        public event MainMenuDelegate OnMainMenu;

        public delegate void ExitDelegate();
        public event ExitDelegate OnExit;

        Texture2D _menuSprite;
        AnimatingSprite _defeatASprite;
        Vector2 _screenSize;
        Dialogs.MainMenuDialog _mmDialog;
        Dialogs.ExitDialog _eDialog;

        /// <summary>
        /// Chooses which of the menu or the two dialogs is drawn and updated.
        /// </summary>
        MenuState _state;
        Texture2D _customer;
        Vector2 _defeatSpriteSize = new Vector2(262, 112);
        Vector2 _customerSpriteSize = new Vector2(58, 60);
        /// <summary>
        /// One cursor spot per choice, just left of the menu image.
        /// </summary>
        List<Vector2> _curPosition = new List<Vector2>();
        int _currentCurPos;
        int _activeCtr;
        /// <summary>
        /// Updates that must pass after a cursor move before a held stick moves it again; while
        /// below this, the cursor shows its second frame.
        /// </summary>
        int _activeCtrMax = 15;
        Camera.InputHelper _input;

        public LevelFailed(ContentManager Content, Vector2 screenSize, Camera.InputHelper input)
        {
             _input = input;

            _screenSize = screenSize;
            _menuSprite = Content.Load<Texture2D>("MENU/LevelFailed/GameOverMenu");
            _customer = Content.Load<Texture2D>("Customer/CustomerAS");
            _mmDialog = new Dialogs.MainMenuDialog(Content, screenSize, input);
            _eDialog = new Dialogs.ExitDialog(Content, screenSize, input);
            _mmDialog.OnReturn += new Dialogs.MainMenuDialog.ReturnDelegate(_mmDialog_OnReturn);
            _eDialog.OnReturn += new Dialogs.ExitDialog.ReturnDelegate(_eDialog_OnReturn);

            for (int i = 1; i < 4; i++)
            {
                // Rows sit at one-third, two-thirds and the bottom of the menu image, each shifted
                // by half the cursor size. With a 1280x720 screen and a 400x300 image, X = 640 -
                // 200 - 29 = 411 and the Y values are 280, 380 and 480.
                _curPosition.Add(new Vector2((_screenSize.X / 2) - (_menuSprite.Width / 2) - _customerSpriteSize.X / 2, (_screenSize.Y / 2) - (_menuSprite.Height / 2) + (_menuSprite.Height * i / 3) - _customerSpriteSize.Y / 2));
            }

            // Starting at the maximum lets the first stick push register at once.
            _activeCtr = _activeCtrMax;
            _defeatASprite = new AnimatingSprite(Content.Load<Texture2D>("MENU/LevelFailed/Defeat"));
            int width = (int)_defeatSpriteSize.X;
            int height = (int)_defeatSpriteSize.Y;
            // A ten-frame strip, 2620 pixels wide for 262-pixel frames.
            Animation defeat = new Animation(width * 10, height, 10, 0, 0, 10);
            _defeatASprite.Animations.Add("standard", defeat);
            _defeatASprite.CurrentAnimation = "standard";
            _defeatASprite.StartAnimation();
            // Centres the banner horizontally with its bottom edge at one-third of the screen
            // height: 720 / 3 - 112 = 128.
            _defeatASprite.boundingBox = new Rectangle((int)((screenSize.X / 2) - (_defeatSpriteSize.X / 2)), (int)((screenSize.Y / 3) - _defeatSpriteSize.Y), (int)_defeatSpriteSize.X, (int)_defeatSpriteSize.Y);
        }

        /// <summary>
        /// Returning to Main hides both dialogs, since Draw and Update only touch the dialog of the
        /// current state.
        /// </summary>
        public void ResetDialogs()
        {
            _state = MenuState.Main;
            _state = MenuState.Main;
        }

        /// <summary>
        /// Yes leaves for the main menu; no goes back to the game-over choices.
        /// </summary>
        void _mmDialog_OnReturn(bool YesNo)
        {
            if (YesNo)
            {
                OnMainMenu();
            }
            else
            {
                ResetDialogs();
            }
        }

        void _eDialog_OnReturn(bool YesNo)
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
                    _defeatASprite.Draw(batch);
                    batch.Draw(_menuSprite, new Rectangle((int)((_screenSize.X / 2) - (_menuSprite.Width / 2)), (int)((_screenSize.Y / 2) - (_menuSprite.Height / 2)), _menuSprite.Width, _menuSprite.Height), Color.White);

                    int cust1 = 0;
                    // Source X 58 selects the second cursor frame for the 15 updates after a move.
                    if (_activeCtr < _activeCtrMax)
                    {
                        cust1 = 58;
                    }

                    // With the origin at half the sprite size, the sprite's centre lands on the
                    // stored cursor spot.
                    batch.Draw(_customer, new Rectangle((int)_curPosition[_currentCurPos].X, (int)_curPosition[_currentCurPos].Y, 58, 60), new Rectangle(cust1, 0, 58, 60), Color.White, 0, _customerSpriteSize / 2, SpriteEffects.None, 0.5f);

                    break;

                case MenuState.Return:
                    _mmDialog.Draw(batch);
                    break;

                case MenuState.Exit:
                    _eDialog.Draw(batch);
                    break;
            }
        }

        public void Update(GameTime time)
        {
            switch (_state)
            {

                case MenuState.Main:
                    _defeatASprite.Update(time);
                    // The D-pad acts on each new press. A held stick acts only once the counter is
                    // back at 15, so it steps once every 15 updates.
                    if (_input.IsNewPress(Buttons.DPadDown) || (_input.CurrentGamepadState.ThumbSticks.Right.Y < 0 && _activeCtr == _activeCtrMax) || (_input.CurrentGamepadState.ThumbSticks.Left.Y < 0 && _activeCtr == _activeCtrMax))
                    {
                        // Clamps at the last choice, index 2.
                        if (_currentCurPos < 2)
                        {
                            _activeCtr = 0;
                            _currentCurPos++;
                        }
                    }

                    else if (_input.IsNewPress(Buttons.DPadUp) || (_input.CurrentGamepadState.ThumbSticks.Right.Y > 0 && _activeCtr == _activeCtrMax) || (_input.CurrentGamepadState.ThumbSticks.Left.Y > 0 && _activeCtr == _activeCtrMax))
                    {
                        if (_currentCurPos > 0)
                        {
                            _activeCtr = 0;
                            _currentCurPos--;
                        }
                    }

                    else if (_input.IsNewPress(Buttons.A))
                    {
                        // The dialog's cursor is reset before its state is entered, so each visit
                        // starts fresh.
                        switch (_currentCurPos)
                        {
                            case 0:
                                OnRetry();
                                break;
                            case 1:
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

            // Runs after input in every state, so a move made here starts the count from 0 on the
            // next update.
            if (_activeCtr < _activeCtrMax)
                _activeCtr++;
        }
    }
}
