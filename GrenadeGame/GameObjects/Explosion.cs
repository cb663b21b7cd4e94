/*
 * A one-shot explosion animation with no physics body. Its bounding box is scaled about its centre
 * by the given factor, and the eight-frame animation advances until it reaches frame 7. On every
 * Update after that, it raises OnTimeout with the box's top-left corner. The event repeats each
 * frame for as long as the owner keeps updating it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using GrenadeGame.Graphics;

namespace GrenadeGame.GameObjects
{
    class Explosion : GameObject
    {
        bool isExploding;
        /// <summary>
        /// Size multiplier applied once to the bounding box in the constructor.
        /// </summary>
        float _scale;

        public delegate void TimeoutDelegate(Explosion sender, Vector2 position);
        public event TimeoutDelegate OnTimeout;

        public Explosion(Texture2D sprite, Vector2 spriteSize,float scale, Vector2 position)
            : base(new AnimatingSprite(sprite), spriteSize, new Rectangle((int)position.X, (int)position.Y, (int)spriteSize.X, (int)spriteSize.Y))
        {
            _scale = scale;

            // Shifting the box by half its growth keeps the centre fixed. For example, a 100-wide
            // box at scale 2 moves 50 left, then becomes 200 wide.
            _boundingBox.X -=(int)(_boundingBox.Width * _scale/2f - _boundingBox.Width/2);
            _boundingBox.Y -=(int)(_boundingBox.Height * _scale/2f - _boundingBox.Height/2);

            _boundingBox.Width = (int)(_boundingBox.Width * _scale);
            _boundingBox.Height = (int)(_boundingBox.Height * _scale);

            int width = (int)spriteSize.X;
            int height = (int)spriteSize.Y;

            Animation nExplode = new Animation(width * 8, height, 8, 0, 0, 15);

            _aSprite.Animations.Add("Explode", nExplode);
            _aSprite.CurrentAnimation = "Explode";
            _aSprite.StartAnimation();
            isExploding = true;
        }

        public void Draw(SpriteBatch batch)
        {
            _aSprite.Draw(batch);
        }

        public void Update(GameTime time)
        {
            if (isExploding)
            {
                base.Update(time);

                // Reaching the last frame ends the explosion; the next Update raises OnTimeout.
                if (_aSprite.CurrentFrameNumber == 7)
                {
                    isExploding = false;
                }
            }
            else
            {
                OnTimeout(this,new Vector2(_boundingBox.X,_boundingBox.Y)); 
            }
        }
    }
}
