/*
 * Loads a map through the content pipeline and runs its scripted events one at a time against the
 * level clock. Update advances the clock and waits until the current event's start time is
 * reached. It fires OnPlayCue and OnPlayAnim on the frame the event starts, then fires the end cue
 * when the event completes and pauses for _eventDealyMax ms before the next event. getMap restarts
 * both the clock and the script, so each play of the level begins there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MapImporter;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace GrenadeGame.Levels
{
    class Level
    {
        public delegate void PlayCueDelegate( Level sender, string name, bool isTalking );
        public delegate void PlayAnimDelegate( Level sender, string name );
        public event PlayCueDelegate OnPlayCue;
        public event PlayAnimDelegate OnPlayAnim;
        private List<ScriptedEvent> _scriptedEvents = new List<ScriptedEvent>();
        private mapStruct _map;
        private double _elapsedTime;
        private int _currentEvent;
        private int _eventDelay;
        private int _eventDealyMax = 2000;

        public Level( ContentManager Content, string path , string name )
        {
            // The asset is loaded from the "Levels\\" folder, and the display name is then written
            // into the loaded map.
            _map = Content.Load<mapStruct>( "Levels\\" + path );
            _map.levelName = name;
        }

        /// <summary>
        /// Besides returning the map, this marks every event incomplete, refills its timeout and
        /// sets the clock to 0.
        /// </summary>
        public mapStruct getMap( )
        {
            ResetEvents( );
            _elapsedTime = 0;
            return _map;
        }

        public void AddEvent( ScriptedEvent scriptedEvent )
        {
            _scriptedEvents.Add( scriptedEvent );
        }

        public void Update( Microsoft.Xna.Framework.GameTime time )
        {
            // The clock keeps running during the pause between events. An event whose start time
            // passed during the pause starts as soon as the pause ends.
            _elapsedTime += time.ElapsedGameTime.Milliseconds;

            if ( _currentEvent >= _scriptedEvents.Count )
            {
                return;
            }

            // With 16 ms frames, for example, the default 2000 ms pause lasts about 125 updates.
            if ( _eventDelay > 0 )
            {
                _eventDelay -= time.ElapsedGameTime.Milliseconds;
                return;
            }

            if ( _scriptedEvents[_currentEvent].isReady( _elapsedTime ) )
            {
                // isActive stays false until the event has run one Update without completing, so
                // the start cue and animation fire only once per event.
                if ( !_scriptedEvents[_currentEvent].isActive )
                {
                    // A null cue name means the event has no cue for that slot.
                    if ( _scriptedEvents[_currentEvent].getCue(0) != null )
                    {
                        OnPlayCue( this, _scriptedEvents[_currentEvent].getCue(0), _scriptedEvents[_currentEvent].getTalking(0) );
                    }
                    if ( _scriptedEvents[_currentEvent].Animation != null )
                    {
                        OnPlayAnim( this, _scriptedEvents[_currentEvent].Animation );
                    }
                }

                // The event is updated after its start cue has fired, so the cue plays even if the
                // event completes on the same frame.
                _scriptedEvents[_currentEvent].Update( time );

                if ( _scriptedEvents[_currentEvent].isCompleted )
                {
                    if ( _scriptedEvents[_currentEvent].getCue(1) != null )
                    {
                        OnPlayCue( this, _scriptedEvents[_currentEvent].getCue(1), _scriptedEvents[_currentEvent].getTalking(1) );
                    }

                    _currentEvent++;
                    _eventDelay = _eventDealyMax;
                }
            }
        }

        private void ResetEvents( )
        {
            foreach ( ScriptedEvent scriptedEvent in _scriptedEvents )
            {
                scriptedEvent.isCompleted = false;
                scriptedEvent.ResetTimeOut( );
            }
            _currentEvent = 0;
        }
    }
}
