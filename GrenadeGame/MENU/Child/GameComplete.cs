/*
 * A full-screen end card that shows one of two centred images, picked by SetTutorial, and raises
 * OnExit on a new press of A or Start. The flag keeps its last value until SetTutorial is called
 * again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.Camera;

namespace GrenadeGame.MENU.Child
{
    /// <summary>
    /// Shown when every level of the run is done, the tutorial's or the game's; A or Start leaves it.
    /// </summary>
    class GameComplete
    {
        public delegate void ExitDelegate();
        public event ExitDelegate OnExit;

        private Texture2D _gameSprite;
        private Texture2D _tutorialSprite;
        private Vector2 _screenSize;
        private InputHelper _input;
        private bool _tutorial;

        public GameComplete(ContentManager Content, Vector2 screenSize, InputHelper input)
        {
            _input = input;
            _screenSize = screenSize;
            _gameSprite = Content.Load<Texture2D>("MENU/GameComplete/GameComplete");
            _tutorialSprite = Content.Load<Texture2D>("MENU/GameComplete/TutorialComplete");
        }

        public void SetTutorial(bool tutorial)
        {
            _tutorial = tutorial;
        }

        public void Update(GameTime time)
        {
            if (_input.IsNewPress(Buttons.A) || _input.IsNewPress(Buttons.Start))
            {
                // Raised once per new press, not while the button is held.
                OnExit();
            }
        }

        public void Draw(SpriteBatch batch)
        {
            Texture2D sprite = _tutorial ? _tutorialSprite : _gameSprite;
            // The image is centred on the screen, with half its size found by integer division.
            batch.Draw(sprite, new Vector2(_screenSize.X / 2 - sprite.Width / 2, _screenSize.Y / 2 - sprite.Height / 2), Color.White);
        }
    }
}
