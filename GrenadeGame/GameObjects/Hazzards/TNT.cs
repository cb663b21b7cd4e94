/*
 * A crate that explodes when its damage handling reports death or when another body hits it with a
 * relative speed above explosionVelocity. On exploding it removes its physics body, raises
 * _OnCollision with the top-left corner of its bounding box, then pushes and damages every live
 * object inside a square around Position. The objects it can affect come from the list passed to
 * the latest Update call. Until Update has run, that list is empty and an explosion touches
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using GrenadeGame.GameObjects.Customer;

namespace GrenadeGame.GameObjects.Hazzards
{
    class TNT : GameObject
    {
        /// <summary>
        /// Subscribers receive the exploding crate and the top-left corner of its bounding box.
        /// </summary>
        public delegate void CollisionDelegate(TNT sender, Vector2 position);
        public event CollisionDelegate _OnCollision;
        /// <summary>
        /// Passed to SetVulnerability in the constructor.
        /// </summary>
        private int hp = 10;

        /// <summary>
        /// Damage at full distFactor; the damage actually dealt is scaled down with distance.
        /// </summary>
        private int _dmg = 100;
        /// <summary>
        /// _power and _powerMult are multiplied together into the push force, giving 200000 per
        /// unit of distFactor.
        /// </summary>
        private int _power = 2000;
        private int _powerMult = 100;
        /// <summary>
        /// Half the side of the square blast area, and the distance at which distFactor drops to
        /// its floor.
        /// </summary>
        private int _range = 200;

        /// <summary>
        /// Relative speed above which an impact detonates the crate.
        /// </summary>
        private float explosionVelocity = 250.0f;


        /// <summary>
        /// Replaced by reference on every Update.
        /// </summary>
        private List<GameObject> _objectCollection = new List<GameObject>();

        public TNT(Texture2D sprite, Vector2 spriteSize, Vector2 position, PhysicsSimulator pS)
            :base(sprite, new Rectangle((int)position.X, (int)position.Y, sprite.Width, sprite.Height), pS)
        {
            AddBody(false);
            SetVulnerability(hp, true, true);

            // Cat3 collides with every category except Cat4.
            _geom.CollisionCategories = CollisionCategory.Cat3;
            _geom.CollidesWith = CollisionCategory.All & ~CollisionCategory.Cat4;
            _geom.OnCollision += new CollisionEventHandler(OnCollision);

            // Damage that kills the crate detonates it the same way an impact does.
            OnDeath += new DeathDelegate(TNT_OnDeath);
            OnDamage += new DamageDelegate(TNT_OnDamage);
        }

        void TNT_OnDamage(GameObject sender, GameObject source, int dmg)
        {
        }

        void TNT_OnDeath(GameObject sender, GameObject source)
        {
            Explode();
        }


        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            Body colBody = geom2.Body;
            // This is the size of the relative velocity. Bodies moving at (300,0) and (0,0) differ
            // by 300, which is above 250 and explodes; a difference of exactly 250 does not.
            if(Math.Sqrt(Math.Pow(colBody.LinearVelocity.X - _body.LinearVelocity.X, 2) + Math.Pow(colBody.LinearVelocity.Y - _body.LinearVelocity.Y, 2)) > explosionVelocity)
            {
                Explode();
            }

            // Returning true lets the physics engine resolve the contact as usual.
            return true;
        }

        private void ApplyExplosion(Vector2 position)
        {
            // The blast area is a square, not a circle. At (500,500) with range 200 it spans
            // (300,300) to (700,700), so objects near its corners lie about 283 away and get the
            // minimum factor.
            Vector2 upperLeft = Vector2.Subtract(position, new Vector2(_range, _range));
            Vector2 lowerRight = Vector2.Add(position, new Vector2(_range, _range));
            AABB aabb = new AABB(upperLeft, lowerRight);

            foreach (GameObject obj in _objectCollection)
            {
                // The crate skips itself, dead objects, and objects whose Position is outside the
                // square.
                if (obj != this && obj.isAlive() && aabb.Contains(obj.Position))
                {
                    // This is an exact type check, so subclasses of Customer are not unstuck here.
                    if (obj.GetType() == typeof(Customer.Customer))
                    {
                        Customer.Customer cust = (Customer.Customer)obj;
                        if (cust.Stuck)
                        {
                            cust.Stuck = false;
                        }
                    }
                    Vector2 force = obj.Position;

                    force = Vector2.Subtract(force, position);
                    Vector2 trueForce = force;
                    force.Normalize();
                    // distFactor is (range − distance) / (range·√2), clamped to [0.01, 1]. With
                    // range 200 the divisor is about 282.8, so distance 0 gives 0.707, distance
                    // 100 gives 0.354, and distance 198 or more gives 0.01. The upper clamp is
                    // therefore never reached.
                    float distFactor = MathHelper.Clamp(((_range - (float)Math.Sqrt(Math.Pow(trueForce.X, 2) + Math.Pow(trueForce.Y, 2))) / (float)Math.Sqrt(Math.Pow(_range, 2) + Math.Pow(_range, 2))), .01f, 1);

                    if (obj.isGrenadeMovable())
                    {
                        // At distance 100 the push is about 200000 × 0.354 ≈ 70711 along the unit
                        // direction away from the blast.
                        force = force * _power * distFactor * _powerMult;
                        obj.getBody().ApplyForce(force);
                    }
                    if (obj.isVulnerable())
                    {
                        // The damage is truncated to an int; at distance 100 that is 35.
                        obj.Damage((int)(distFactor * _dmg), this);
                    }
                }
            }
        }

        private void Explode()
        {
            // The body is removed before the event and the forces run.
            RemoveBody();

            if (_OnCollision != null)
            {
                // The event gets the bounding-box corner, while the forces below are centred on
                // Position.
                _OnCollision(this, new Vector2(_boundingBox.X, _boundingBox.Y));
                ApplyExplosion(Position);
            }
        }

        public void Update(GameTime time, List<GameObject> objectCollection)
        {
            // The list is stored for an explosion that may happen during later collision or damage
            // handling.
            _objectCollection = objectCollection;
            base.Update(time);
        }
    }
}
