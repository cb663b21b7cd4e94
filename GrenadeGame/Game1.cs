/*
 * Runs the game as a state machine that switches between live play and the menu-driven screens
 * (Menu, Victory, Defeat, Pause, GameComplete). LoadContent builds the audio, storage, camera,
 * input, game objects, UI, menus and levels, then subscribes this class to their events; those
 * handlers change _gameState, load levels, tally scores and turn ambient sound on and off. Each
 * frame, Update advances audio, input, camera and any black fade, then runs either the play path
 * or the menu path. Draw renders the world through the camera matrix with the UI on top, or the
 * menus, and lays a black fade over either.
 */
#region Using Statements

using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using GrenadeGame.Camera;
using GrenadeGame.GameObjects;
using GrenadeGame.UIs;
using GrenadeGame.Levels;
using FarseerGames.FarseerPhysics;
using GrenadeGame.Audio;
using GrenadeGame.MENU;

#endregion

namespace GrenadeGame
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>

    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Raises OnLoad with saved player data after Load is called, and receives the run total
        /// when the last level is finished.
        /// </summary>
        Storage storage;
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            Components.Add(new GamerServicesComponent(this));
        }

        /// <summary>
        /// Starting in Menu sends the first frames through the menu branch of Update and Draw.
        /// </summary>
        GameStates _gameState = GameStates.Menu;

        /// <summary>
        /// Only a default: Initialize replaces it with whichever resolution InitGraphicsMode
        /// accepts, and the black texture, camera, UI and menus are all sized from it afterwards.
        /// </summary>
        Vector2 screenSize = new Vector2(800, 600);


        private bool _tutorial;
        private bool _activeNades;

        #region BlackScreen
        /// <summary>
        /// allows game to black out and then go to another screen.
        /// </summary>
        Texture2D _blackSprite;
        /// <summary>
        /// Fade lengths in milliseconds; they keep the starting value so Draw can turn the
        /// remaining time into an alpha.
        /// </summary>
        private float _screenBlackOutCtrMax;
        private float _screenBlackInCtrMax;
        /// <summary>
        /// Remaining fade time in milliseconds; a fade is active while its counter is above zero.
        /// The black-in counter is checked first, so a pending black-out only counts down once no
        /// black-in is running.
        /// </summary>
        private float _screenBlackOutCtr;
        private float _screenBlackInCtr;
        private float _alpha;

        /// <summary>
        /// identify what to do when the black out is done.
        /// </summary>
        enum BlackReturn { MenuChange };
        /// <summary>
        /// Chooses the action Update takes when a black-in reaches zero; the menu black-in handler
        /// always sets MenuChange.
        /// </summary>
        BlackReturn _bReturn;

        #endregion

        #region Player
        PlayerSettings playerSettings;
        #endregion

        #region Game Objects
        Texture2D background;
        GameObjectsCollection GOCollection;
        /// <summary>
        /// Sum of finished level results for the current run; zeroed when a game starts from the
        /// menu and added to in GameStateChange on Victory.
        /// </summary>
        int TotalGameScore;
        #endregion

        #region UI
        /// <summary>
        /// mouse cursor 
        /// </summary>
        Texture2D crosshairs;

        /// <summary>
        /// keeps track of throwable GameObjects and user input
        /// </summary>
        Camera2D camera;
        InputHelper input;
        /// <summary>
        /// Centre of the screen, passed to the camera as its starting position.
        /// </summary>
        Vector2 screenPosition;

        /// <summary>
        /// draws the UI and grab info from GOs
        /// </summary>
        UI _UI;

        SpriteFont gameOverFont;
        #endregion

        #region Audio
        AudioEngine audioEngine;
        SoundBank soundBank;
        WaveBank waveBank;
        SoundList _ambient;
        #endregion


        #region MENU
        MenuCollection _menuCollection;
        #endregion

        #region Levels
        LevelCollection LCollection;
        #endregion


        #region Graphic Initializers 
        /// <summary>
        /// change how big the display is. Whatever Size, make it evenly devidable into 720
        /// </summary>
        private bool InitGraphicsMode(
                 int iWidth,
                 int iHeight,
                 bool bFullScreen)
        {
            // A windowed mode is accepted when it fits inside the current desktop mode; a
            // full-screen mode must exactly match a mode the adapter supports.
            if (!bFullScreen)
            {
                if ((iWidth <= GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width) &&
                     (iHeight <= GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height))
                {
                    graphics.PreferredBackBufferWidth = iWidth;
                    graphics.PreferredBackBufferHeight = iHeight;
                    graphics.IsFullScreen = bFullScreen;
                    graphics.ApplyChanges();
                    return (true);
                }
            }
            else
            {
                foreach (DisplayMode dm in
                         GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
                {
                    if ((dm.Width == iWidth) && (dm.Height == iHeight))
                    {
                        graphics.PreferredBackBufferWidth = iWidth;
                        graphics.PreferredBackBufferHeight = iHeight;
                        graphics.IsFullScreen = bFullScreen;
                        graphics.ApplyChanges();
                        return (true);
                    }
                }
            }
            // Nothing is applied when no mode matches, so the caller can try the next size.
            return (false);
        }
        #endregion

        #region XNA Methods
        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {

            // Tries full screen at 1280x720, then 1024x768, 800x600 and 640x480, keeping
            // screenSize equal to the size last tried; if none is supported the game exits.
            bool fullscreen = true;

            screenSize = new Vector2(1280, 720);
            if (!InitGraphicsMode(1280,720,fullscreen))
            {
                screenSize = new Vector2(1024,768);
                if (!InitGraphicsMode(1024,768,fullscreen))
                {
                    screenSize = new Vector2(800, 600);
                    
                    if (!InitGraphicsMode(800, 600, fullscreen))
                    {
                        screenSize = new Vector2(640, 480);

                        if (!InitGraphicsMode(640, 480, fullscreen))
                        {
                            this.Exit();
                        }
                    }
                }
            }

            graphics.ApplyChanges();
            base.Initialize();

        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            //Mouse is visible!
            IsMouseVisible = true;


            #region AudioStuff
            ////////Audio Initialization
            audioEngine = new AudioEngine(@"Content/Audio/GoonyCruX3.xgs");
            waveBank = new WaveBank(audioEngine, @"Content/Audio/Wave Bank1.xwb");
            soundBank = new SoundBank(audioEngine, @"Content/Audio/Sound Bank1.xsb");

            _ambient = new SoundList(soundBank, .0005);
            _ambient.Add("IGS16-trafficR", false);
            _ambient.Add("IGS17-Vincent1", true);
            _ambient.Add("IGS18-SidJuice", true);
            _ambient.Add("IGS1-Alawishes-s1", true);
            _ambient.Add("IGS3-Deli suicide", true);
            _ambient.Add("IGS4-DumpInSink", true);
            _ambient.Add("IGS7-GunEmployeeSuicide", true);
            _ambient.Add("IGS8-PondEmployeeSuicide", true);
            _ambient.Add("IGS9-RedMackenzie-S3", false);
            _ambient.Add("ThemeOfGoony", false);
            _ambient.Add("IGS2-Crowd ambience", false);
            _ambient.Play("ThemeOfGoony");

            #endregion
            // Subscribing here means a later storage.Load, started from the menu's score request,
            // ends in storage_OnLoad.
            storage = new Storage(input);
            storage.OnLoad += new Storage.LoadDelegate(storage_OnLoad);

            screenPosition = screenSize / 2;
            crosshairs = Content.Load<Texture2D>("crosshair");
            background = Content.Load<Texture2D>("BigBkgrndSM");

            // A full-screen, all-black texture; Draw tints it with a varying alpha to fade the
            // whole frame.
            _blackSprite = new Texture2D(GraphicsDevice, (int)screenSize.X, (int)screenSize.Y, false, SurfaceFormat.Color);

            // set the color to an array of 1D textures and set each index of the texture array
            Color[] color = new Color[(int)(screenSize.X * screenSize.Y)];
            for (int i = 0; i < color.Length; i++)
                color[i] = Color.Black;

            _blackSprite.SetData(color);

            camera = new Camera2D(screenSize, screenPosition, 10f, null, null, null, 0.3f, 0.5f, 2f, new Vector2(0, 0), new Vector2(0, 0));
            input = new InputHelper();

            GOCollection = new GameObjectsCollection(screenSize, camera, Content, soundBank, input, GraphicsDevice);
            // Game objects report grenade count, state changes such as Victory or Defeat, and
            // level loads back to this class through these events.
            GOCollection.OnUpdateGrenadeCount += new GameObjectsCollection.UpdateGrenadeCountDelegate(GOCollection_OnUpdateGrenadeCount);
            GOCollection.OnGameStateChange += new GameObjectsCollection.GameStateChangeDelegate(GOCollection_OnGameStateChange);
            GOCollection.OnLevelLoad += new GameObjectsCollection.LoadLevelDelegate(GOCollection_OnLevelLoad);


            _UI = new UI(Content, screenSize, input, soundBank);
            //to avoid conflict with the GoonyCruX but use the mouse
            _UI.isCursorVisible = true;
            gameOverFont = Content.Load<SpriteFont>("UI/GameOver");


            // The menus drive most transitions through these events: starting, retrying or
            // advancing levels, leaving pause, changing settings, fetching scores, stopping music
            // and starting fades.
            _menuCollection = new MenuCollection(Content, screenSize, input, soundBank);
            _menuCollection.OnExit += new MenuCollection.ExitDelegate(_menuCollection_OnExit);
            _menuCollection.OnToGame += new MenuCollection.ToGameDelegate(_menuCollection_OnToGame);
            _menuCollection.OnNextLevel += new MenuCollection.NextLevelDelegate(_menuCollection_OnNextLevel);
            _menuCollection.OnRetryLevel += new MenuCollection.RetryLevelDelegate(_menuCollection_OnRetryLevel);
            _menuCollection.OnSettingsUpdate += new MenuCollection.SettingsUpdateDelegate(_menuCollection_OnSettingsUpdate);
            _menuCollection.OnGetScore += new MenuCollection.GetScoreDelegate(_menuCollection_OnGetScore);
            _menuCollection.OnReturn += new MenuCollection.ReturnDelegate(_menuCollection_OnReturn);
            _menuCollection.OnStopMusic += new MenuCollection.StopMusicDelegate(_menuCollection_OnStopMusic);
            _menuCollection.OnBlackInOut += new MenuCollection.BlackInOutDelegate(_menuCollection_OnBlackInOut);


            // Starting grenade count; GOCollection_OnUpdateGrenadeCount overwrites it whenever the
            // game objects report a new count.
            playerSettings.GrenadeCount = 99;

            LCollection = new LevelCollection(Content, input);
            LCollection.OnPlayAnim += new LevelCollection.PlayAnimDelegate(LCollection_OnPlayAnim);
            LCollection.OnPlayCue += new LevelCollection.PlayCueDelegate(LCollection_OnPlayCue);

            // Defaults in use until the options menu sends new settings through
            // _menuCollection_OnSettingsUpdate.
            settings = new OptionSettings();
            settings.FX = true;
            settings.Ambience = true;
            settings.Music = true;
            settings.GamePad = true;

        }

        protected override void UnloadContent()
        {
        }


        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        OptionSettings settings;
        protected override void Update(GameTime gameTime)
        {
            // While the platform guide overlay is open, nothing in the game advances: audio,
            // input, camera, fades and timers all stay frozen.
            if (!Guide.IsVisible)
            {
                audioEngine.Update();
                input.Update();
                camera.Update(input);
                _ambient.Update(gameTime);


                #region BlackScreen
                // A black-in runs from clear to fully black; once it reaches zero the menu
                // performs its pending state change behind the black screen.
                if (_screenBlackInCtr > 0)
                {
                    _screenBlackInCtr -= gameTime.ElapsedGameTime.Milliseconds;

                    if (_screenBlackInCtr <= 0)
                    {
                        switch (_bReturn)
                        {
                            case BlackReturn.MenuChange:
                                _menuCollection.StateChange();
                                break;
                        }
                    }
                }
                else if (_screenBlackOutCtr > 0)
                {
                    // A black-out only fades back to clear and takes no action when it ends.
                    _screenBlackOutCtr -= gameTime.ElapsedGameTime.Milliseconds;
                }

                #endregion

                switch (_gameState)
                {
                    case GameStates.InGame:

                        // The UI takes the active-grenade flag and player settings before the
                        // objects update, so it works from last frame's values; its pointer
                        // position then aims the objects.
                        _UI.Update(gameTime, _activeNades, playerSettings, settings.GamePad);
                        Vector2 _inputPosition = _UI.GetPosition();
                        // Passed by ref so that changes the game objects make to the grenade flag
                        // and player settings land in these fields.
                        GOCollection.Update(gameTime, ref _activeNades, ref playerSettings, _inputPosition);
                        LCollection.Update(gameTime);

                        // The level timer is in seconds; elapsed milliseconds are divided by 1000.
                        // Once it reaches zero or less, the level is lost.
                        if (playerSettings.timer > 0)
                        {
                            playerSettings.timer -= ((float)gameTime.ElapsedGameTime.Milliseconds / 1000);
                        }
                        else
                        {
                            GameStateChange(GameStates.Defeat);
                        }

                        // Ambient sound gives way while the UI plays a talking cue and may resume
                        // afterwards.
                        if (!_UI.IsTalking())
                        {
                            _ambient.TryPlay();
                        }
                        else
                        {
                            _ambient.Stop();
                        }


                        // Start pauses by moving both the game and the menus into Pause;
                        // _menuCollection_OnReturn resumes.
                        if (input.IsNewPress(Buttons.Start))
                        {
                            _menuCollection.State = MenuStates.Pause;
                            _gameState = GameStates.Pause;
                            _ambient.Pause();
                        }

                        break;

                    case GameStates.Menu:
                    case GameStates.Victory:
                    case GameStates.Defeat:
                    case GameStates.Pause:

                    case GameStates.GameComplete:

                        storage.Update();
                        _UI.StopCue();
                        // The menu receives the current level result, score plus the whole seconds
                        // left on the timer, along with the run total.
                        _menuCollection.Update(gameTime, settings, playerSettings.score + (int)playerSettings.timer, TotalGameScore);
                       
                        break;

                }
            }

            base.Update(gameTime);
        }
        
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);


            switch (_gameState)
            {
                case GameStates.InGame:


                    // The world pass uses the camera matrix, so the background and game objects
                    // scroll and zoom with the camera.
                    spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, camera.CameraMatrix);

                    // Tiles the background two wide and two high, with the bottom row's lower edge
                    // at the bottom of the screen and the second row one texture height above it.
                    spriteBatch.Draw(background, new Rectangle(0, (int)screenSize.Y - background.Height, background.Width, background.Height), Color.White);
                    spriteBatch.Draw(background, new Rectangle(background.Width, (int)screenSize.Y - background.Height, background.Width, background.Height), Color.White);
                    spriteBatch.Draw(background, new Rectangle(0, (int)screenSize.Y - background.Height * 2, background.Width, background.Height), Color.White);
                    spriteBatch.Draw(background, new Rectangle(background.Width, (int)screenSize.Y - background.Height * 2, background.Width, background.Height), Color.White);

                    GOCollection.Draw(spriteBatch);
                    spriteBatch.End();

                    // A second pass with no transform keeps the UI fixed in screen space over the
                    // world.
                    spriteBatch.Begin();
                    _UI.Draw(spriteBatch);
                    spriteBatch.End();

                    break;

                case GameStates.Menu:
                case GameStates.Victory:
                case GameStates.Defeat:
                case GameStates.Pause:
                case GameStates.GameComplete:

                    spriteBatch.Begin();
                    _menuCollection.Draw(spriteBatch);
                    spriteBatch.End();

                    break;
            }


            #region BlackScreen
            if (_screenBlackInCtr > 0 || _screenBlackOutCtr > 0)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                _alpha = 0;
                // Black-in alpha rises as time runs out: with BlackIn(500) and 250 ms gone, (500 -
                // 250) / 500 * 255 = 127.5, cast to 127.
                if (_screenBlackInCtr > 0)
                    _alpha = (int)(((_screenBlackInCtrMax - _screenBlackInCtr) / _screenBlackInCtrMax) * 255);
                else if (_screenBlackOutCtr > 0)
                    _alpha = (int)((_screenBlackOutCtr / _screenBlackOutCtrMax) * 255);

                spriteBatch.Draw(_blackSprite, new Rectangle(0, 0, (int)screenSize.X, (int)screenSize.Y), new Color(Color.Black, (byte)_alpha));

                spriteBatch.End();

                base.Draw(gameTime);
            }

            #endregion
        }

        #endregion

        #region Logic

        /// <summary>
        /// Starts a fade from black back to clear that lasts delay milliseconds.
        /// </summary>
        private void BlackOut(int delay)
        {
            _screenBlackOutCtrMax = delay;
            _screenBlackOutCtr = _screenBlackOutCtrMax;
        }

        /// <summary>
        /// Starts a fade to black that lasts delay milliseconds and triggers the menu state change
        /// when it ends.
        /// </summary>
        private void BlackIn(int delay)
        {
            _screenBlackInCtrMax = delay;
            _screenBlackInCtr = _screenBlackInCtrMax;
        }

        void LCollection_OnPlayCue(LevelCollection sender, string name, bool isTalking)
        {
            _UI.PlayCue(name, isTalking);
        }

        void LCollection_OnPlayAnim(LevelCollection sender, string name)
        {
            _UI.PlayControllerAnim(name);
        }
        /// <summary>
        /// The menu chooses the direction; both directions mark the fade as a menu change, though
        /// only a finished black-in acts on that mark.
        /// </summary>
        void _menuCollection_OnBlackInOut(int delay, bool IN)
        {
            _bReturn = BlackReturn.MenuChange;

            if (IN)
            {
                BlackIn(delay);
            }
            else
            {
                BlackOut(delay);
            }
        }

        void _menuCollection_OnStopMusic()
        {
            _ambient.Stop();
            _UI.ResetCursor();
            _UI.StopCue();
        }

        /// <summary>
        /// Leaves pause: ambient sound resumes where it was paused and play continues.
        /// </summary>
        void _menuCollection_OnReturn()
        {
            _ambient.Resume();
            GameStateChange(GameStates.InGame);
        }

        void storage_OnLoad(List<PlayerData> pData)
        {
            _menuCollection.UpdateScore(pData);
        }

        /// <summary>
        /// Score fetching is two-step: Load here, then storage_OnLoad passes the data back to the
        /// menus.
        /// </summary>
        void _menuCollection_OnGetScore()
        {
            storage.Load();
        }

        /// <summary>
        /// Rebuilds the ambient list from scratch: activate everything, drop all but the theme when
        /// ambience is off, then drop the theme when music is off. With both off nothing stays
        /// active.
        /// </summary>
        void _menuCollection_OnSettingsUpdate(OptionSettings newSettings)
        {
            _ambient.Stop();
            settings = newSettings;


            _ambient.ActivateAll();

            if (!settings.Ambience)
            {
                _ambient.DeactivateAll();
                _ambient.Activate("ThemeOfGoony");
            }
            if (!settings.Music)
            {
                _ambient.Deactivate("ThemeOfGoony");
            }

            GOCollection.Sound(settings.FX);

            // The game-pad flag is forced on whatever the menu sent.
            settings.GamePad = true;
        }

        /// <summary>
        /// Reloads a level with false, as at game start, then returns to play.
        /// </summary>
        void _menuCollection_OnRetryLevel(MenuCollection sender)
        {
            GOCollection.LoadMap(LCollection.LoadLevel(false));
            GameStateChange(GameStates.InGame);
        }

        /// <summary>
        /// After the last level the run total is saved and the game goes straight to GameComplete
        /// without GameStateChange; otherwise the level collection advances with true and play
        /// resumes.
        /// </summary>
        void _menuCollection_OnNextLevel(MenuCollection sender)
        {
            _ambient.Stop();
            if (LCollection.IsComplete)
            {
                _menuCollection.State = MenuStates.GameComplete;
                storage.AddScore(TotalGameScore);
                _gameState = GameStates.GameComplete;
            }
            else
            {
                GOCollection.LoadMap(LCollection.LoadLevel(true));
                GameStateChange(GameStates.InGame);
            }
        }

        void _menuCollection_OnToGame(MenuCollection sender, bool tutorial)
        {
            TotalGameScore = 0;
            GameStateChange(GameStates.InGame);
            // The tutorial flag is set before LoadLevel so the level collection can use it when
            // choosing the level to load.
            LCollection.IsTutorial = tutorial;
            GOCollection.LoadMap(LCollection.LoadLevel(false));
            _tutorial = tutorial;
            _UI.Tutorial = tutorial;
            _ambient.Stop();
        }
        void _menuCollection_OnExit(MenuCollection sender)
        {
            this.Exit();
        }

        #region GOCollection Delegates
        /// <summary>
        /// resets score and timer upon level loading
        /// </summary>
        void GOCollection_OnLevelLoad(int timer)
        {
            // Each level starts at zero score and with the time limit the loaded level supplies.
            playerSettings.score = 0;
            playerSettings.timer = timer;
            _UI.ResetCursor();
            _UI.StopCue();
        }

        void GOCollection_OnGameStateChange(GameObjectsCollection sender, GameStates state)
        {
            GameStateChange(state);
        }

        /// <summary>
        /// Victory and Defeat are never kept as _gameState: they set the matching menu screen, play
        /// a cue, stop ambience and leave the game in Menu. Any other state is stored as given.
        /// </summary>
        void GameStateChange(GameStates gameState)
        {
            _gameState = gameState;

            switch (gameState)
            {
                case GameStates.Victory:
                    // Banks the level result: for example, score 300 with 12.7 seconds left adds
                    // 312 to the total.
                    TotalGameScore += playerSettings.score + (int)playerSettings.timer;
                    _menuCollection.State = MenuStates.LevelComplete;
                    _gameState = GameStates.Menu;
                    soundBank.PlayCue("LevelWin");
                    _ambient.Stop();
                    break;

                case GameStates.Defeat:
                    _menuCollection.State = MenuStates.LevelFailed;
                    _gameState = GameStates.Menu;
                    soundBank.PlayCue("LevelFail");
                    _ambient.Stop();
                    break;
            }
        }

        void GOCollection_OnUpdateGrenadeCount(GameObjectsCollection sender, int newCount)
        {
            playerSettings.GrenadeCount = newCount;
        }
        #endregion

        #endregion
    }
}
