/*
 * An event becomes ready once the level clock reaches _timeAt and stays ready until it completes.
 * Each Update then checks its input commands and completes on the first one that matches, or when
 * its optional timeout runs out. It carries start and end cue names with their talking flags, plus
 * an animation name, which Level reads. ResetTimeOut and the isCompleted setter let Level replay
 * it from the start.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.Camera;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace GrenadeGame.Levels
{
    /* Scripted Event Class
     * --------------------
     * All in-game sequences are formed using this class. They hold an 
     * array of ScriptedEvents, which are dependant on starting time
     * and input commands or delays.
     */
    class ScriptedEvent
    {
        /// <summary>
        /// _timeAt is the level time, in milliseconds, at which the event becomes ready.
        /// </summary>
        private double _timeAt;
        private double _timeOut;
        /// <summary>
        /// _timeMax holds the timeout given to SetTimeOut, so ResetTimeOut can restore the
        /// countdown.
        /// </summary>
        private double _timeMax;
        private InputHelper _input;
        private bool _isCompleted;
        private bool _isTimed;
        /// <summary>
        /// _isActive is set after an Update that leaves the event running, and cleared when the
        /// event completes.
        /// </summary>
        private bool _isActive;
        private string _animationName;
        private string[] _cueName = new string[2]; //[0] = start [1] = end
        private bool[] _isTalking = new bool[2]; // if audio is XACT dialogue

        private struct InputCommand
        {
            public Keys key;
            public Buttons button;
            public MouseButtons mButton;
            public bool[] sticks; //[0] is left stick, [1] is right
        }

        private List<InputCommand> _inputCommands = new List<InputCommand>();

        public ScriptedEvent( InputHelper input, double timeAt )
        {
            _input = input;
            _timeAt = timeAt;
        }

        /// <summary>
        /// Without this call, the event can complete only by input. A timeout of 0 or less
        /// completes it on its first Update.
        /// </summary>
        public void SetTimeOut( double timeOut )
        {
            _timeOut = timeOut;
            _timeMax = timeOut;
            _isTimed = true;
        }

        public void ResetTimeOut( )
        {
            _timeOut = _timeMax;
        }

        public void AddInputCommand( Keys key )
        {
            InputCommand newCommand = new InputCommand( );
            newCommand.key = key;
            // Every command gets a two-element sticks array, because Update reads both [0] and
            // [1].
            newCommand.sticks = new bool[2];
            _inputCommands.Add( newCommand );
        }

        public void AddInputCommand( Buttons button )
        {
            InputCommand newCommand = new InputCommand( );
            newCommand.button = button;
            newCommand.sticks = new bool[2];
            _inputCommands.Add( newCommand );
        }

        public void AddInputCommand( MouseButtons mButton )
        {
            InputCommand newCommand = new InputCommand( );
            newCommand.mButton = mButton;
            newCommand.sticks = new bool[2];
            _inputCommands.Add( newCommand );
        }

        /// <summary>
        /// The caller's array is stored as given, and it needs at least two elements.
        /// </summary>
        public void AddInputCommand( bool[] sticks )
        {
            InputCommand newCommand = new InputCommand( );
            newCommand.sticks = sticks;
            _inputCommands.Add( newCommand );
        }

        public void Update( GameTime time )
        {
            if ( _isCompleted )
            {
                return;
            }

            // The timeout is checked before input, so an event whose countdown has reached 0
            // completes on this Update without reading input.
            if ( _timeOut <= 0 && _isTimed )
            {
                _isCompleted = true;
                _isActive = false;
                return;
            }

            foreach ( InputCommand inputCommand in _inputCommands )
            {
                // A command matches on a new press of its button, or, failing that, when any axis
                // of a flagged thumbstick is nonzero. Anything else moves on to the next command.
                // This loop reads only the button and stick fields.
                if ( !_input.IsNewPress( inputCommand.button ) )
                {
                    if ( ( inputCommand.sticks[0] && ( _input.CurrentGamepadState.ThumbSticks.Left.X != 0 || _input.CurrentGamepadState.ThumbSticks.Left.Y != 0 ) )
                        || ( inputCommand.sticks[1] && ( _input.CurrentGamepadState.ThumbSticks.Right.X != 0 || _input.CurrentGamepadState.ThumbSticks.Right.Y != 0 ) ) )
                    {

                    }
                    else
                    {
                        continue;
                    }
                }
                _isCompleted = true;
                _isActive = false;
                return;
            }
            // This is reached only when no command matched, so the event stays running.
            _isActive = true;

            if ( _isTimed )
            {
                // With SetTimeOut(3000) and 16 ms frames, for example, about 188 updates pass
                // before the check above completes the event.
                _timeOut -= time.ElapsedGameTime.Milliseconds;
            }
        }

        public bool isCompleted 
        { 
            get
            {
                return _isCompleted;
            }
            set
            {
                _isCompleted = value;
            }
        }

        /// <summary>
        /// An event that has completed is never ready again, which stops Level from running it
        /// twice.
        /// </summary>
        public bool isReady( double elapsedTime )
        {
            if ( elapsedTime >= _timeAt && !_isCompleted )
            {
                return true;
            }

            return false;
        }

        public bool isActive
        {
            get
            {
                return _isActive;
            }
        }

        public string getCue( int i )
        {
            return _cueName[i];
        }       

        public bool getTalking( int i )
        {
            return _isTalking[i];
        }

        /// <summary>
        /// Either cue may be null. Level skips null cues.
        /// </summary>
        public void setCue( string c1, bool t1, string c2, bool t2 )
        {
            _cueName[0] = c1;
            _isTalking[0] = t1;
            _cueName[1] = c2;
            _isTalking[1] = t2;
        }

        public string Animation
        {
            get
            {
                return _animationName;
            }
            set
            {
                _animationName = value;
            }
        }
    }
}
