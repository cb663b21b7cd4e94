/*
 * Runs a separate, minimal game that shows a caught exception on screen. The constructor stores
 * the exception and asks for an 853x480 back buffer, and LoadContent loads the font and sprite
 * batch. Update turns controller one input into scroll offsets kept in horzPos and vertPos. Draw
 * places the exception text using those offsets, and Back on controller one exits.
 */
namespace GrenadeGame
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Input;

    public class CrashDebugger:Game
    {
        #region Fields

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;

        readonly System.Exception exception;
        /// <summary>
        /// Scroll offsets in pixels. Update changes and clamps them, keeping horzPos within
        /// -5000..50 and vertPos within -1000..0.
        /// </summary>
        int horzPos;
        int vertPos;

        #endregion

        #region Initialization
        public CrashDebugger(System.Exception exception)
        {
            this.exception = exception;

            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.PreferredBackBufferWidth = 853;
            graphics.PreferredBackBufferHeight = 480;
        }
        #endregion

        #region Content Loading

        protected override void LoadContent()
        {
            // Draw uses both objects, and the detailsFont asset must exist under the Content root.
            font = Content.Load<SpriteFont>("detailsFont");
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        #endregion

        #region Update and Drawing
        protected override void Update(GameTime gameTime)
        {
            GamePadState gamePad = GamePad.GetState(Microsoft.Xna.Framework.PlayerIndex.One);

            // Allows the game to exit
            if (gamePad.Buttons.Back == ButtonState.Pressed)
                this.Exit();

            // The D-pad and the left stick change the same offsets and add together, so holding
            // D-pad left and the stick left at once moves horzPos by -10 per Update.
            if (GamePad.GetState(Microsoft.Xna.Framework.PlayerIndex.One).DPad.Left == ButtonState.Pressed)
                horzPos -= 5;

            if (GamePad.GetState(Microsoft.Xna.Framework.PlayerIndex.One).DPad.Right == ButtonState.Pressed)
                horzPos += 5;

            if (GamePad.GetState(Microsoft.Xna.Framework.PlayerIndex.One).DPad.Up == ButtonState.Pressed)
                vertPos -= 2;

            if (GamePad.GetState(Microsoft.Xna.Framework.PlayerIndex.One).DPad.Down == ButtonState.Pressed)
                vertPos += 2;

            if (GamePad.GetState(Microsoft.Xna.Framework.PlayerIndex.One).ThumbSticks.Left.X < -.5)
                horzPos -= 5;

            if (GamePad.GetState(Microsoft.Xna.Framework.PlayerIndex.One).ThumbSticks.Left.X > .5)
                horzPos += 5;

            // Stick Y is positive when pushed up, so these mirror the D-pad: up lowers vertPos and
            // down raises it.
            if (GamePad.GetState(Microsoft.Xna.Framework.PlayerIndex.One).ThumbSticks.Left.Y < -.5)
                vertPos += 2;

            if (GamePad.GetState(Microsoft.Xna.Framework.PlayerIndex.One).ThumbSticks.Left.Y > .5)
                vertPos -= 2;

            // Clamping comes after all input, so a frame with several presses still ends in range.
            // Because vertPos tops out at 0, the stack trace never sits below its starting row at
            // y 120.
            if (horzPos < -5000)
                horzPos = -5000;

            if (horzPos > 50)
                horzPos = 50;

            if (vertPos < -1000)
                vertPos = -1000;

            if (vertPos > 0)
                vertPos = 0;
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();


            spriteBatch.DrawString(font, "**** CRASH LOG ****", new Vector2(200, 40),
                Color.Red, 0, new Vector2(0, 0), .75f, SpriteEffects.None, 0);

            spriteBatch.DrawString(font, "On Controller 1:  Back to Exit;   Left/Right/Up/Down to scroll", new Vector2(20, 60),
                Color.Aquamarine, 0, new Vector2(0, 0), .75f, SpriteEffects.None, 0);

            // The message and inner exception lines move at half the horizontal offset and never
            // scroll vertically. Integer division truncates, so horzPos -5 gives -2, and horzPos
            // -100 puts these lines at x -30 while the stack trace is at x -80.
            spriteBatch.DrawString(font, String.Format("Exception: {0}", exception.Message),
                new Vector2(20 + horzPos / 2, 80), Color.White, 0, new Vector2(0, 0), .75f, SpriteEffects.None, 0);

            spriteBatch.DrawString(font, String.Format("Inner Exception: {0}", exception.InnerException),
                new Vector2(20 + horzPos / 2, 100), Color.White, 0, new Vector2(0, 0), .75f, SpriteEffects.None, 0);

            // Only the stack trace follows vertPos, starting at y 120 below the fixed lines, and
            // it scrolls horizontally by the full offset.
            spriteBatch.DrawString(font, String.Format("Stack Trace:\n{0}", exception.StackTrace),
                new Vector2(20 + horzPos, 120 + vertPos), Color.White, 0, new Vector2(0, 0), .75f, SpriteEffects.None, 0);


            spriteBatch.End();

            base.Draw(gameTime);
        }


        #endregion
    }
}
