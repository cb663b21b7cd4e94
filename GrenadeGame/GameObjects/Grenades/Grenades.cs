using System;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using GrenadeGame.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using GrenadeGame.GameObjects.Customer;
using GrenadeGame.Camera;
using GrenadeGame.GameObjects.Enemies.Tractors;

namespace GrenadeGame.GameObjects.Grenades
{
    /// <summary>
    /// Grenade
    /// -Purpose Object used to clear out enemies
    ///         Inherits from GameObject
    /// </summary>
    class Grenade : GameObject
    {
        /// <summary>
        /// Raised with the bounding box's top-left corner on every Update once the fuse is at or
        /// below zero, so the owner must stop updating the grenade.
        /// </summary>
        public delegate void TimeoutDelegate(Grenade sender, Vector2 position);
        public event TimeoutDelegate OnTimeout;
        // Grenade State
        GreandeState myState = GreandeState.checka;

        /// <summary>
        /// Fuse in milliseconds. The Timer property sets it in whole seconds, so this 500 default
        /// only holds for grenades added without a timer.
        /// </summary>
        private double _timeout = 500;
        /// <summary>
        /// Multiplies _power in the push force and is exposed as Power: 1000 * 100 = 100000 before
        /// distance scaling.
        /// </summary>
        private int _powerMult = 100;
        private int _power = 1000;
        private int _range = 100;
        private int _dmg = 50;
        // Local reference to objects
        private Vector2 _origin;
        /// <summary>
        /// Replaced by the list passed to each Update, so a blast hits the objects from the latest
        /// frame's list.
        /// </summary>
        private List<GameObject> _objectCollection = new List<GameObject>();
        // Grenade constructor
        public Grenade(Texture2D sprite, Vector2 spriteSize, Vector2 position, PhysicsSimulator pS)
            : base(new AnimatingSprite(sprite), spriteSize, new Rectangle((int)(position.X), (int)(position.Y), (int)spriteSize.X, (int)spriteSize.Y), pS)
        {
            // Centres the box on the given position: with size 32 at x = 100, the box starts at
            // 84.
            _boundingBox.X -= (int) spriteSize.X / 2;
            _boundingBox.Y -= (int) spriteSize.Y / 2;
            int width = (int) spriteSize.X;
            int height = (int) spriteSize.Y;

            Animation anim = new Animation(width * 6, height, 6, 0, 0, 10);
            Animation still = new Animation(width, height, 1, width * 5, 0, 1);
            Animation fade = new Animation(width, height, 1, 0, 0, 1);

            _aSprite.Animations.Add("Checka", anim);
            _aSprite.Animations.Add("Wait", still);

            // Start on the arming animation; Update switches to "Wait" once frame 5 is reached.
            _aSprite.CurrentAnimation = "Checka";
            _aSprite.StartAnimation();
            _origin = new Vector2(width / 2f, height / 2f);

            // Subscribed in the constructor, so this handler runs before any owner's handler and
            // the blast lands before the owner drops the grenade.
            this.OnTimeout += new TimeoutDelegate(Grenade_OnTimeout);
        }
        // What to do on timeout
        void Grenade_OnTimeout(Grenade sender, Vector2 position)
        {
            // The blast is centred on the box centre, while the event carries the box's top-left
            // corner.
            ApplyExplosion(new Vector2(_boundingBox.Center.X, _boundingBox.Center.Y));
        }
        /// <summary>
        /// Update Sometimes has to be overloaded.
        /// </summary>
        /// <param name="time">Game Time</param>
        /// <param name="objectCollection">List of game objects</param>
        public void Update(GameTime time, List<GameObject> objectCollection)
        {
            // Setting local reference to knew game objects
            _objectCollection = objectCollection;    
            // Logic to timeout
            _timeout -= time.ElapsedGameTime.TotalMilliseconds;
            // This check repeats on later updates; the collection's handler unsubscribes and drops
            // the grenade so it fires once there.
            if (_timeout <= 0)
            {
                if (OnTimeout != null)
                {
                    OnTimeout(this, new Vector2(_boundingBox.X, _boundingBox.Y));
                    
                }
            }

            switch (myState)
            {
                case GreandeState.checka:
                    _aSprite.CurrentAnimation = "Checka";
                    // On frame 5 the state moves to waiting, which shows the still frame cut at
                    // width * 5 from then on.
                    if (_aSprite.CurrentFrameNumber == 5)
                    {
                        myState = GreandeState.waiting;
                        
                    }
                    break;
                case GreandeState.waiting:
                    _aSprite.CurrentAnimation = "Wait";
                    break;
            }
      

            // Base update runs last, after this frame's animation name has been set.
            Update(time);
        }
        // Apply explosion to appropriate enemies.
        private void ApplyExplosion(Vector2 position)
        {
            Vector2 minPoint = Vector2.Subtract(position, new Vector2(_range, _range));
            Vector2 maxPoint = Vector2.Add(position, new Vector2(_range, _range));

            AABB aabb = new AABB(minPoint, maxPoint);

            // Objects whose Position lies in a square of side 2 * _range around the blast are
            // affected, so the corners reach past _range.
            foreach (GameObject go in _objectCollection)
            {
                if (go.isAlive() && aabb.Contains(go.Position))
                {
                    
                    // Exact type match, so types derived from Customer are not freed here.
                    if (go.GetType() == typeof(Customer.Customer))
                    {
                        Customer.Customer customer = (Customer.Customer)go;
                        if (customer.Stuck)
                        {
                            customer.Stuck = false;
                        }
                    }
                    Vector2 force = go.Position;
                    force = Vector2.Subtract(force, position);
                    // Unnormalised copy keeps the distance for the falloff below.
                    Vector2 forceLengthTest = force;

                    force.Normalize();

                    // Falloff divides by the square's half-diagonal. With _range 100 the centre
                    // gives 100 / 141.4 ≈ 0.71, never 1.
                    float percentRange = (_range - (float)Math.Sqrt(Math.Pow(forceLengthTest.X, 2) + Math.Pow(forceLengthTest.Y, 2))) / (float)Math.Sqrt(Math.Pow(_range, 2) + Math.Pow(_range, 2));
                    // Corners of the square lie past _range and give a negative ratio. The floor
                    // keeps a 1% push and damage there.
                    percentRange = MathHelper.Clamp(percentRange, 0.01f, 1.0f);
                    if (go.isGrenadeMovable())
                    {
                        force = force * _power * _powerMult * percentRange;
                        go.getBody().ApplyForce(force);
                    }
                    // Damage applies whether or not the object can be moved. At the centre, 0.71 *
                    // 50 casts to 35.
                    go.Damage((int)(percentRange * _dmg), this);
                }
            }
        }

        /// <summary>
        /// Whole seconds, truncated: a 2500 ms fuse reads 2, and the 500 ms default reads 0.
        /// </summary>
        public int Timer
        {
            get
            {
                return (int)(_timeout / 1000f);
            }
            set
            {
                _timeout = value * 1000;
            }
        }
        public int Power
        {
            get
            {
                return _powerMult;
            }
            set
            {
                _powerMult = value;
            }
        }
        /// <summary>
        /// Bottom-right corner of the box, which is the insertion point plus half the sprite size;
        /// PickNade subtracts that half back.
        /// </summary>
        public Vector2 Position
        {
            get
            {
                return new Vector2(_boundingBox.X + _boundingBox.Width, _boundingBox.Y + _boundingBox.Height);
            }
        }
    }

    /// <summary>
    /// Grenade collection
    /// -Purpose Used to manage the greande and  explosions
    /// </summary>
    class GrenadeCollection : GameObjectCollection
    {
        /// <summary>
        /// Raised once per grenade timeout, after the explosion has been queued.
        /// </summary>
        public delegate void ExplosionDelegate(GrenadeCollection sender);
        public event ExplosionDelegate OnExplosion;
        private List<Grenade> _grenades = new List<Grenade>();
        private List<Explosion> _explosions = new List<Explosion>();

        private Texture2D _explosionSprite;
        private Vector2 _expSpriteSize;
        private List<GameObject> _objectCollection = new List<GameObject>();
        public GrenadeCollection(Texture2D sprite, Vector2 spriteSize, Texture2D explosionSprite, Vector2 expSpriteSize, PhysicsSimulator pS, SoundBank soundBank)
            : base(sprite, spriteSize, pS, soundBank)
        {
            _expSpriteSize = expSpriteSize;
            _explosionSprite = explosionSprite;
        }
        /// <summary>
        /// timer is in seconds and replaces the 500 ms default fuse.
        /// </summary>
        public void Add(Vector2 position, int timer, int power)
        {
            Grenade newGrenade = new Grenade(_sprite, _spriteSize, position, _pS);
            newGrenade.OnTimeout += new Grenade.TimeoutDelegate(Grenade_OnTimeout);
            newGrenade.Timer = timer;
            newGrenade.Power = power;
            _grenades.Add(newGrenade);
        }
        /// <summary>
        /// Adds a grenade to the collection.
        /// </summary>
        /// <param name="position">Insertion position.</param>
        public void AddGrenade(Vector2 position)
        {
            Grenade newGrenade = new Grenade(_sprite, _spriteSize, position, _pS);
            newGrenade.OnTimeout += new Grenade.TimeoutDelegate(Grenade_OnTimeout);
            _grenades.Add(newGrenade);
        }

        public void RemoveAll()
        {
            while (_grenades.Count > 0)
            {
                // Unsubscribe before dropping the grenade so it cannot call back into this
                // collection.
                _grenades[0].OnTimeout -= new Grenade.TimeoutDelegate(Grenade_OnTimeout);
                _grenades.RemoveAt(0);
            }
            while (_explosions.Count > 0)
            {
                _explosions.RemoveAt(0);
            }
        }
        /// <summary>
        /// The explosion sprite is placed at the grenade box's top-left corner passed by the event.
        /// </summary>
        private void Grenade_OnTimeout(Grenade sender, Vector2 position)
        {
            Explosion newExplosion = new Explosion(_explosionSprite, _expSpriteSize, 1.0f, position);
            newExplosion.OnTimeout += new Explosion.TimeoutDelegate(exp_OnTimeout);
            _explosions.Add(newExplosion);
            if(_isPlaying)
                _soundBank.PlayCue("ExplosionSoft");
            // Invoked without a null check, so a handler must be attached before any grenade times
            // out.
            OnExplosion(this);
            // Unsubscribing and removing stop the grenade from firing again on the next update.
            sender.OnTimeout -= new Grenade.TimeoutDelegate(Grenade_OnTimeout);
           _grenades.Remove(sender);
        }
        /// <summary>
        /// Picks up a grenade.
        /// </summary>
        /// <param name="position">Position of grenade to be picked up, returns empty space where removed-sender position.</param>
        /// <returns>True if removed. Else false.</returns>
        public bool PickNade(ref Vector2 position)
        {
            // Coordinates are truncated to whole pixels before the hit test.
            Point p = new Point((int)position.X, (int)position.Y);
            foreach (Grenade g in _grenades)
                if (g.getBoundingBox().Contains(p))
                {
                    // Gives back the point the grenade was added at: added at 100 with size 32,
                    // Position is 116, and the result is 100.
                    position = g.Position-_spriteSize/2;
                    g.OnTimeout -= new Grenade.TimeoutDelegate(Grenade_OnTimeout);
                    // Removing inside the foreach works only because the method returns straight
                    // after.
                    _grenades.Remove(g);
                    return true;
                }
            return false;
        }
        /// <summary>
        /// Removes last greande in the collection. Used for undo.
        /// </summary>
        public void RemoveLast()
        {
            if (_grenades.Count > 0)
            {
                _grenades[_grenades.Count-1].OnTimeout -= new Grenade.TimeoutDelegate(Grenade_OnTimeout);
                _grenades.RemoveAt(_grenades.Count - 1);
            }
        }
        private void exp_OnTimeout(Explosion sender, Vector2 position)
        {
            sender.OnTimeout -= new Explosion.TimeoutDelegate(exp_OnTimeout);
            _explosions.Remove(sender);
        }
        /// <summary>
        /// Draw by using a sprite batch.
        /// </summary>
        /// <param name="batch">Sprite batch.</param>
        public void Draw(SpriteBatch batch)
        {
            foreach (Grenade grenade in _grenades)
            {
                grenade.Draw(batch);
            }
            foreach (Explosion explosion in _explosions)
            {
                explosion.Draw(batch);
            }
        }
        /// <summary>
        /// Updates logic depedent on time.
        /// Updates all grenades and explosions by updating thier own update by time.
        /// </summary>
        /// <param name="time">Game time for animations and logic.</param>
        /// <param name="active">If grenades still exist.</param>
        public void Update(GameTime time, ref bool active, List<GameObject> objectCollection)
        {
            _objectCollection = objectCollection;
            // Iterates backwards because a grenade removes itself from _grenades during its own
            // update, through the timeout handler.
            for (int i = _grenades.Count - 1; i >= 0; i--)
            {
                _grenades[i].Update(time, objectCollection);
            }

            // Explosions also remove themselves on timeout, hence the backward loop.
            for (int i = _explosions.Count - 1; i >= 0; i--)
            {
                _explosions[i].Update(time);
            }

            // Only grenades count here; running explosions do not keep active set.
            if (_grenades.Count > 0) active = true;
            else active = false;
        }
        /// <summary>
        /// Gets number of grenades AS WELL AS explosions currently on.
        /// </summary>
        /// <returns>Number of grenades.</returns>
        public int getCount()
        {
            // Counting explosions lets callers wait until the blast animations finish.
            return _grenades.Count+_explosions.Count;
        }
        /// <summary>
        /// Gets grenade timer.
        /// </summary>
        /// <param name="n">Location of grenade.</param>
        /// <returns>Timer in seconds</returns>
        public int getTimer(int n)
        {
            // n == -1 picks the last added grenade. With no grenades, the index is out of range.
            if (n == -1)
            {
                n = _grenades.Count - 1;
            }
            return _grenades[n].Timer;
        }
        /// <summary>
        /// Set timer to certain grenade.
        /// </summary>
        /// <param name="value">Value to set timer to in seconds.</param>
        /// <param name="n">Location of grenade.</param>
        public void setTimer(int value, int n)
        {
            // n == -1 targets the last added grenade, as in getTimer.
            if (n == -1)
            {
                n=_grenades.Count - 1;
            }
            _grenades[n].Timer = value;
        }
        /// <summary>
        /// Gets grenade power.
        /// </summary>
        /// <param name="n">Location of grenade.</param>
        /// <returns>Power level of grenade.</returns>
        public int getPower(int n)
        {
            if (n == -1)
            {
                n = _grenades.Count - 1;
            }
            return _grenades[n].Power;
        }
        /// <summary>
        /// Sets grenade's power value.
        /// </summary>
        /// <param name="value">Power level.</param>
        /// <param name="n">Index of grenade</param>
        public void setPower(int value, int n)
        {
            if (n == -1)
            {
                n = _grenades.Count - 1;
            }
            _grenades[n].Power = value;
        }
        /// <summary>
        /// Gets position of grenade correspointed to an index.
        /// </summary>
        /// <param name="i">Index of grenade</param>
        /// <returns>Position x,y.</returns>
        public Vector2 getPosition(int i)
        {
            return _grenades[i].Position;
        }
    }
}
