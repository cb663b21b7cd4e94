/*
 * Shows the high-score screen: a title image plus one row per entry of the last list passed to
 * UpdateScore, and raises OnReturn when B is newly pressed so the owner can leave the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using GrenadeGame.Camera;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
namespace GrenadeGame.MENU.Child
{
    class HighScores
    {
        // Load object from content settings
        private Vector2 _screenSize;

        private Texture2D _mText;
        private SpriteFont _font;

        // Local object reference
        private InputHelper _input;
        private List<PlayerData> _topScore = new List<PlayerData>();

       
        // Define a delegate
        public delegate void ReturnDelegate(HighScores sender);
        // Define an event based upon this delegate
        public event ReturnDelegate OnReturn;

        // Contructor
        public HighScores(ContentManager Content, Vector2 screenSize, InputHelper input)
        {
            _input = input;
            _screenSize = screenSize;

            _mText = Content.Load<Texture2D>("MENU/HighScores/EmployeeofMonth");
            _font = Content.Load<SpriteFont>("MENU/LevelComplete/Score");
        }

        public void UpdateScore(List<PlayerData> topScore)
        {
            // Keeps the caller's list itself, so later changes to it show on the next Draw.
            _topScore = topScore;
        }
        // Draw
        public void Draw(SpriteBatch batch)
        {
            // The title is centered horizontally, with its middle a quarter of the way down the
            // screen.
            batch.Draw(_mText, new Rectangle((int)(_screenSize.X / 2 - _mText.Width / 2), (int)(_screenSize.Y / 4 - _mText.Height / 2), _mText.Width, _mText.Height), Color.White);
            for (int i = 0; i < _topScore.Count; i++)
            {
                // Rows start a third of the way down and are 50 pixels apart; names sit at a
                // quarter of the width, scores 100 pixels left of three-quarters of the width.
                batch.DrawString(_font, _topScore[i].name, new Vector2(_screenSize.X/4, _screenSize.Y/3+i*50), Color.Yellow);
                batch.DrawString(_font, _topScore[i].score.ToString(), new Vector2(_screenSize.X * 3 / 4 - 100, _screenSize.Y / 3 + i * 50), Color.Yellow);
            }
        }

        // Update
        public void Update(GameTime time)
        {
            if (_input.IsNewPress(Buttons.B))
            {
                OnReturn(this);
            }
        }
    }
}
