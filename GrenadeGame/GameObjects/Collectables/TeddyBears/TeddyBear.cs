/*
 * Represents a collectable teddy bear as a physics object that reports when the customer's
 * geometry touches it. The constructor gives it a body of mass 1 that does not rotate, plus a
 * collision filter, and the collision handler raises the event with the bear's current position.
 */
using FarseerGames.FarseerPhysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics.Collisions;
using GrenadeGame.GameObjects.Customer;
using GrenadeGame.GameObjects;

namespace GrenadeGame.GameObjects.Collectables.TeddyBears
{
    class TeddyBear : GameObject
    {
        #region Instance Variables
        Customer.Customer _customer;
        #endregion
        #region Constructors
        public TeddyBear(Texture2D sprite, Vector2 position, PhysicsSimulator pS, Customer.Customer customer) : base(sprite, new Rectangle((int)position.X, (int)position.Y, sprite.Width, sprite.Height), pS)
        {
            _customer = customer;
            AddBody(true);
            _body.Mass = 1;
            _isRotating = false;

            _geom.CollisionCategories = CollisionCategory.Cat3;
            // Puts the bear in category 3 and lets it collide with every category except category
            // 4, by clearing that one bit from All with XOR.
            _geom.CollidesWith = CollisionCategory.All^CollisionCategory.Cat4;
            _geom.OnCollision += new CollisionEventHandler(OnCollision);

        }
        #endregion
        public delegate void CollisionDelegate(TeddyBear sender, Vector2 position);
        public event CollisionDelegate _OnCollision;
        /// <summary>
        /// The event is raised only when the second geom is the customer's own geom; the handler
        /// returns true for every contact, including contacts with other geoms.
        /// </summary>
        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList) {
            if (geom2 == _customer.getGeom())
            {
                _OnCollision(this, Position);
            }
                return true;
        }
    }
}
