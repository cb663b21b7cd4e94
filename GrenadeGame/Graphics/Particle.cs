/*
 * Simulates one sprite particle that moves, falls, spins and grows on each update until its life
 * count runs out, and then raises its death event once. Draw scales the sprite about its centre at
 * the current position and rotation.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace GrenadeGame.Graphics
{
    class Particle
    {
        public delegate void ParticleDeathDelegate(Particle Particle);

        #region Variables and Properties

        /// <summary>
        /// Added to the velocity on every update, so with screen Y pointing down the particle falls
        /// faster each frame.
        /// </summary>
        private Vector2 _acceleration = new Vector2(0, 0.1f);
        private int _lifeSpan, _scaleTimer;
        private float _scaleSpeed, _scale;
        private float _spinVelocity, _rotation;
        private Texture2D _sprite;
        
        private bool _isAlive;
        private Vector2 _position;
        private Vector2 _velocity;
        public event ParticleDeathDelegate OnParticleDeath;
        Random rnd = new Random();
        #endregion
        #region Constructors

        public Particle(float scale, Vector2 velocity, int lifeSpan, Vector2 position, 
            float spinVelocity, int scaleTimer, float scaleSpeed, Texture2D sprite)
        {
            _position = position;
           _velocity = velocity;
            _sprite = sprite;
            _scale = scale;
            _lifeSpan = lifeSpan;
            _spinVelocity = spinVelocity;
            _scaleTimer = scaleTimer;
            _scaleSpeed = scaleSpeed;
            _rotation = MathHelper.ToRadians(rnd.Next(360));
            _isAlive = true;
        }
        #endregion
        #region Methods
        public void Kill()
        {
            _lifeSpan = 0;
        }

        /// <summary>
        /// Life is counted in updates, not in time. With lifeSpan 3 the particle moves three times,
        /// fires OnParticleDeath on the fourth call, and after that does nothing. Kill sets the
        /// count to zero, so death fires on the next update.
        /// </summary>
        public void Update(GameTime time)
        {
            if (_isAlive)
            {
                if (_lifeSpan <= 0)
                {
                    OnParticleDeath(this);
                    _isAlive = false;
                    return;
                }
                _lifeSpan--;
                _scale += _scaleSpeed;
                _rotation += _spinVelocity;
                _position += _velocity;
                _velocity += _acceleration;
            }
        }


        public void Draw(SpriteBatch batch)
        {
           // The source rectangle is the whole texture and the origin is its centre, so the
           // particle rotates about its middle; it is drawn at layer depth 0.5.
           batch.Draw(_sprite, new Rectangle((int)_position.X, (int)_position.Y, 
                (int)(_scale * _sprite.Width), (int)(_scale * _sprite.Height)), new Rectangle(0, 0, _sprite.Width, _sprite.Height),
                Color.White, _rotation, new Vector2(_sprite.Width / 2, _sprite.Height / 2), SpriteEffects.None, 0.5f);
        }


       

        #endregion
    }
}
