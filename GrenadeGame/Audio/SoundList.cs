/*
 * Holds a set of Sound wrappers built from one sound bank and chooses which of them plays: at
 * random with a per-call probability, by index, or by cue name. A separate list of active cue
 * names gates only the random TryPlay; the explicit Play overloads ignore it. _curCue tracks the
 * most recently chosen sound. Update must be forwarded each frame so that chime-led sounds can
 * start their main cue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace GrenadeGame.Audio
{
    class SoundList
    {
        private SoundBank _soundBank;
        private List<Sound> _sounds = new List<Sound>();
        /// <summary>
        /// Probability, from 0 to 1, that a TryPlay call goes on to pick a sound. With 0.25, a draw
        /// of 0.6 returns early and a draw of 0.1 continues.
        /// </summary>
        private double _playChance;
        private int _curCue;
        /// <summary>
        /// Names of the cues TryPlay may start. Add enters every new cue here, so a new sound
        /// starts out active.
        /// </summary>
        private List<string> _active = new List<string>();

        public SoundList(SoundBank soundBank, double playChance)
        {
            _soundBank = soundBank;
            _playChance = playChance;
        }
        
        public void DeactivateAll()
        {
            _active.Clear();
        }

        public void Deactivate(string name)
        {
            _active.Remove(name);
        }

        public void Activate(string name)
        {
            // Find returns null when the name is absent, so a name is never listed twice.
            if (_active.Find(item => item == name) == null)
            {
                _active.Add(name);
            }
        }

        public void ActivateAll()
        {
            _active.Clear();
            foreach (Sound s in _sounds)
            {
                _active.Add(s.Name());
            }
        }

        public void Add(string sound, bool chime)
        {
            Sound s = new Sound(sound, chime, _soundBank);
            _sounds.Add(s);
            _active.Add(sound);
        }

        public void TryPlay()
        {
            // An empty list returns here, before _curCue is used as an index.
            if (_sounds.Count == 0) return;
            // A paused current sound is resumed first; if it is then playing, no new sound is
            // picked.
            _sounds[_curCue].Resume();
            if (_sounds[_curCue].IsPlaying()) return;
            Random random = new Random();
            if (random.NextDouble() > _playChance) return;
            int temp = _curCue;
            // Keeps drawing until a different index comes up, so the same sound is not chosen
            // twice in a row. With a single sound the loop is skipped and that sound is reused.
            while (temp == _curCue && _sounds.Count > 1)
            {
                _curCue = random.Next(0, _sounds.Count);
            }

            // The chosen sound becomes current even when it is inactive, but it plays only if its
            // name is in the active list.
            if (_active.Find(item => item == _sounds[_curCue].Name()) != null)
            {
                _sounds[_curCue].Play();
            }
        }

        public void Play()
        {
            if (_sounds[_curCue].IsPlaying()) return;
            _sounds[_curCue].Resume();
            Random random = new Random();
            // Unlike TryPlay, this pick ignores both the play chance and the active list, and it
            // may choose the same sound again.
            _curCue = random.Next(0, _sounds.Count);
            _sounds[_curCue].Play();
        }

        public void Play(int i)
        {
            // Indices at or past the end of the list return without playing anything.
            if (i >= _sounds.Count) return;
            if (_sounds[i].IsPlaying()) return;
            _sounds[i].Resume();
            _curCue = i;
            _sounds[_curCue].Play();
        }

        public void Play(string cueName)
        {
            Sound sound = _sounds.Find(item => item.Name() == cueName);
            if (sound.IsPlaying()) return;
            // A paused match is resumed instead of restarted, and _curCue is left unchanged.
            if (sound.IsPaused())
            {
                sound.Resume();
                return;
            }
            _curCue = _sounds.FindIndex(item => item.Name() == cueName);
            _sounds[_curCue].Play();
        }

        public void Stop()
        {
            if (_sounds.Count == 0) return;
            foreach (Sound cue in _sounds)
            {
                cue.Stop();
            }
        }

        public void Pause()
        {
            if (_sounds.Count == 0) return;
            foreach (Sound cue in _sounds)
            {
                cue.Pause();
            }
        }

        public void Resume()
        {
            if (_sounds.Count == 0) return;
            foreach (Sound cue in _sounds)
            {
                cue.Resume();
            }
        }

        public void Update(GameTime time)
        {
            for (int i = 0; i < _sounds.Count; i++)
            {
                _sounds[i].Update(time);
            }
        }
    }
}
