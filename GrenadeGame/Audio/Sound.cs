/*
 * Wraps one sound bank cue, optionally preceded by a shared chime cue, behind play, stop, pause
 * and resume calls. Play starts either the chime, when the chime flag is set, or the main cue.
 * When the old cue has stopped, Play fetches a fresh cue from the bank, because an XACT cue is
 * played only once. Update must be called each frame: once the chime has stopped, it clears the
 * flag and calls Play, so the main cue follows the chime. IsPlaying and IsPaused report true if
 * either cue qualifies.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace GrenadeGame.Audio
{
    public class Sound
    {
        /// <summary>
        /// Main cue. Play replaces it with a new instance of the same name whenever it is replayed
        /// after stopping.
        /// </summary>
        private Cue _cue;
        private Cue _chimeCue;
        /// <summary>
        /// When true, the next Play starts the chime instead of the main cue. Update clears it once
        /// the chime has stopped, so each Sound plays its chime at most once.
        /// </summary>
        private bool _chime;
        private SoundBank _soundBank;
        private string _chimeName = "StoreChime";

        public Sound(string cue, bool chime, SoundBank soundBank)
        {
            _soundBank = soundBank;
            _cue = soundBank.GetCue(cue);
            _chime = chime;
            _chimeCue = soundBank.GetCue(_chimeName);
        }

        public void Play()
        {
            if (_cue == null) return;
            // The two cues never overlap: a call made while either one is playing does nothing.
            if (_cue.IsPlaying || _chimeCue.IsPlaying) return;
            
            if (_chime)
            {
                if (_chimeCue.IsPaused) _chimeCue.Resume();
                // A fresh chime cue is taken from the bank each time, so the chime can sound again
                // after an earlier chime has stopped.
                _chimeCue = _soundBank.GetCue(_chimeName);
                _chimeCue.Play();
                return;
            }
            if (_cue.IsStopped)
            {
                // A new cue with the same name replaces the stopped one, since a stopped cue is
                // not replayed.
                _cue = _soundBank.GetCue(_cue.Name);
            }
            if (_cue.IsPaused) _cue.Resume();
            _cue.Play();
        }

        public void Stop()
        {
            if (_chimeCue.IsPlaying)
            {
                _chimeCue.Stop(AudioStopOptions.Immediate);
            }
            if (_cue.IsPlaying)
            {
                _cue.Stop(AudioStopOptions.Immediate);
            }
        }

        public void Pause()
        {
           if (_chimeCue.IsPlaying)
            {
                _chimeCue.Pause();
            }
            if (_cue.IsPlaying)
            {
                _cue.Pause();
            }
        }

        public void Resume()
        {
            if (_chimeCue.IsPaused)
            {
                _chimeCue.Resume();
            }
            if (_cue.IsPaused)
            {
                _cue.Resume();
            }
        }

        public void Update(GameTime time)
        {
            // if we just finished a chime, play sub sound
            if (_chime)
            {
                // The flag is cleared before Play so that Play takes the main-cue branch instead
                // of starting the chime again.
                if (_chimeCue.IsStopped)
                {
                    _chime = false;
                    Play();
                }
            }
        }

        public bool IsPlaying()
        {
            return _cue.IsPlaying || _chimeCue.IsPlaying;
        }

        public string Name()
        {
            return _cue.Name;
        }

        public bool IsPaused()
        {
            return _chimeCue.IsPaused || _cue.IsPaused;
        }

    }
}
