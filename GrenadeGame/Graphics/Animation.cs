/*
 * Cuts a horizontal strip of a sprite sheet into equal frame rectangles and steps through them in
 * a loop as game time passes; CurrentFrame gives the source rectangle to draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GrenadeGame.Graphics
{
    class Animation
    {
        Rectangle[] frames;
        float frameLength = 0.05f;
        float timer;
        int currentFrame;

        public Animation(int width, int height, int numFrames,int xOffset, int yOffset,int speed)
        {
            FramesPerSecond = speed;

            frames = new Rectangle[numFrames];

            // Width is the whole strip: Grenade passes width*6 with 6 frames, so each frame is one
            // sprite wide; integer division drops any remainder.
            int spriteWidth = width / numFrames;

            for (int i = 0; i < numFrames; i++)
            {
                frames[i] = new Rectangle(xOffset + (spriteWidth * i), yOffset, spriteWidth, height);
            }
        }
        public Animation(AnimationStruct aStruct)
        {
            FramesPerSecond = aStruct.framerate;

            frames = new Rectangle[aStruct.numberOfFrames];

            int spriteWidth = aStruct.Width / aStruct.numberOfFrames;

            for (int i = 0; i < aStruct.numberOfFrames; i++)
            {
                frames[i] = new Rectangle(aStruct.offsetX + (spriteWidth * i), aStruct.offsetY, spriteWidth, aStruct.Height);
            }
        }
        /// <summary>
        /// Get/Set the frames per second for this animation.
        /// </summary>
        public int FramesPerSecond
        {
            get { return (int)(1 / frameLength); }
            // Stored as seconds per frame, e.g. 10 gives 0.1 seconds.
            set { frameLength = 1.0f / value; }
        }

        public Rectangle CurrentFrame
        {
            get { return frames[currentFrame]; }
        }

        public void Update(GameTime gameTime)
        {

            timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (timer >= frameLength)
            {
                // The timer resets instead of subtracting frameLength, so leftover time is dropped
                // and at most one frame advances per call; the modulo wraps the last frame back to
                // 0.
                timer = 0.0f;
                currentFrame = (currentFrame + 1) % (frames.Length);
            }

        }
        public void Reset()
        {
            currentFrame = 0;
            timer = 0f;
        }
        public int CurrentFrameNumber
        {
            get { return currentFrame; }
            set
            {
                currentFrame = value;
            }
        }
    }
}
