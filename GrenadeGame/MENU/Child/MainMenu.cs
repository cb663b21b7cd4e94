/*
 * Runs the title menu with a customer-sprite cursor. The choices depend on XNA trial mode: trial
 * builds show one more choice, which starts the Marketplace purchase flow. Reload runs in the
 * constructor and at the start of every Update, so the texture, choice count and cursor spots
 * follow any change in trial status. Choosing an entry raises OnMainMenu with a target game state
 * and menu state, or opens the exit confirmation dialog, which B also opens. That dialog's
 * OnReturn closes it and raises OnExit on yes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace GrenadeGame.MENU.Child
{
    class MainMenu
    {
        public delegate void MainMenuDelegate(GameStates state, MenuStates menu);
        public event MainMenuDelegate OnMainMenu;

        public delegate void ExitDelegate();
        public event ExitDelegate OnExit;

        ContentManager Content_;
        /// <summary>
        /// One more than the number of choices: the build loop makes maxChoices - 1 spots, so there
        /// are 7 in trial (indices 0 to 6) and 6 in the full game (0 to 5).
        /// </summary>
        int maxChoices;
        Texture2D _mText;
        Vector2 _screenSize;
        Dialogs.ExitDialog _eDialog;
        Texture2D _customer;
        Vector2 _customerSpriteSize = new Vector2(58, 60);
        List<Vector2> _curPosition = new List<Vector2>();
        int _currentCurPos;
        int _activeCtr;
        int _activeCtrMax = 15;
        Camera.InputHelper _input;
        /// <summary>
        /// True while the exit confirmation dialog replaces the menu.
        /// </summary>
        bool _returnDialog;

        public MainMenu(ContentManager Content, Vector2 screenSize, Camera.InputHelper input)
        {
            Content_ = Content;
            _input = input;
            _screenSize = screenSize;

            Reload();

            _customer = Content.Load<Texture2D>("Customer/CustomerAS");
            _eDialog = new Dialogs.ExitDialog(Content, screenSize, input);
            _eDialog.OnReturn += new Dialogs.ExitDialog.ReturnDelegate(_eDialog_OnReturn);
            _activeCtr = _activeCtrMax;
        }

        public void Reload()
        {
            if (Guide.IsTrialMode)
            {
                _mText = Content_.Load<Texture2D>("MENU/Main/mTextTrial");
                maxChoices = 8;
            }
            else
            {
                _mText = Content_.Load<Texture2D>("MENU/Main/mText");
                maxChoices = 7;
                // Moves a cursor left on the trial-only entry back to the last full-game entry,
                // since only six spots exist after the rebuild.
                if (_currentCurPos == 6)
                    _currentCurPos = 5;
            }

            // Rebuilt from scratch on each call, so the list always matches the current image and
            // choice count.
            _curPosition.Clear();
            for (int i = 1; i < maxChoices; i++)
            {
                // Spots are spread evenly down the image. In trial, a 420-pixel-high image gives
                // steps of 420 * i / 7 = 60 pixels, from 60 to 420 below the image top, each minus
                // 30 for half the cursor height.
                _curPosition.Add(new Vector2((_screenSize.X / 2) - (_mText.Width / 2) - _customerSpriteSize.X / 2, (_screenSize.Y / 2) - (_mText.Height / 2) + (_mText.Height * i / (maxChoices-1)) - _customerSpriteSize.Y / 2));
            }
        }

        void _eDialog_OnReturn(bool YesNo)
        {
            // Either answer closes the dialog; only yes raises OnExit.
            _returnDialog = false;

            if (YesNo)
                OnExit();
        }

        public void Draw(SpriteBatch batch)
        {
            int cust1 = 0;

            if (_activeCtr < _activeCtrMax)
            {
                cust1 = 58;
            }

            if (!_returnDialog)
            {
                batch.Draw(_mText, new Rectangle((int)((_screenSize.X / 2) - (_mText.Width / 2)), (int)((_screenSize.Y / 2) - (_mText.Height / 2)), _mText.Width, _mText.Height), Color.White);

                batch.Draw(_customer, new Rectangle((int)_curPosition[_currentCurPos].X, (int)_curPosition[_currentCurPos].Y, 58, 60), new Rectangle(cust1, 0, 58, 60), Color.White, 0, _customerSpriteSize / 2, SpriteEffects.None, 0.5f);
            }
            else
            {
                _eDialog.Draw(batch);
            }
        }


        public void Update(GameTime time)
        {
            // ContentManager caches loaded assets, so reloading each update returns the same
            // texture rather than reading it again.
            Reload();

            if (!_returnDialog)
            {

                if (_input.IsNewPress(Buttons.DPadDown) || (_input.CurrentGamepadState.ThumbSticks.Right.Y < 0 && _activeCtr == _activeCtrMax) || (_input.CurrentGamepadState.ThumbSticks.Left.Y < 0 && _activeCtr == _activeCtrMax))
                {
                    // maxChoices - 2 is the last valid index: 5 in trial, 4 in the full game.
                    if (_currentCurPos < maxChoices-2)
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
                    // Entries 0 to 4 hand off to other screens through OnMainMenu, 5 opens the
                    // exit dialog and 6 is the purchase entry.
                    switch (_currentCurPos)
                    {
                        case 0:
                            OnMainMenu(GameStates.Menu, MenuStates.Tutorial);
                            break;
                        case 1:
                            OnMainMenu(GameStates.InGame, MenuStates.MainMenu);
                            break;
                        case 2:
                            OnMainMenu(GameStates.Menu, MenuStates.HighScores);
                            break;
                        case 3:
                            OnMainMenu(GameStates.Menu, MenuStates.Options);
                            break;
                        case 4:
                            OnMainMenu(GameStates.Menu, MenuStates.Credits);
                            break;
                        case 5:
                            _eDialog.ResetCursor();
                            _returnDialog = true;
                            break;
                        case 6:
                            //MarketPlace Stuff
                             
                            
                                if (Guide.IsTrialMode && !Guide.IsVisible)
                                {
                                    // Player one's signed-in profile; null means nobody is signed
                                    // in, so a login prompt is shown.
                                    if (Gamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)] != null)
                                    {
                                        // Guest or offline profiles get a LIVE login prompt. A
                                        // profile with purchase rights opens the Marketplace, and
                                        // any other gets a refusal.
                                        if (Gamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].IsGuest || !Gamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].IsSignedInToLive)
                                        {
                                            Guide.BeginShowMessageBox(LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One), "Error!", "Please login with a LIVE profile!", new string[] { "Ok" }, 0, MessageBoxIcon.Warning, new AsyncCallback(confirmwarning), null);
                                        }
                                        else if (Gamer.SignedInGamers[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].Privileges.AllowPurchaseContent)
                                        {
                                            Guide.ShowMarketplace(LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One));
                                        }
                                        else
                                        {
                                            Guide.BeginShowMessageBox(LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One), "Sorry!", "This profile is not allowed to purchase content!\n\nPlease use a LIVE profile that also has permission to purchase MarketPlace content.", new string[] { "Ok" }, 0, MessageBoxIcon.Warning, new AsyncCallback(confirmwarning), null);
                                        }
                                    }
                                    else
                                    {
                                        Guide.BeginShowMessageBox(LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One), "Warning!", "Please Login!", new string[] { "Ok" }, 0, MessageBoxIcon.Warning, new AsyncCallback(confirmwarning), null);
                                    }
                                }
                                else if (!Guide.IsTrialMode && !Guide.IsVisible)
                                {
                                    Guide.BeginShowMessageBox(LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One), "Error!", "Looks like game is already purchased. Login with LIVE profile and restart.", new string[] { "Ok" }, 0, MessageBoxIcon.Warning, new AsyncCallback(confirmwarning2), null);
                                }
                                // Picks up a trial-status change caused by a purchase.
                                Reload();
                           
                            break;
                        default:
                            break;
                    }
                }
                else if (_input.IsNewPress(Buttons.B))
                {
                    _eDialog.ResetCursor();
                    _returnDialog = true;
                }
            }
            else
            {
                _eDialog.Update(time);
            }

            if (_activeCtr < _activeCtrMax)
                _activeCtr++;
        }

        /// <summary>
        /// The callback that closes the message boxes and then offers sign-in. It waits until the
        /// Guide is hidden, because the Guide cannot open while it is visible. ShowSignIn then asks
        /// for one pane, limited to online profiles.
        /// </summary>
        void confirmwarning(IAsyncResult result)
        {
            Guide.EndShowMessageBox(result);

            while (Guide.IsVisible) { }
            Guide.ShowSignIn(1, true);
        }

        /// <summary>
        /// Used for the already-purchased message, which only closes the box and opens no sign-in.
        /// </summary>
        void confirmwarning2(IAsyncResult result)
        {
            Guide.EndShowMessageBox(result);
        }

    }
}
