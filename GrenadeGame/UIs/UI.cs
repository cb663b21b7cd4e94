/*
 * Draws the HUD from the player settings stored by the latest Update, so Update must run before
 * the first Draw. It owns the hand cursor and the pad animation, forwarding their updates and
 * cursor queries, and plays sound cues for scripted moments, keeping at most one talking cue so a
 * new one cuts the old off. The pad animation is drawn only in the tutorial, the cursor only while
 * isCursorVisible is set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GrenadeGame.Camera;
using GrenadeGame.UIs.Child;

namespace GrenadeGame.UIs
{
    /// <summary>
    /// The in-level HUD: hp, grenades, score and time, the hand cursor, and in the tutorial the
    /// voice cues and the pad animation.
    /// </summary>
    class UI
    {
        public bool isCursorVisible;

        private Vector2 _screenSize;
        private SoundBank _soundBank;
        private SpriteFont _font;
        private CursorUI _cursor;
        private ControllerUI _controller;
        private bool _tutorial;
        private PlayerSettings _playerSettings;
        private Cue _talkCue;

        public UI(ContentManager Content, Vector2 screenSize, InputHelper input, SoundBank soundBank)
        {
            _screenSize = screenSize;
            _soundBank = soundBank;
            _font = Content.Load<SpriteFont>("UI/GameOver");
            _cursor = new CursorUI(Content, input, screenSize);
            _controller = new ControllerUI(Content, screenSize);
            _cursor.Reset();
        }

        public bool Tutorial
        {
            get { return _tutorial; }
            set { _tutorial = value; }
        }

        public void Update(GameTime time, bool activeNades, PlayerSettings playerSettings, bool gamePad)
        {
            _playerSettings = playerSettings;
            _cursor.Update(time, gamePad);
            _controller.Update(time);
        }

        public Vector2 GetPosition()
        {
            return _cursor.GetPosition();
        }

        public void ResetCursor()
        {
            _cursor.Reset();
        }

        #region Cues
        /// <summary>
        /// Plays a scripted cue; a talking cue is remembered until it ends. A new cue ends the pad animation.
        /// </summary>
        public void PlayCue(string name, bool isTalking)
        {
            // Any cue ends the pad animation; only talking cues are remembered, so StopCue cannot
            // stop the others.
            _controller.Animating = false;
            if (isTalking)
                StopTalking();

            Cue cue = _soundBank.GetCue(name);
            cue.Play();
            if (isTalking)
                _talkCue = cue;
        }

        public bool IsTalking()
        {
            // A finished cue counts as not talking even before the reference is cleared.
            return _talkCue != null && _talkCue.IsPlaying;
        }

        public void StopCue()
        {
            _controller.Animating = false;
            StopTalking();
        }

        private void StopTalking()
        {
            // Stopped immediately rather than faded; the reference is dropped either way, so
            // IsTalking turns false.
            if (IsTalking())
                _talkCue.Stop(AudioStopOptions.Immediate);
            _talkCue = null;
        }

        public void PlayControllerAnim(string name)
        {
            _controller.SetAnimation(name);
        }
        #endregion

        public void Draw(SpriteBatch batch)
        {
            float line = _font.LineSpacing;
            // Text starts a twentieth of the way in from the top left, e.g. (64, 36) on 1280 by
            // 720, with each line one font line spacing below the last.
            Vector2 corner = new Vector2(_screenSize.X / 20, _screenSize.Y / 20);
            batch.DrawString(_font, "HP: " + _playerSettings.hp + "%", corner, Color.Red);
            batch.DrawString(_font, "Grenades: " + _playerSettings.GrenadeCount, corner + new Vector2(0, line), Color.Yellow);
            batch.DrawString(_font, "Score: " + _playerSettings.score, corner + new Vector2(0, line * 2), Color.White);
            // The timer is cast to int, so 12.9 shows as 12.
            batch.DrawString(_font, "Time: " + (int)_playerSettings.timer, corner + new Vector2(0, line * 3), Color.White);

            if (_tutorial)
                _controller.Draw(batch);

            if (isCursorVisible)
                _cursor.Draw(batch);
        }
    }
}
