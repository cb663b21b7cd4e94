/*
 * Floating text that fades out, rises one pixel and grows by 0.01 scale on each Update, then
 * raises OnExpire once its lifetime in milliseconds runs out.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GrenadeGame.GameObjects.FloatingText
{
    class FText
    {
        #region Vars
        Vector2 _position;
        SpriteFont _font;
        string _text;
        Color _color;
        Vector2 _stringSize;
        float _scale;
        float _timeout, _timeLeft;


        #endregion
        
        public delegate void ExpireDelegate(FText sender);

        public event ExpireDelegate OnExpire;
        public FText(SpriteFont font, Vector2 position, string text, Color color, float scale, float timeout)
        {
            _font = font;
            _position = position;
            _text = text;
            _color = color;
            _scale = scale;
            _timeout = _timeLeft = timeout;

            // Half the measured size is used as the draw origin, so the text stays centred on
            // _position as it grows.
            _stringSize = _font.MeasureString(_text) / 2;
        }

        public void Update(GameTime time)
        {
            // Alpha is computed before the time is reduced, so the first frame is fully opaque;
            // with a timeout of 2000 and 500 left, alpha is 63.
            _color.A = (byte)(255.0f * (_timeLeft / _timeout));

            _timeLeft -= time.ElapsedGameTime.Milliseconds;
            _position.Y -= 1;
            _scale += 0.01f;
            // The event fires again on every Update after expiry for as long as this object is
            // still being updated.
            if(_timeLeft <= 0) OnExpire(this);
        }

        public void Draw(SpriteBatch batch)
        {
            batch.DrawString(_font, _text, _position, _color, 0.0f, _stringSize, _scale,SpriteEffects.None, 0.5f);
        }
    }
}
