/*
 * Runs the front-end screens over an animated tiled background: an intro slideshow, the main menu
 * and the child screens (high scores, tutorial, level complete, level failed, game complete,
 * options, credits and pause). The child screens raise events. Some handlers here simply forward
 * them as this class's own events, such as OnExit, OnNextLevel and OnRetryLevel. Others start a
 * deferred transition: they set _disableControl, raise OnBlackInOut(1000, true) and store the
 * target in _stateToSet and _gStateToSet. _state takes the stored menu target only when
 * StateChange runs, which also fades back and re-enables control. Update and Draw dispatch on
 * _state to the current child screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GrenadeGame.Camera;
using GrenadeGame.Globals;
using GrenadeGame.Graphics;
using GrenadeGame.MENU.Child;

namespace GrenadeGame.MENU
{
    class MenuCollection
    {
        public delegate void ExitDelegate(MenuCollection sender);
        public event ExitDelegate OnExit;

        public delegate void ToGameDelegate(MenuCollection sender, bool tutorial);
        public event ToGameDelegate OnToGame;

        public delegate void NextLevelDelegate(MenuCollection sender);
        public event NextLevelDelegate OnNextLevel;
        public delegate void RetryLevelDelegate(MenuCollection sender);
        public event RetryLevelDelegate OnRetryLevel;

        public delegate void SettingsUpdateDelegate(OptionSettings settings);
        public event SettingsUpdateDelegate OnSettingsUpdate;

        public delegate void GetScoreDelegate();
        public event GetScoreDelegate OnGetScore;

        public delegate void ReturnDelegate();
        public event ReturnDelegate OnReturn;

        public delegate void StopMusicDelegate();
        public event StopMusicDelegate OnStopMusic;

        /// <summary>
        /// Handlers that start a transition pass 1000 and true, and StateChange passes 1000 and
        /// false.
        /// </summary>
        public delegate void BlackInOutDelegate(int delay, bool IN);
        public event BlackInOutDelegate OnBlackInOut;

        private Texture2D _backgroundSprite;
        private Texture2D _goonyTile;
        /// <summary>
        /// Reused: first the background sprite grid is sized from it, then it is overwritten to
        /// size the logo tile grid.
        /// </summary>
        private Vector2 _tileCount;
        List<Rectangle> _goonyTiles = new List<Rectangle>();
        List<AnimatingSprite> _backgrounds = new List<AnimatingSprite>();
        /// <summary>
        /// Cell size of each animated background sprite and the spacing of their grid.
        /// </summary>
        private Vector2 _backgroundSpriteSize = new Vector2(50, 50);

        private Vector2 _screenSize;
        private InputHelper _input;

        private MenuStates _state = MenuStates.Intro;
        /// <summary>
        /// Pending targets written by handlers and read by StateChange. The menu target becomes
        /// _state, and the game target is only checked for InGame.
        /// </summary>
        private MenuStates _stateToSet;
        private GameStates _gStateToSet;

        private Texture2D _currentIntro;
        private Texture2D _controls, _controls2;

        /// <summary>
        /// Vertical scroll offset of the logo tiles. It runs from 0 up to the tile height, then
        /// wraps to 0.
        /// </summary>
        int _pos;
        private GrenadeGame.MENU.Child.MainMenu _mainMenu;
        private GrenadeGame.MENU.Child.HighScores _hsMenu;
        private GrenadeGame.MENU.Child.Tutorial _tutMenu;
        private GrenadeGame.MENU.Child.LevelComplete _lCompleteMenu;
        private GrenadeGame.MENU.Child.LevelFailed _lFailedMenu;
        private GrenadeGame.MENU.Child.GameComplete _completeMenu;
        private GrenadeGame.MENU.Child.Options _options;
        private GrenadeGame.MENU.Child.Credits _credits;
        private GrenadeGame.MENU.Child.Pause _pause;

        /// <summary>
        /// Set when Options is opened from Pause, so returning from Options goes back to Pause. It
        /// is cleared by the main menu handler.
        /// </summary>
        private bool _resume;
        /// <summary>
        /// While true, Update stops after the background animation, so no child screen reacts to
        /// input during a fade.
        /// </summary>
        private bool _disableControl;

        /// <summary>
        /// Per-slide countdowns in elapsed milliseconds. Only slides before the last one count
        /// down, so the last slide stays up until Start is pressed.
        /// </summary>
        int[] _introCtr = new int[] { 4000, 4000 };
        bool[] _introPlayed = new bool[2];

        Texture2D[] _intros = new Texture2D[2];

        #region Initolisation
        public MenuCollection(ContentManager Content, Vector2 screenSize, InputHelper input, SoundBank soundBank)
        {
            _input = input;
            _screenSize = screenSize;

            _intros[(int)Intros.NorreNorPresents] = Content.Load<Texture2D>(@"MENU/NorreNorPresents");
            _intros[(int)Intros.DayOneSlide] = Content.Load<Texture2D>(@"MENU/NorreNorDayOne");

            _controls = Content.Load<Texture2D>(@"Controller/MenuSelection");
            _controls2 = Content.Load<Texture2D>(@"Controller/MenuSelection2");

            _backgroundSprite = Content.Load<Texture2D>(@"MENU/Main/StaticAnmSpr");
            _goonyTile = Content.Load<Texture2D>(@"MENU/Main/NorreNorLogoTile");

            // Example: a 1280x720 screen gives 25.6 by 14.4 cells, so the loops build 26 columns
            // and 16 rows. Rows sit at y = -50 up to 700, one row above the screen and enough to
            // cover its bottom edge.
            _tileCount = _screenSize / _backgroundSpriteSize;
            Random rnd = new Random();
            for (int i = 0; i < (int)_tileCount.X + 1; i++)
            {
                for (int j = 0; j < (int)_tileCount.Y + 2; j++)
                {
                    AnimatingSprite newBackground = new AnimatingSprite(_backgroundSprite);
                    int spriteWidth = (int)_backgroundSpriteSize.X, spriteHeight = (int)_backgroundSpriteSize.Y;
                    Animation ani = new Animation(spriteWidth * 3, spriteHeight, 3, 0, 0, 7);
                    newBackground.Animations.Add("standard", ani);
                    newBackground.CurrentAnimation = "standard";
                    // rnd.Next(3) picks a starting frame of 0, 1 or 2, so neighbouring tiles do
                    // not animate in step.
                    newBackground.CurrentFrameNumber = rnd.Next(3);
                    newBackground.StartAnimation();
                    newBackground.boundingBox = new Rectangle((int)(i * _backgroundSpriteSize.X), (int)(j * _backgroundSpriteSize.Y - _backgroundSpriteSize.Y), (int)_backgroundSpriteSize.X, (int)_backgroundSpriteSize.Y);
                    _backgrounds.Add(newBackground); 
                }
            }

            // Same layout for the logo tiles, with an extra row above the screen. Draw shifts
            // every tile down by _pos, and that hidden row slides in to fill the gap at the top.
            _tileCount = _screenSize / new Vector2(_goonyTile.Width, _goonyTile.Height);
            for (int i = 0; i < (int)_tileCount.X + 1; i++)
            {
                for (int j = 0; j < (int)_tileCount.Y + 2; j++)
                {
                    Rectangle rec = new Rectangle(i * _goonyTile.Width, j * _goonyTile.Height - _goonyTile.Height, _goonyTile.Width, _goonyTile.Height);
                    _goonyTiles.Add(rec);
                }
            }

            // Each child screen gets the shared input helper, and its events are wired to the
            // handlers below.
            _mainMenu = new MainMenu(Content, screenSize, input);
            _mainMenu.OnMainMenu += new MainMenu.MainMenuDelegate(_mainMenu_OnMainMenu);
            _mainMenu.OnExit += new MainMenu.ExitDelegate(_mainMenu_OnExit);

            _hsMenu = new HighScores(Content, screenSize, input);
            _hsMenu.OnReturn += new HighScores.ReturnDelegate(_hsMenu_OnReturn);

            _tutMenu = new Tutorial(Content, screenSize, input, soundBank);
            _tutMenu.OnEnd += new Tutorial.EndDelegate(_tutMenu_OnEnd);

            _lCompleteMenu = new LevelComplete(Content, screenSize, input);
            _lCompleteMenu.OnExit += new LevelComplete.ExitDelegate(_lCompleteMenu_OnExit);
            _lCompleteMenu.OnMainMenu += new LevelComplete.MainMenuDelegate(_lCompleteMenu_OnMainMenu);
            _lCompleteMenu.OnContinue += new LevelComplete.ContinueDelegate(_lCompleteMenu_OnContinue);

            _lFailedMenu = new LevelFailed(Content, screenSize, input);
            _lFailedMenu.OnExit += new LevelFailed.ExitDelegate(_lFailedMenu_OnExit);
            _lFailedMenu.OnMainMenu += new LevelFailed.MainMenuDelegate(_lFailedMenu_OnMainMenu);
            _lFailedMenu.OnRetry += new LevelFailed.RetryDelegate(_lFailedMenu_OnRetry);

            _completeMenu = new GameComplete(Content, screenSize, input);
            _completeMenu.OnExit += new GrenadeGame.MENU.Child.GameComplete.ExitDelegate(_completeMenu_OnExit);

            _options = new Options(Content, screenSize, input);
            _options.OnSettingsUpdate += new Options.SettingsUpdateDelegate(_options_OnSettingsUpdate);
            _options.OnReturn += new Options.ReturnDelegate(_options_OnReturn);

            _credits = new Credits(Content, screenSize, input);
            _credits.OnReturn += new Credits.ReturnDelegate(_credits_OnReturn);

            _pause = new Pause(Content, screenSize, input);
            _pause.OnMainMenu += new Pause.MainMenuDelegate(_pause_OnMainMenu);
            _pause.OnOptions += new Pause.OptionsDelegate(_pause_OnOptions);
            _pause.OnRestart += new Pause.RestartDelegate(_pause_OnRestart);
            _pause.OnReturn += new Pause.ReturnDelegate(_pause_OnReturn);
        }
        #endregion

        #region Events
        void _pause_OnReturn()
        {
            OnReturn();
        }

        void _pause_OnRestart()
        {
            OnRetryLevel(this);
        }

        void _pause_OnOptions()
        {
            // Marks the return path before the fade, so _options_OnReturn later chooses Pause over
            // MainMenu.
            _disableControl = true;
            OnBlackInOut(1000, true);
            _resume = true;
            _gStateToSet = GameStates.Menu;
            _stateToSet = MenuStates.Options;
        }

        void _pause_OnMainMenu()
        {
            // Stops the music before leaving the paused game for the main menu.
            OnStopMusic();
            _disableControl = true;
            OnBlackInOut(1000, true);
            _gStateToSet = GameStates.Menu;
            _stateToSet = MenuStates.MainMenu;
        }

        void _options_OnReturn(Options sender)
        {
            _disableControl = true;
            OnBlackInOut(1000, true);
            // _resume tells whether Options was reached from Pause or from the main menu.
            if (_resume)
            {
                _stateToSet = MenuStates.Pause;
                _gStateToSet = GameStates.Menu;
            }
            else
            {
                _stateToSet = MenuStates.MainMenu;
                _gStateToSet = GameStates.Menu;
            }
        }

        void _options_OnSettingsUpdate(OptionSettings settings)
        {
            OnSettingsUpdate(settings);
        }

        void _mainMenu_OnExit()
        {
            OnExit(this);
        }

        void _mainMenu_OnMainMenu(GameStates state, MenuStates menu)
        {
            // The main menu supplies both targets itself. If the game target is InGame,
            // StateChange raises OnToGame once the fade completes.
            _disableControl = true;
            OnBlackInOut(1000, true);
            _resume = false;
            _stateToSet = menu;
            _gStateToSet = state;       
        }

        void _completeMenu_OnExit()
        {
            _disableControl = true;
            OnBlackInOut(1000, true);
            _stateToSet = MenuStates.HighScores;
            _gStateToSet = GameStates.Menu;
            // Requests scores now as well. StateChange raises OnGetScore again when it lands on
            // HighScores.
            OnGetScore();
        }

        void _lCompleteMenu_OnContinue()
        {
            OnNextLevel(this);
        }

        void _lCompleteMenu_OnMainMenu()
        {
            _disableControl = true;
            OnBlackInOut(1000, true);
            _stateToSet = MenuStates.MainMenu;
            _gStateToSet = GameStates.Menu;
        }

        void _lCompleteMenu_OnExit()
        {
            OnExit(this);
        }

        void _lFailedMenu_OnRetry()
        {
            OnRetryLevel(this);
        }

        void _lFailedMenu_OnMainMenu()
        {
            _disableControl = true;
            OnBlackInOut(1000, true);
            _stateToSet = MenuStates.MainMenu;
            _gStateToSet = GameStates.Menu;
        }

        void _lFailedMenu_OnExit()
        {
            OnExit(this);
        }

        void _tutMenu_OnEnd(Tutorial sender)
        {
            // Switches straight to MainMenu without a fade before starting the tutorial game, so
            // returning to the menu does not reopen the tutorial.
            _state = MenuStates.MainMenu;
            OnToGame(this, true);
        }

        void _hsMenu_OnReturn(HighScores sender)
        {
            _disableControl = true;
            OnBlackInOut(1000, true);
            _stateToSet = MenuStates.MainMenu;
            _gStateToSet = GameStates.Menu;
        }

        void _credits_OnReturn()
        {
            _disableControl = true;
            OnBlackInOut(1000, true);
            _stateToSet = MenuStates.MainMenu;
            _gStateToSet = GameStates.Menu;
        }

        #endregion

        #region Main
        /// <summary>
        /// to be called whenever a value needs to be reset in other classes
        /// </summary>
        public void StateChange()
        {
            // Order matters: dialogs are reset and the fade back is requested before the new state
            // is applied. OnToGame(false) is raised only when the stored game target is InGame.
            // Each transition handler above relies on this call to take effect.
            _lCompleteMenu.ResetDialogs();
            _lFailedMenu.ResetDialogs();
            _pause.RemoveDialog();
            OnBlackInOut(1000, false);
            _disableControl = false;

            if (_gStateToSet == GameStates.InGame)
            {
                // Clears the tutorial flag so the completion screen treats this as a normal game.
                _completeMenu.SetTutorial(false);
                OnToGame(this, false);
            }

            _state = _stateToSet;

            // Entering the tutorial stops the music and marks the completion screen as tutorial
            // mode.
            if (_state == MenuStates.Tutorial)
            {
                OnStopMusic();
                _completeMenu.SetTutorial(true);
            }
            if (_state == MenuStates.HighScores)
            {
                OnGetScore();
            }
        }

        public MenuStates State
        { get { return _state; } set { _state = value; } }

        public void Update(GameTime time, OptionSettings settings, int lvlScore, int totalScore)
        {
            // The background sprites and logo scroll keep moving even while control is disabled,
            // so the backdrop animates through fades.
            foreach (AnimatingSprite sprite in _backgrounds)
                sprite.Update(time);

            // Wrapping at the tile height keeps the scrolled pattern seamless, because a shift of
            // one full tile looks the same as no shift.
            _pos++;
            if (_pos > _goonyTile.Height)
                _pos = 0;

                // if the controls are disabled (in the middle of a transition)
                if (_disableControl)
                {
                    return;
                }

                switch (_state)
                {
                    case MenuStates.MainMenu:
                        _mainMenu.Update(time);
                        break;
                    case MenuStates.HighScores:
                        _hsMenu.Update(time);
                        break;
                    case MenuStates.Tutorial:
                        _tutMenu.Update(time);
                        break;
                    case MenuStates.LevelComplete:
                        _lCompleteMenu.Update(time, lvlScore, totalScore);
                        break;
                    case MenuStates.LevelFailed:
                        _lFailedMenu.Update(time);
                        break;
                    case MenuStates.GameComplete:
                        _completeMenu.Update(time);
                        break;
                    case MenuStates.Options:
                        _options.Update(time, settings);
                        break;
                    case MenuStates.Credits:
                        _credits.Update(time);
                        break;
                    case MenuStates.Pause:
                        _pause.Update(time);
                        break;
                    case MenuStates.Intro:
                        // Scans the four gamepad indices. The first one pressing Start becomes
                        // logical player One and the input helper's index, and the menu jumps
                        // straight to MainMenu without a fade.
                        for (int i = 0; i < 4; i++)
                        {
                            if (GamePad.GetState((PlayerIndex)i).Buttons.Start == ButtonState.Pressed)
                            {
                                LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, (PlayerIndex)i);
                                _state = MenuStates.MainMenu;
                                _stateToSet = MenuStates.MainMenu;
                                _input.Index = LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One);
                                break;
                            }
                        }
                        // Example with 16 ms frames: slide 0 counts down from 4000 and drops below
                        // 1000 after 188 frames, at 992. That requests a fade with target Intro
                        // and marks the slide played. It stays visible for about 62 more frames
                        // until its counter reaches 0, after which the loop moves on and shows
                        // slide 1.
                        for (int i = 0; i < _introCtr.Length; i++)
                        {
                            if (_introCtr[i] > 0)
                            {
                                // Only slides before the last one count down.
                                if(i < _introCtr.Length - 1)
                                    _introCtr[i] -= time.ElapsedGameTime.Milliseconds;
                                _currentIntro = _intros[i];
                                if (_introCtr[i] - 1000 < 0 && i < _introCtr.Length - 1 && !_introPlayed[i])
                                {
                                    OnBlackInOut(1000, true);
                                    _stateToSet = MenuStates.Intro;
                                    _gStateToSet = GameStates.Menu;
                                    _introPlayed[i] = true;
                                    // Returns right after requesting the fade, so the same frame
                                    // does no more intro work.
                                    return;
                                }
                                break;
                            }
                            else
                            {
                                if (!_introPlayed[i] && i == _introCtr.Length - 1)
                                {
                                    _stateToSet = MenuStates.MainMenu;
                                    _gStateToSet = GameStates.Menu;
                                    OnBlackInOut(1000, true);
                                    _introPlayed[i] = true;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
        }

        public void Draw(SpriteBatch batch)
        {
            foreach (AnimatingSprite sprite in _backgrounds)
                sprite.Draw(batch);

            foreach (Rectangle rec in _goonyTiles)
                batch.Draw(_goonyTile, new Rectangle(rec.X, rec.Y + _pos, rec.Width, rec.Height), Color.White);

            // The controls hint sits one twelfth of the screen in from the left and bottom. The
            // standard image is used in most states, the second image in HighScores and Credits,
            // and none in Tutorial.
            if (_state != MenuStates.Tutorial && _state != MenuStates.HighScores && _state != MenuStates.Credits)
                    batch.Draw(_controls, new Vector2(_screenSize.X / 12, _screenSize.Y - _controls.Height - _screenSize.Y / 12), Color.White);
            else
                if (_state == MenuStates.HighScores || _state == MenuStates.Credits)
                    batch.Draw(_controls2, new Vector2(_screenSize.X / 12, _screenSize.Y - _controls2.Height - _screenSize.Y / 12), Color.White);

            switch (_state)
            {
                case MenuStates.MainMenu:
                    _mainMenu.Draw(batch);
                    break;
                case MenuStates.HighScores:
                    _hsMenu.Draw(batch);
                    break;
                case MenuStates.Tutorial:
                    _tutMenu.Draw(batch);
                    break;
                case MenuStates.LevelComplete:
                    _lCompleteMenu.Draw(batch);
                    break;
                case MenuStates.LevelFailed:
                    _lFailedMenu.Draw(batch);
                    break;
                case MenuStates.GameComplete:
                    _completeMenu.Draw(batch);
                    break;
                case MenuStates.Options:
                    _options.Draw(batch);
                    break;
                case MenuStates.Credits:
                    _credits.Draw(batch);
                    break;
                case MenuStates.Pause:
                    _pause.Draw(batch);
                    break;
                case MenuStates.Intro:
                    // The intro slide chosen in Update is stretched to fill the whole screen.
                    batch.Draw(_currentIntro, new Rectangle(0, 0, (int)_screenSize.X, (int)_screenSize.Y), Color.White);
                    break;

                default:
                    break;
            }
        }

        public void UpdateScore(List<PlayerData> topScore)
        {
            // Passes the top score list on to the high-score screen, which OnGetScore handlers can
            // use to refresh it.
            _hsMenu.UpdateScore(topScore);
        }

        #endregion
    }
}
