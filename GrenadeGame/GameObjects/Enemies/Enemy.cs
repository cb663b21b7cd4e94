/*
 * Moves an enemy sideways across the physics world, patrolling left or right or standing still.
 * Each Update resets the speed from its state, then CheckIntersections tests four thin probe
 * rectangles, one beside each side at body height and one below each side at the feet, against the
 * bounding boxes of other enabled geoms in the simulator. Those results decide whether it keeps
 * going, turns around at a wall or ledge, or stops. The body position is then shifted directly by
 * the speed, and the base Update runs. Subclasses get a lookup that maps a contact geom to the
 * matching object in the ignore lists, and Burst, which removes the enemy and scores its death.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using GrenadeGame.GameObjects;
using GrenadeGame.GameObjects.Customer;

namespace GrenadeGame.GameObjects.Enemies
{
    class Enemy : GameObject
    {
        #region Parameters

        /// <summary>
        /// Stationary enemies never run the turning logic; Left and Right flip as walls and ledges
        /// are found, and the new direction persists across frames.
        /// </summary>
        protected EnemyState _myState;

        /// <summary>
        /// _velocity is the patrol speed in position units per update; _currentVelocity is the
        /// signed step applied this update.
        /// </summary>
        private float _velocity;
        private float _currentVelocity;

        #endregion

        #region Sound
        protected SoundBank _soundBank;
        #endregion

        #region Intersections

        /// <summary>
        /// Probe rectangles rebuilt on every CheckIntersections pass.
        /// </summary>
        private Rectangle _rLeftCetner;
        private Rectangle _rLeftBottom;
        private Rectangle _rRightCetner;
        private Rectangle _rRightBottom;

        /// <summary>
        /// Probe results: Centre means something blocks that side at body height, Bottom means
        /// there is something to stand on just past that side.
        /// </summary>
        private bool _bLeftCetner;
        private bool _bLeftBottom;
        private bool _bRightCetner;
        private bool _bRightBottom;

        protected Customer.Customer _customer;

        /// <summary>
        /// Parallel lists: the geom at index i belongs to the object at index i, and CheckCollision
        /// depends on that pairing. Update replaces both with the caller's lists.
        /// </summary>
        protected List<Geom> _ignoreCollisionListGeom = new List<Geom>();
        protected List<GameObject> _ignoreCollisionList = new List<GameObject>();

        /// <summary>
        /// Width of each probe rectangle in pixels, and the gap the side probes keep from the
        /// bounding box.
        /// </summary>
        private int _sensitivity = 5;
        private int _aabbM = 150;

        #endregion


        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public Enemy(float velocity, EnemyState myState, Texture2D sprite, Vector2 spriteSize, Vector2 position, PhysicsSimulator pS, SoundBank soundBank, Customer.Customer customer)
            :base(new GrenadeGame.Graphics.AnimatingSprite(sprite), spriteSize, new Rectangle((int)position.X, (int)position.Y, (int)spriteSize.X, (int)spriteSize.Y), pS)
        {

            _customer = customer;

            _soundBank = soundBank;

            _velocity = velocity;

            _myState = myState;

            // Enemy mass is fixed at 2 and the body does not rotate.
            AddBody(false);
            _body.Mass = 2;
            _isRotating = false;

            //All enemies are in category 3
            this._geom.CollisionCategories = CollisionCategory.Cat3;

            //Enemies collide with everything but category 4
            this._geom.CollidesWith = CollisionCategory.All & ~CollisionCategory.Cat4;
            
           
        }
        #endregion

        #region Update/Draw

        /// <summary>
        /// Updates the overall game state.
        /// </summary>
        /// <param name="time">Time elapsed since the last call to Update.</param>
        public void Update(GameTime time, List<GameObject> ignoreCollisionList, List<Geom> ignoreCollisionListGeom)
        {
            // The caller's lists are stored by reference, so geoms it ignores are skipped by the
            // probes this frame.
            _ignoreCollisionList = ignoreCollisionList;
            _ignoreCollisionListGeom = ignoreCollisionListGeom;
            //set the velocity
            switch (_myState)
            {
                // The speed is rebuilt from the state each frame, so a stop chosen below lasts
                // only one update.
                case EnemyState.Left:
                    _currentVelocity = -_velocity;
                    break;

                case EnemyState.Right:
                    _currentVelocity = _velocity;
                    break;

                case EnemyState.Stationary:
                    _currentVelocity = 0;
                    break;
            }

            // Probes run before the movement decision so the decision uses the current
            // surroundings.
            CheckIntersections();

            if (_myState != EnemyState.Stationary)
            {
                //Always choose the left first
                if (_bLeftCetner && _bRightCetner)
                {
                    // Blocked on both sides: stand still this update but keep the direction.
                    _currentVelocity = 0;
                }
                else if (!_bLeftBottom && !_bRightBottom)
                {
                    // No floor on either side: stand still rather than step off.
                    _currentVelocity = 0;
                }
                else if (!_bRightCetner && _bRightBottom && _bLeftCetner)
                {
                    // Wall on the left, open floor on the right: head right. For example, walking
                    // left into a wall turns the enemy around.
                    _currentVelocity = _velocity;
                    _myState = EnemyState.Right;
                }
                else if (!_bLeftCetner && _bLeftBottom && _bRightCetner)
                {
                    _currentVelocity = -_velocity;
                    _myState = EnemyState.Left;
                }
                else if (!_bRightCetner && !_bRightBottom && !_bLeftCetner && _bLeftBottom)
                {
                    _currentVelocity = -_velocity;
                    _myState = EnemyState.Left;
                }
                else if (!_bLeftCetner && !_bLeftBottom && !_bRightCetner && _bRightBottom)
                {
                    _currentVelocity = _velocity;
                    _myState = EnemyState.Right;
                }
            }

            // Position is shifted directly rather than through forces, so the patrol speed does
            // not depend on mass or friction.
            _body.Position = new Vector2(_body.Position.X + _currentVelocity, _body.Position.Y);

            Update(time);
        }

        /// <summary>
        /// Each flag stops being tested once any geom sets it, so one hit per probe is enough.
        /// Example with Position (100, 200) and a 40x60 box: the left side probe spans x 75 to 80
        /// and y 165 to 225, and the left foot probe spans x 75 to 80 and y 230 to 290.
        /// </summary>
        private void CheckIntersections()
        {
            _bLeftCetner = false;
            _bLeftBottom = false;
            _bRightCetner = false;
            _bRightBottom = false;
            
            foreach (Geom geom in _pS.GeomList)
            {
                if (CheckCollisionGeom(geom))
                {
                    if (!_bLeftCetner)
                    {
                        // The side probes start _sensitivity above the top of the box and run one
                        // box height down.
                        _rLeftCetner = new Rectangle((int)Position.X - (_boundingBox.Width / 2) - _sensitivity, (int)Position.Y - (_boundingBox.Height / 2) - _sensitivity, _sensitivity, _boundingBox.Height);
                        if (_rLeftCetner.Intersects(new Rectangle((int)geom.AABB.Min.X, (int)geom.AABB.Min.Y, (int)(geom.AABB.Max.X - geom.AABB.Min.X), (int)(geom.AABB.Max.Y - geom.AABB.Min.Y))))
                        {
                            _bLeftCetner = true;
                        }
                    }
                    if (!_bLeftBottom)
                    {
                        // The foot probes start at the bottom edge and reach one box height below,
                        // so they find floor that continues past that side.
                        _rLeftBottom = new Rectangle((int)Position.X - (_boundingBox.Width / 2) - _sensitivity, (int)Position.Y + (_boundingBox.Height / 2), _sensitivity, _boundingBox.Height);
                        if (_rLeftBottom.Intersects(new Rectangle((int)geom.AABB.Min.X, (int)geom.AABB.Min.Y, (int)(geom.AABB.Max.X - geom.AABB.Min.X), (int)(geom.AABB.Max.Y - geom.AABB.Min.Y))))
                        {
                            _bLeftBottom = true;
                        }
                    }
                    if (!_bRightCetner)
                    {
                        _rRightCetner = new Rectangle((int)Position.X + (_boundingBox.Width / 2), (int)Position.Y - (_boundingBox.Height / 2) - _sensitivity, _sensitivity, _boundingBox.Height);
                        if (_rRightCetner.Intersects(new Rectangle((int)geom.AABB.Min.X, (int)geom.AABB.Min.Y, (int)(geom.AABB.Max.X - geom.AABB.Min.X), (int)(geom.AABB.Max.Y - geom.AABB.Min.Y))))
                        {
                            _bRightCetner = true;
                        }
                    }
                    if (!_bRightBottom)
                    {
                        _rRightBottom = new Rectangle((int)Position.X + (_boundingBox.Width / 2), (int)Position.Y + (_boundingBox.Height / 2), _sensitivity, _boundingBox.Height);
                        if (_rRightBottom.Intersects(new Rectangle((int)geom.AABB.Min.X, (int)geom.AABB.Min.Y, (int)(geom.AABB.Max.X - geom.AABB.Min.X), (int)(geom.AABB.Max.Y - geom.AABB.Min.Y))))
                        {
                            _bRightBottom = true;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Only other geoms with collisions enabled that are not in the ignore list count for the
        /// probes.
        /// </summary>
        private bool CheckCollisionGeom(Geom geom)
        {
            if (geom != _geom)
            {
                if (!geom.CollisionEnabled)
                {
                    return false;
                }

                if (!_ignoreCollisionListGeom.Contains(geom))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// When geom1 is this enemy's geom and geom2 is in the ignore list, the paired object at
        /// the same index is returned through g with true; otherwise g is left unchanged and false
        /// is returned.
        /// </summary>
        protected bool CheckCollision(Geom geom1, Geom geom2, ref GameObject g)
        {
            if (geom1 == _geom)
            {
                if (_ignoreCollisionListGeom.Contains(geom2))
                {
                    int i = _ignoreCollisionListGeom.IndexOf(geom2);
                    g = _ignoreCollisionList[i];
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the enum name, for example "Left".
        /// </summary>
        public string getState()
        {
            return _myState.ToString();
        }

        /// <summary>
        /// The enemy is dead: out of the simulator, every particle system bursts, the customer scores.
        /// </summary>
        protected void Burst(int score)
        {
            // The body leaves the simulator first, so the enemy stops colliding before its
            // particles spawn.
            RemoveBody();

            Random rnd = new Random();
            _pFactory.Clear();
            // Every particle system is fired once at the enemy's position, all sharing one Random
            // instance.
            for (int i = 0; i < _pFactory.ParticleSystem.Count; i++)
            {
                _pFactory.Activate(i, 1, Position, ref rnd);
            }

            // The points go to the customer passed in at construction.
            _customer.AddScore(score);
        }


        #endregion
    }
}
