/*
 * Shows an animated gamepad picture near the top-right of the screen. It uses seven two-frame
 * animations, named a1 to a7, cut from one horizontal strip of 160 × 116 frames. Nothing moves or
 * draws until SetAnimation picks an animation and sets _animating. Update and Draw both skip the
 * sprite while _animating is false, and callers can clear it through the Animating property or the
 * public field.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GrenadeGame.Graphics;

namespace GrenadeGame.UIs.Child
{
    class ControllerUI
    {
        private Texture2D _controllerSprite;
        private AnimatingSprite _controllerAS;
        public bool _animating;
        private Vector2 _screenSize;
        private Vector2 _controllerSize = new Vector2( 160, 116 );

        public ControllerUI( ContentManager Content, Vector2 screenSize )
        {
            _screenSize = screenSize;
            _controllerSprite = Content.Load<Texture2D>( "UI/Tutorial/360PadAnmSpr" );
            _controllerAS = new AnimatingSprite( _controllerSprite );

            int frameWidth = (int)_controllerSize.X;
            int frameHeight = (int)_controllerSize.Y;

            // Each animation is two frames wide, so the offsets step by two frame widths: a1
            // starts at x 0, a2 at 320, and so on to a7 at 1920. The strip therefore needs to be
            // at least 2240 pixels wide.
            Animation a1 = new Animation( frameWidth * 2, frameHeight, 2, 0, 0, 5 );
            Animation a2 = new Animation( frameWidth * 2, frameHeight, 2, frameWidth * 2, 0, 5 );
            Animation a3 = new Animation( frameWidth * 2, frameHeight, 2, frameWidth * 4, 0, 5 );
            Animation a4 = new Animation( frameWidth * 2, frameHeight, 2, frameWidth * 6, 0, 5 );
            Animation a5 = new Animation( frameWidth * 2, frameHeight, 2, frameWidth * 8, 0, 5 );
            Animation a6 = new Animation( frameWidth * 2, frameHeight, 2, frameWidth * 10, 0, 5 );
            Animation a7 = new Animation( frameWidth * 2, frameHeight, 2, frameWidth * 12, 0, 5 );

            _controllerAS.Animations.Add( "a1", a1 );
            _controllerAS.Animations.Add( "a2", a2 );
            _controllerAS.Animations.Add( "a3", a3 );
            _controllerAS.Animations.Add( "a4", a4 );
            _controllerAS.Animations.Add( "a5", a5 );
            _controllerAS.Animations.Add( "a6", a6 );
            _controllerAS.Animations.Add( "a7", a7 );

            _controllerAS.CurrentAnimation = "a1";

            // The sprite is placed 100 pixels in from the right edge, measured to its right side,
            // and 60 pixels down. On a 1280-wide screen it starts at x 1020.
            _controllerAS.boundingBox = new Rectangle( (int)_screenSize.X - frameWidth - 100, 60, frameWidth, frameHeight );
            // The sprite starts stopped, so no animation advances before SetAnimation is called.
            _controllerAS.StopAnimation( );
        }

        public bool Animating
        {
            get
            {
                return _animating;
            }
            set
            {
                _animating = value;
            }
        }

        /// <summary>
        /// anim should be one of the names added in the constructor, a1 to a7. The call also turns
        /// drawing on.
        /// </summary>
        public void SetAnimation( string anim )
        {
            _controllerAS.CurrentAnimation = anim;
            _animating = true;
            _controllerAS.StartAnimation( );
        }

        public void Update( GameTime time )
        {
            if ( _animating )
            {
                _controllerAS.Update( time );
            }
        }

        public void Draw( SpriteBatch batch )
        {
            if ( _animating )
            {
                _controllerAS.Draw( batch );
            }
        }
    }
}
