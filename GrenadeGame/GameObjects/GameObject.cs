/*
 * Holds a level object's drawing, its optional rectangle body and geom in the physics simulator,
 * and its health. Subclasses call AddBody and SetVulnerability in their constructors and hook the
 * events; Damage lowers hp and raises OnDamage, then OnDeath once hp reaches zero. Each Update
 * copies the body's centre into the bounding box that drawing uses, advances the sprite and any
 * particle effects, and raises OnRemoval once a dead object's effects have stopped. Draw keeps
 * showing a dead object while its body is still in the simulator, and draws any particles.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;
using GrenadeGame.Graphics;

namespace GrenadeGame.GameObjects
{
    /// <summary>
    /// Everything that lives in a level: a sprite, a body in the physics simulator, health and death.
    /// </summary>
    class GameObject
    {
        #region Events
        public delegate void DeathDelegate(GameObject sender, GameObject source);
        public event DeathDelegate OnDeath;

        public delegate void DamageDelegate(GameObject sender, GameObject source, int dmg);
        public event DamageDelegate OnDamage;

        public delegate void RemoveDelegate(GameObject sender);
        public event RemoveDelegate OnRemoval;
        #endregion

        #region Fields
        protected AnimatingSprite _aSprite;
        protected Texture2D _sprite;
        protected Body _body;
        protected Geom _geom;
        protected PhysicsSimulator _pS;
        protected Rectangle _boundingBox;
        protected bool _isRotating = true;

        protected int _hp, _hpMax;
        protected bool _isAlive = true;
        protected bool _isVulnerable;
        protected bool _isGrenadeMovable;

        protected ParticleSystemFactory _pFactory;
        protected bool _isPlaying = true;

        private bool _hasBody;
        private bool _isRemoved;
        #endregion

        #region Initialization
        public GameObject(AnimatingSprite sprite, Vector2 spriteSize, Rectangle boundingBox, PhysicsSimulator pS)
            : this(sprite, spriteSize, boundingBox)
        {
            _pS = pS;
        }

        public GameObject(AnimatingSprite sprite, Vector2 spriteSize, Rectangle boundingBox)
        {
            _aSprite = sprite;
            _boundingBox = boundingBox;
            _aSprite.boundingBox = boundingBox;
        }

        public GameObject(Texture2D sprite, Rectangle boundingBox, PhysicsSimulator pS)
        {
            _sprite = sprite;
            _boundingBox = boundingBox;
            _pS = pS;
        }

        /// <summary>
        /// Adds a rectangle body and geom of the bounding box's size at its place.
        /// </summary>
        public void AddBody(bool isStatic)
        {
            // The body has mass 1 and the box's size, and is placed at the box's centre, because
            // the box is kept as a top-left rectangle around the body's position.
            _body = BodyFactory.Instance.CreateRectangleBody(_pS, _boundingBox.Width, _boundingBox.Height, 1);
            _body.Position = new Vector2(_boundingBox.Center.X, _boundingBox.Center.Y);
            _body.IsStatic = isStatic;
            _geom = GeomFactory.Instance.CreateRectangleGeom(_pS, _body, _boundingBox.Width, _boundingBox.Height);
            _hasBody = true;
        }

        /// <summary>
        /// Takes the body out of the simulator; it keeps its last place.
        /// </summary>
        public void RemoveBody()
        {
            // The geom is removed before its body. _body stays set, so Position still reports the
            // last place, while clearing _hasBody lets Draw stop showing a dead object.
            if (_body == null) return;
            _pS.Remove(_geom);
            _pS.Remove(_body);
            _hasBody = false;
        }

        public void AddParticleSystem(ParticleSystemFactory pFactory)
        {
            _pFactory = pFactory;
        }
        #endregion

        #region Health
        public void SetVulnerability(int hp, bool isVulnerable, bool isGrenadeMovable)
        {
            _hp = _hpMax = hp;
            _isVulnerable = isVulnerable;
            _isGrenadeMovable = isGrenadeMovable;
        }

        public void Damage(int dmg, GameObject source)
        {
            // Dead or invulnerable objects and non-positive damage are ignored, so OnDeath is
            // raised only once.
            if (!_isAlive || !_isVulnerable || dmg <= 0) return;

            // Hp never goes below zero, but the event reports the requested amount: 25 damage at
            // 20 hp leaves 0 and passes 25.
            _hp = Math.Max(_hp - dmg, 0);
            if (OnDamage != null) OnDamage(this, source, dmg);

            if (_hp == 0)
            {
                _isAlive = false;
                if (OnDeath != null) OnDeath(this, source);
            }
        }

        public bool isAlive()
        {
            return _isAlive;
        }

        public bool isVulnerable()
        {
            return _isVulnerable;
        }

        public bool isGrenadeMovable()
        {
            return _isGrenadeMovable;
        }

        public int getHP()
        {
            return _hp;
        }

        /// <summary>
        /// Integer percentage, rounded down: 7 of 20 gives 35, 1 of 3 gives 33; an object never
        /// given hp reports 0.
        /// </summary>
        public int getHPPercent()
        {
            if (_hpMax <= 0) return 0;
            return _hp * 100 / _hpMax;
        }
        #endregion

        #region Update/Draw
        public void Update(GameTime time)
        {
            if (_body != null)
            {
                // The box follows the body's centre, truncated to whole pixels: centre X 100.7
                // with width 30 gives X = 85.
                _boundingBox.X = (int)(_body.Position.X - _boundingBox.Width / 2f);
                _boundingBox.Y = (int)(_body.Position.Y - _boundingBox.Height / 2f);
            }

            if (_aSprite != null)
            {
                _aSprite.boundingBox = _boundingBox;
                _aSprite.Update(time);
            }

            // Objects without particle effects count as done at once, so they are removed on the
            // first update after death.
            bool effectsDone = true;
            if (_pFactory != null)
            {
                _pFactory.Update(time, Position);
                effectsDone = !_pFactory.IsActive();
            }

            // a dead object is done once its death effects are over
            if (_isAlive)
            {
                _isRemoved = false;
            }
            else if (effectsDone && !_isRemoved)
            {
                // _isRemoved makes OnRemoval fire once per death; it is cleared while the object
                // is alive.
                _isRemoved = true;
                if (OnRemoval != null) OnRemoval(this);
            }
        }

        public void Draw(SpriteBatch batch)
        {
            // Once dead, the object is drawn only until RemoveBody is called; its particles below
            // are drawn regardless.
            if (_isAlive || _hasBody)
            {
                // Objects that do not rotate, or have no body, are drawn upright.
                float rotation = (_isRotating && _body != null) ? _body.Rotation : 0;

                if (_aSprite != null)
                {
                    if (_isRotating)
                        _aSprite.Draw(batch, rotation);
                    else
                        _aSprite.Draw(batch);
                }
                else
                {
                    // The destination's position is the box centre and the origin is the texture
                    // centre, so the texture is stretched to the box and turned about its middle.
                    batch.Draw(_sprite, new Rectangle(_boundingBox.Center.X, _boundingBox.Center.Y, _boundingBox.Width, _boundingBox.Height), null, Color.White, rotation, new Vector2(_sprite.Width / 2f, _sprite.Height / 2f), SpriteEffects.None, 0.5f);
                }
            }

            if (_pFactory != null)
                _pFactory.Draw(batch);
        }
        #endregion

        #region Getters and Setters
        /// <summary>
        /// The centre of the body (of the bounding box for objects without one).
        /// </summary>
        public Vector2 Position
        {
            get
            {
                if (_body != null) return _body.Position;
                return new Vector2(_boundingBox.Center.X, _boundingBox.Center.Y);
            }
            set
            {
                // Moves the body and keeps the box's top left in step with the new centre, the
                // same way Update does.
                _body.Position = value;
                _boundingBox.X = (int)(value.X - _boundingBox.Width / 2f);
                _boundingBox.Y = (int)(value.Y - _boundingBox.Height / 2f);
            }
        }

        public void SoundOn(bool isPlaying)
        {
            _isPlaying = isPlaying;
        }

        public Body getBody()
        {
            return _body;
        }

        public Geom getGeom()
        {
            return _geom;
        }

        public Rectangle getBoundingBox()
        {
            return _boundingBox;
        }

        public GameObject getPtr()
        {
            return this;
        }
        #endregion
    }
}
