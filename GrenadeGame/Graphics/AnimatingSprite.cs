using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GrenadeGame.Graphics
{
    /// <summary>
    /// Draws one named Animation from a texture. While aCounter is nonzero, updatesLeft limits how
    /// many updates it plays, and at zero both Update and Draw stop.
    /// </summary>
    internal class AnimatingSprite
    {
        
        // The dictionary of animations.
        public Dictionary<string, Animation> Animations = new Dictionary<string, Animation>();
        public Rectangle boundingBox;

        /// <summary>
        /// This starts above zero so the sprite updates and draws without StartAnimation limiting
        /// it.
        /// </summary>
        private int updatesLeft = 1;
        private int aCounter;
        private Texture2D texture;
        private string currentAnimation;
        private bool updateAnimation;

        // Constructor.
        public AnimatingSprite(Texture2D sprite)
        {
            texture = sprite;
        }

        // Allows reading and writing of the texture. Sets the texture.
        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        // Allows reading and writing of the current animation. If the animation being set is not found in the dictionary of animations, an exception is thrown.
        public string CurrentAnimation
        {
            get
            {
                return currentAnimation;
            }
            set
            {
                // A null name throws from the dictionary lookup before this message is reached.
                if (!Animations.ContainsKey(value))
                {
                    throw new Exception("Invalid animation specified.");
                }
                else
                {
                    // Setting the animation that is already current does not restart it. Only a
                    // change calls Reset.
                    if (currentAnimation == null || !currentAnimation.Equals(value))
                    {
                        currentAnimation = value;
                        Animations[currentAnimation].Reset();
                    }
                }
            }
        }

        // Starts the animation and allows it to start updating.
        public void StartAnimation()
        {
            updateAnimation = true;
            if (aCounter != 0)
            {
                updatesLeft = aCounter;
            }
        }

        // Stops the animation and does not allow it to be updated.
        public void StopAnimation()
        {
            updateAnimation = false;
        }

        // Updates the animation, changing the current frame if updating is allowed.
        public void Update(GameTime gameTime)
        {
            // If no animation was chosen, the first key the dictionary lists is used. With no
            // animations, nothing happens.
            if (currentAnimation == null)
            {
                if (Animations.Keys.Count == 0)
                {
                    return;
                }
                else
                {
                    string[] keys = new string[Animations.Keys.Count];
                    Animations.Keys.CopyTo(keys, 0);
                    currentAnimation = keys[0];
                }
            }

            if (updateAnimation)
            {
                if (updatesLeft > 0)
                {
                    Animations[currentAnimation].Update(gameTime);
                    if (aCounter != 0)
                    {
                        updatesLeft--;
                    }
                }
            }
        }

        // Draws the sprite.
        public void Draw(SpriteBatch batch)
        {
            // A current animation is required here. Set CurrentAnimation or call Update first,
            // otherwise the null key throws.
            if (updatesLeft > 0)
            {
                batch.Draw(texture, boundingBox, Animations[currentAnimation].CurrentFrame, Color.White);
            }
        }
        // Draws the sprite.
        public void Draw(SpriteBatch batch, float _rotation)
        {
            if (updatesLeft > 0)
            {
                // The origin is half the box, so the destination is shifted by the same half. The
                // box then stays in place while it rotates about its centre.
                batch.Draw(texture, new Rectangle(boundingBox.X + boundingBox.Width/2, boundingBox.Y + boundingBox.Height/2, boundingBox.Width, boundingBox.Height), Animations[currentAnimation].CurrentFrame, Color.White, _rotation, new Vector2(boundingBox.Width/2, boundingBox.Height/2), SpriteEffects.None, 0.5f);
            }
        }

        // gets or sets the current Frame Number of the current Animation
        public int CurrentFrameNumber
        {
            get
            {
                return Animations[currentAnimation].CurrentFrameNumber;
            }
            set
            {
                Animations[currentAnimation].CurrentFrameNumber = value;
            }
        }
        /// <summary>
        /// Only the top-left corner moves, and the size is kept. Coordinates truncate toward zero.
        /// </summary>
        public void setPosition(Vector2 _position)
        {
            boundingBox.X = (int)_position.X;
            boundingBox.Y = (int)_position.Y;
        }
    }
}
