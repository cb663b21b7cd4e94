/*
 * A static hazard that pins the customer: touching it sets the customer's Stuck flag, and while
 * the customer stays stuck and alive the spike drains about one hp every five updates. It stops
 * once something clears Stuck or the customer dies.
 */
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;

namespace GrenadeGame.GameObjects.Hazzards.Spikes
{
    /// <summary>
    /// Impales the customer that touches it: held in place and bleeding until a blast frees it.
    /// </summary>
    class Spike : GameObject
    {
        private Customer.Customer _customer;
        private string _rotation;
        private bool _isImpaling;
        private float _dmg = 0.2f;
        private float _dmgCt;

        /// <param name="rotation">the way the spike points, in degrees clockwise from up</param>
        public Spike(Texture2D sprite, Vector2 spriteSize, Vector2 position, string rotation, PhysicsSimulator pS, Customer.Customer customer)
            : base(sprite, new Rectangle((int)position.X, (int)position.Y, (int)spriteSize.X, (int)spriteSize.Y), pS)
        {
            _customer = customer;
            _rotation = rotation;

            AddBody(true);
            // The rotation text is parsed with the invariant culture as degrees, so "90" turns the
            // body a quarter turn; text that is not a number throws.
            _body.Rotation = MathHelper.ToRadians(float.Parse(rotation, CultureInfo.InvariantCulture));
            _geom.OnCollision += new CollisionEventHandler(OnCollision);
        }

        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // Only a contact with the customer as the second geom counts, and a customer that
            // StuckImmune reports as immune is left free.
            if (geom2 == _customer.getGeom() && _customer.isAlive() && !_customer.StuckImmune())
            {
                if (!_customer.Stuck)
                    _customer.Stuck = true;
                _isImpaling = true;
            }
            return true;
        }

        public void Update(GameTime time)
        {
            if (_isImpaling)
            {
                if (_customer.Stuck && _customer.isAlive())
                {
                    // Damage builds up by 0.2 per update and one point is dealt when the sum
                    // reaches 1, after which it restarts from 0.
                    _dmgCt += _dmg;
                    if (_dmgCt >= 1)
                    {
                        _customer.Damage(1, this);
                        _dmgCt = 0;
                    }
                }
                else
                {
                    // The counter keeps its partial sum for the next impaling.
                    _isImpaling = false;
                }
            }

            base.Update(time);
        }

        public string GetRotation()
        {
            return _rotation;
        }
    }
}
