/*
 * A slideshow of nine tutorial images centred on screen. Each image is shown for its own timeout,
 * and the A button skips ahead. Some frames start a voice cue. Frame 6 has no timeout and waits
 * for a choice: A plays cue 5, while B, X or Y plays cue 4, and either choice moves on. After the
 * last frame, Update stops the current cue, rewinds to frame 0 and raises OnEnd. Play stops every
 * cue that is playing before starting a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GrenadeGame.Camera;
using Microsoft.Xna.Framework.Input;

namespace GrenadeGame.MENU.Child
{
    class Tutorial
    {
        public delegate void EndDelegate( Tutorial sender );
        public event EndDelegate OnEnd;
        private Vector2 _screenSize;
        private InputHelper _input;
        private int currentFrame;
        private double _timeout;
        private SoundBank _soundBank;

        private struct Frame
        {
            public Texture2D sprite;
            public double timeout;
        }

        private List<Cue> _cues = new List<Cue>();
        private int _curCue;
        private List<Frame> _frames = new List<Frame>();

        public Tutorial( ContentManager Content, Vector2 screenSize, InputHelper input, SoundBank soundBank )
        {
            _soundBank = soundBank;
            _input = input;
            _screenSize = screenSize;
            Frame frame;
            // Loads tutFrame1 to tutFrame9 into indices 0 to 8, each with a default of 5000 ms.
            for ( int i = 1; i < 10; i++ )
            {
                frame.sprite = Content.Load<Texture2D>( "MENU/Tutorial/tutFrame" + i );
                frame.timeout = 5000;
                _frames.Add( frame );
            }

            // Frame is a struct, so each entry is copied, changed and written back. This gives
            // frame 3 6000 ms, and frames 5, 6 and 7 7000 ms each.
            frame = _frames[3];
            frame.timeout = 6000;
            _frames[3] = frame;

            frame = _frames[5];
            frame.timeout = 7000;
            _frames[5] = frame;

            frame = _frames[6];
            frame.timeout = 7000;
            _frames[6] = frame;

            frame = _frames[7];
            frame.timeout = 7000;
            _frames[7] = frame;

            // Loads seven cues, tutCue1 to tutCue7, at indices 0 to 6.
            for ( int i = 1; i < 8; i++ )
            {
                _cues.Add( _soundBank.GetCue( "tutCue" + i ) );
            }
        }

        public void Draw( SpriteBatch batch )
        {
            if ( currentFrame < _frames.Count )
            {
                batch.Draw( _frames[currentFrame].sprite, new Rectangle((int)(_screenSize.X/2-_frames[currentFrame].sprite.Width/2),(int)(_screenSize.Y/2-_frames[currentFrame].sprite.Height/2),_frames[currentFrame].sprite.Width,_frames[currentFrame].sprite.Height), Color.White );
            }


        }

        /// <summary>
        /// A nonzero i plays that cue directly. Play(0) maps the current frame to a cue: frame 0 to
        /// 0, 2 to 1, 5 to 2, 6 to 3 and 8 to 6. Any other frame plays nothing.
        /// </summary>
        private void Play( int i )
        {
            _curCue = -1;
            if ( i != 0 )
            {
                _curCue = i;
            }
            else if ( currentFrame == 0 )
            {
                _curCue = 0;
            }
            else if ( currentFrame == 2 )
            {
                _curCue = 1;
            }
            else if ( currentFrame == 5 )
            {
                _curCue = 2;
            }
            else if ( currentFrame == 6 )
            {
                _curCue = 3;
            }
            else if ( currentFrame == 8 )
            {
                _curCue = 6;
            }

            if ( _curCue != -1 )
            {
                foreach ( Cue cue in _cues )
                {
                    if ( cue.IsPlaying )
                    {
                        cue.Stop( AudioStopOptions.Immediate );
                    }
                }
                // A cue that has been played cannot be played again in XACT, so a fresh one is
                // fetched by name before playing.
                _cues[_curCue] = _soundBank.GetCue( _cues[_curCue].Name );
                _cues[_curCue].Play( );
            }
        }

        public void Update( GameTime time )
        {
            if ( currentFrame < _frames.Count && currentFrame != 6 )
            {
                // A timeout of 0 or less marks a frame that has just started. Its timeout is
                // loaded and its cue, if it has one, begins.
                if ( _timeout <= 0 )
                {
                    _timeout = _frames[currentFrame].timeout;
                    Play( 0 );
                }

                _timeout -= time.ElapsedGameTime.TotalMilliseconds;

                if ( _timeout <= 0 )
                {
                    currentFrame++;
                    // The timed branch never runs for frame 6, so its cue has to start at the
                    // moment it is reached.
                    if ( currentFrame == 6 )
                    {
                        Play( 0 );
                    }
                }
                else if ( _input.IsNewPress( Buttons.A ) )
                {
                    currentFrame++;
                    if ( currentFrame == 6 )
                    {
                        Play( 0 );
                    }
                    // Zeroing the timeout makes the next Update treat the new frame as fresh, so
                    // its full timeout and cue apply.
                    _timeout = 0;
                    return;

                }
            }
            else if ( currentFrame == 6 )
            {
                if ( _input.IsNewPress( Buttons.A ) )
                {
                    // Choosing A plays cue 5 and moves on to frame 7.
                    Play( 5 );
                    currentFrame++;
                    return;
                }

                if ( _input.IsNewPress( Buttons.B )  || _input.IsNewPress( Buttons.Y ) || _input.IsNewPress( Buttons.X ) )
                {
                    Play( 4 );
                    currentFrame++;
                    return;
                }
            }
            else
            {
                // This is reached once currentFrame passes the last frame, at 9. It rewinds so the
                // tutorial can be shown again.
                _cues[_curCue].Stop( AudioStopOptions.Immediate );
                _timeout = 0;
                currentFrame = 0;
                OnEnd( this );
            }
        }
    }
}
