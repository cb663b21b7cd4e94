/*
 * Scrolls a credits image upwards, centred horizontally, starting from the bottom edge of the
 * screen. Each Update moves it one pixel up until its bottom edge meets the screen's bottom. A new
 * press of B resets the position for next time and raises OnReturn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.Graphics;
using GrenadeGame.Camera;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

namespace GrenadeGame.MENU.Child
{
    class Credits
    {
        Vector2 _screenSize;
        Texture2D _mText;
        InputHelper _input;
        int Y;

        public delegate void ReturnDelegate();
        public event ReturnDelegate OnReturn;

        public Credits(ContentManager Content, Vector2 screenSize, InputHelper input)
        {
            _input = input;
            _screenSize = screenSize;
            _mText = Content.Load<Texture2D>("MENU/Credits/Credits");
            Y = (int)screenSize.Y;
        }

        public void Update(GameTime time)
        {
            if (_input.IsNewPress(Buttons.B))
            {
                Y = (int)_screenSize.Y;
                OnReturn();
            }

            // Scrolling stops once the image's bottom aligns with the screen's bottom. For
            // example, a 2000-pixel image on a 720-pixel screen stops at Y = -1280.
            if (Y > -_mText.Height + _screenSize.Y) Y--;

        }

        public void Draw(SpriteBatch batch)
        {
            batch.Draw(_mText, new Vector2(_screenSize.X/2-_mText.Width/2,Y), Color.White);
        }
    }
}
