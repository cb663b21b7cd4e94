/*
 * Emits particles from a point that callers move each update. Activate picks how many to emit and
 * over how many updates; each Update then emits a share, moves the emit point to the given
 * position and updates the live particles, which leave the list through their death event. The
 * system reports itself active while emission is unfinished or any particle remains, and Kill ends
 * both.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GrenadeGame.Graphics
{
    /// <summary>
    /// Emits a spray of particles (blood, gore, bolts) from a position that may follow an object.
    /// </summary>
    class ParticleSystem
    {
        #region Variables
        private int _minCount, _maxCount;
        private float _minScale, _maxScale;
        private int _minLife, _maxLife;
        /// <summary>
        /// Public so callers can aim later emissions; it is used as radians.
        /// </summary>
        public float directionAngle;
        private float _spreadAngle;
        private int _minSpeed, _maxSpeed;
        private float _spin;
        private Texture2D _sprite;

        private List<Particle> _particles = new List<Particle>();
        private Vector2 _position;
        private Vector2 _velocity;
        private Random _rnd = new Random();

        /// <summary>frames left to emit, particles still to emit in them</summary>
        private int _life, _toEmit;
        #endregion

        #region Constructors
        public ParticleSystem(int minCount, int maxCount, float minScale, float maxScale, int minLife, int maxLife,
            float directionAngle, float spreadAngle, int minSpeed, int maxSpeed, float spin, Texture2D sprite)
        {
            _minCount = minCount;
            _maxCount = maxCount;
            _minScale = minScale;
            _maxScale = maxScale;
            _minLife = minLife;
            _maxLife = maxLife;
            this.directionAngle = directionAngle;
            _spreadAngle = spreadAngle;
            _minSpeed = minSpeed;
            _maxSpeed = maxSpeed;
            _spin = spin;
            _sprite = sprite;
        }

        /// <summary>
        /// Copies the settings only: the copy starts with no particles, no added velocity and
        /// nothing to emit, and shares the texture.
        /// </summary>
        public ParticleSystem(ParticleSystem pS)
            : this(pS._minCount, pS._maxCount, pS._minScale, pS._maxScale, pS._minLife, pS._maxLife,
                  pS.directionAngle, pS._spreadAngle, pS._minSpeed, pS._maxSpeed, pS._spin, pS._sprite)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Starts emitting: all the particles spread over life frames (1: one burst).
        /// </summary>
        public void Activate(int life, Vector2 position, ref Random rnd)
        {
            // The caller's Random replaces this system's own generator; the count is drawn
            // inclusive of _maxCount.
            _rnd = rnd;
            _position = position;
            _life = life;
            _toEmit = _rnd.Next(_minCount, _maxCount + 1);
        }

        /// <summary>
        /// Adds a velocity to every particle emitted from now on.
        /// </summary>
        public void AddVelocity(Vector2 v)
        {
            _velocity += v;
        }

        public void Kill()
        {
            _life = 0;
            _toEmit = 0;
            foreach (Particle p in _particles)
                p.Kill();
        }

        private void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // The angle falls evenly within half of _spreadAngle on either side of
                // directionAngle; speed is a whole number from _minSpeed to _maxSpeed inclusive.
                float angle = directionAngle + (float)(_rnd.NextDouble() - 0.5) * _spreadAngle;
                float speed = _rnd.Next(_minSpeed, _maxSpeed + 1);
                Vector2 velocity = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * speed + _velocity;
                float scale = _minScale + (float)_rnd.NextDouble() * (_maxScale - _minScale);

                Particle p = new Particle(scale, velocity, _rnd.Next(_minLife, _maxLife + 1), _position, _spin, 0, 0, _sprite);
                p.OnParticleDeath += new Particle.ParticleDeathDelegate(particle_OnParticleDeath);
                _particles.Add(p);
            }
        }

        private void particle_OnParticleDeath(Particle particle)
        {
            particle.OnParticleDeath -= new Particle.ParticleDeathDelegate(particle_OnParticleDeath);
            _particles.Remove(particle);
        }

        public void Update(GameTime time, Vector2 position)
        {
            _position = position;
            if (_life > 0)
            {
                // Ceiling division spreads the remaining particles over the remaining updates with
                // the larger shares first: 10 particles over 4 updates emit 3, 3, 2, 2.
                int count = (_toEmit + _life - 1) / _life;
                Emit(count);
                _toEmit -= count;
                _life--;
            }

            // A copy is iterated because a particle's death event removes it from _particles,
            // which would break the enumeration if it happened inside this loop.
            foreach (Particle p in _particles.ToArray())
                p.Update(time);
        }

        public bool getIsActive()
        {
            return _life > 0 || _particles.Count > 0;
        }

        public void Draw(SpriteBatch batch)
        {
            foreach (Particle p in _particles)
                p.Draw(batch);
        }
        #endregion
    }
}
