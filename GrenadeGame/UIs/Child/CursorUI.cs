/*
 * Moves an animated hand cursor with the gamepad's left thumbstick and keeps it inside the screen.
 * Stick input is scaled by 10 pixels per update, or by 1 while the left trigger is pressed. The
 * position is then clamped so the whole 144-pixel sprite stays on screen; on a 1280 by 720 screen
 * that allows 0 to 1136 across and 0 to 576 down. GetPosition reports the sprite's centre, and
 * Reset puts the sprite's top-left corner at the screen centre.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.Camera;
using GrenadeGame.GameObjects;
using GrenadeGame.GameObjects.Collectables;
using GrenadeGame.GameObjects.Hazzards;
using GrenadeGame.Graphics;
using GrenadeGame.Audio;
using GrenadeGame.GameObjects.Enemies;
using GrenadeGame.UIs;
using GrenadeGame;
namespace GrenadeGame.UIs.Child
{
    class CursorUI
    {
        //the texture of the cursor, our input, our animation
        Texture2D _cursorSprite;
        InputHelper _input;
        AnimatingSprite _cursorAS;

        //the cursors position
        Vector2 _position;

        //the size of the screen
        Vector2 _screenSize;

        //the size of the cursor
        Vector2 _cursorSize;

        /// <summary>
        /// Pixels moved per update at full stick deflection; a half-right push moves 5 pixels
        /// right.
        /// </summary>
        int mult = 10;
        public CursorUI(ContentManager Content, InputHelper input, Vector2 screenSize)
        {
            _input = input;
            _screenSize = screenSize;

            _cursorSprite = Content.Load<Texture2D>("UI/NadeHand");
            _cursorSize = new Vector2(144, 144);
            _cursorAS = new AnimatingSprite(_cursorSprite);

            int width = (int)_cursorSize.X;
            int height = (int)_cursorSize.Y;

            Animation nCursor = new Animation(width * 4, height, 4, 0, 0, 6);

            _cursorAS.Animations.Add("standard", nCursor);
            _cursorAS.CurrentAnimation = "standard";
            _cursorAS.StartAnimation();
        }

        public void Update(GameTime time, bool gpad)
        {
            //if using the gamepad adjust the cursor by withthe velocity scalar
            if (gpad)
            {
                // Any pressure on the left trigger, however slight, selects the unscaled branch.
                if (_input.CurrentGamepadState.Triggers.Left == 0f)
                {
                    // Stick Y is positive upwards while screen Y grows downwards, so Y is negated.
                    _position += new Vector2(_input.CurrentGamepadState.ThumbSticks.Left.X * mult, _input.CurrentGamepadState.ThumbSticks.Left.Y * -mult);
                }
                else
                {
                    _position += new Vector2(_input.CurrentGamepadState.ThumbSticks.Left.X, _input.CurrentGamepadState.ThumbSticks.Left.Y * -1);
                }

            }

            //make sure the cursor remains in the game window
            _position = Vector2.Clamp(_position, Vector2.Zero, _screenSize - _cursorSize);

            // The drawn box sits 27 pixels right and 45 pixels below the clamped position. The
            // clamp and GetPosition use the unshifted position.
            _cursorAS.boundingBox = new Rectangle((int)_position.X+27, (int)_position.Y+45, (int)_cursorSize.X, (int)_cursorSize.Y);
            _cursorAS.Update(time);
        }

        public void Draw(SpriteBatch batch)
        {
            _cursorAS.Draw(batch);
        }

        public Vector2 GetPosition()
        {
            // Centre of the 144-pixel cursor: a position of (100, 50) reports (172, 122), without
            // the 27/45 draw offset.
            return _position + _cursorSize / 2f;
        }
        
        public void Reset()
        {
            _position = _screenSize / 2f;
        }
    }
}
