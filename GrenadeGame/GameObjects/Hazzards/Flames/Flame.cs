/*
 * Models a burning hazard: a physics object with a looping three-frame fire animation in collision
 * category 4 that ignores categories 3, 4 and 5. Each Update scans a given object list for other
 * live objects whose position falls in a square 100 units across, centred on the flame. A Customer
 * in range is unstuck and shoved away from the flame with a push that never has positive Y. Each
 * vulnerable object in range adds to one shared damage accumulator, which deals whole points and
 * plays a sizzle cue. The base Update runs last.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GrenadeGame.GameObjects.Customer;
using GrenadeGame.Graphics;
using Microsoft.Xna.Framework.Audio;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;

namespace GrenadeGame.GameObjects.Hazzards.Flames
{
    class Flame : GameObject
    {
        /// <summary>
        /// Fractional damage shared by all targets: each vulnerable object in range adds _dmg per
        /// call, so one target alone reaches 1 after about five calls.
        /// </summary>
        float _dmgCt;
        SoundBank _soundBank;
        Cue _cue;

        int _power = 10;
        int _range = 50;
        /// <summary>
        /// The push is the unit direction times _power times this, a force of magnitude 1000.
        /// </summary>
        int _powerMult = 100;
        float _dmg = 0.2f;

        public Flame(Texture2D sprite, Vector2 spriteSize, Vector2 position, PhysicsSimulator pS, SoundBank soundBank)
            : base(new AnimatingSprite(sprite),spriteSize, new Rectangle((int)position.X, (int)position.Y, (int)spriteSize.X, (int)spriteSize.Y), pS)
        {
            _soundBank = soundBank;

            AddBody(false);
            _body.Mass = 3;

            _isRotating = false;
            _geom.CollisionCategories = CollisionCategory.Cat4;
            // Flames do not collide with each other (Cat4) or with categories 3 and 5.
            _geom.CollidesWith = CollisionCategory.All & ~CollisionCategory.Cat3 & ~CollisionCategory.Cat4 & ~CollisionCategory.Cat5;

            int width = (int)spriteSize.X;
            int height = (int)spriteSize.Y;
            // The source strip is taken as three sprite widths wide.
            Animation fire = new Animation(width * 3, height, 3, 0, 0, 30);
            _aSprite.Animations.Add("Fire", fire);
            _aSprite.CurrentAnimation = "Fire";
            _aSprite.StartAnimation();

            SetVulnerability(0, false, true);
            
            // A cue is fetched up front so the IsPlaying check below has something to test before
            // the first hit.
            _cue = soundBank.GetCue("sizzle");

        }

        public void Update(GameTime time, List<GameObject> objectCollection)
        {
            // The area runs from Position minus _range to Position plus _range on both axes.
            Vector2 ll = Vector2.Subtract(Position, new Vector2(_range, _range));
            Vector2 ur = Vector2.Add(Position, new Vector2(_range, _range));

            AABB area = new AABB(ll, ur);

            foreach (GameObject g in objectCollection)
            {
                // Only the object's position point is tested, not its full bounds.
                if (g != this && g.isAlive() && area.Contains(g.Position))
                {
                    Vector2 dir = g.Position;
                    dir = Vector2.Subtract(dir, Position);

                    dir.Normalize();

                    if (g.GetType() == typeof(Customer.Customer))
                    {
                        Customer.Customer cust = (Customer.Customer)g;
                        if (cust.Stuck)
                            cust.Stuck = false;

                        dir = dir * _power * _powerMult;
                        // Forcing Y to be non-positive sends the customer toward smaller Y
                        // whichever side it is on.
                        dir.Y = -Math.Abs(dir.Y);
                        g.getBody().ApplyForce(dir);
                    }

                    if (g.isVulnerable())
                    {
                        _dmgCt += _dmg;
                        // Once the accumulated damage reaches 1, one point is dealt to the object
                        // that pushed it over and the count restarts at 0.
                        if (_dmgCt >= 1)
                        {
                            g.Damage(1, this);
                            _dmgCt = 0;
                            // An XNA cue can be played only once, so a fresh one is fetched when
                            // the last has finished and sound is enabled.
                            if (!_cue.IsPlaying && _isPlaying)
                            {
                                _cue = _soundBank.GetCue("sizzle");
                                _cue.Play();
                            }
                        }
                    }
                }
            }

            Update(time);
        }
    }
}
