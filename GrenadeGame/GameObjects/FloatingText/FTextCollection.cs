using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using GrenadeGame.Camera;
using GrenadeGame.Graphics;

namespace GrenadeGame.GameObjects.FloatingText
{
    /// <summary>
    /// Holds floating texts until each one raises OnExpire.
    /// </summary>
    class FTextCollection
    {
        private SpriteFont _font;
        private List<FText> _fText = new List<FText>();
        public FTextCollection(SpriteFont font)
        {
            _font = font;
        }
        /// <summary>
        /// Adds a new floating text to the collection
        /// </summary>
        /// <param name="position">The text's position on screen</param>
        /// <param name="text">The text to display</param>
        /// <param name="color">The color of the text</param>
        /// <param name="scale">The scale of the text</param>
        /// <param name="timeout">How long the text should stay on screen</param>
        public void AddText(Vector2 position, string text, Color color, float scale, int timeout)
        {
            FText newFText = new FText(_font,position,text,color, scale,timeout);
            // The handler detaches itself and drops the text when it expires.
            newFText.OnExpire += new FText.ExpireDelegate(fText_OnExpire);
            _fText.Add(newFText);
        }
        /// <summary>
        /// Drops every text at once without waiting for expiry.
        /// </summary>
        public void Clear()
        {
            while (_fText.Count > 0)
            {
                _fText.RemoveAt(0);
            }
        }
        private void fText_OnExpire(FText sender)
        {
            sender.OnExpire -= new FText.ExpireDelegate(fText_OnExpire);
            _fText.Remove(sender);
        }
        /// <summary>
        /// Update all the floating texts, kept track of inside the FloatingTextCollection
        /// </summary>
        /// <param name="time">The gameTime</param>
        public void Update(GameTime time)
        {
            // Walks backwards, so a text removing itself from _fText during its Update does not
            // shift the ones still to visit.
            for (int i = _fText.Count - 1; i >= 0; i--)
            {
                _fText[i].Update(time);
            }
        }
        /// <summary>
        /// Draw all the floating texts, kept track of inside the FloatingTextCollection
        /// </summary>
        /// <param name="batch">The spritebatch currently used</param>
        public void Draw(SpriteBatch batch)
        {
            for (int i = 0; i < _fText.Count; i++)
            {
                _fText[i].Draw(batch);
            }
        }
    }
}
