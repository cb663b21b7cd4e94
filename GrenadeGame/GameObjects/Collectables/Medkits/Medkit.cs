/*
 * A pickup that restores the customer's health on contact. The constructor gives it a moving
 * physics body and an eight-frame looping animation. Its collision handler watches for the
 * customer's geometry. On such a hit it first raises _OnCollision with its position, so listeners
 * act before the heal, and then heals the customer.
 */
using GrenadeGame.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using GrenadeGame.GameObjects.Customer;
using Microsoft.Xna.Framework.Audio;

namespace GrenadeGame.GameObjects.Collectables.Medkits
{
    internal class Medkit : GameObject
    {
        private Customer.Customer _customer;

        public Medkit(Texture2D sprite, Vector2 spriteSize, Vector2 position, PhysicsSimulator pS, Customer.Customer customer) : base(new AnimatingSprite(sprite), spriteSize, new Rectangle((int)position.X, (int)position.Y, (int)spriteSize.X, (int)spriteSize.Y),pS)
        {
            _customer = customer;
            AddBody(false);
            _body.Mass = 1;
            _isRotating = false;
            _geom.CollisionCategories = CollisionCategory.Cat3;
            // Sits in category 3 and collides with every category except 4, so objects in category
            // 4 never touch it.
            _geom.CollidesWith = (CollisionCategory.All & ~CollisionCategory.Cat4);
            _geom.OnCollision += new CollisionEventHandler(OnCollision);

            int width = (int)spriteSize.X;
            int height = (int)spriteSize.Y;
            Animation animation = new Animation(width * 8, height, 8, 0, 0, 10);
            _aSprite.Animations.Add("Standard", animation);

            _aSprite.CurrentAnimation = "Standard";
            _aSprite.StartAnimation();
        }

        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            if (geom2 == _customer.getGeom())
            {
                _OnCollision(this, this.Position);
                _customer.Heal();
                // Returning false tells the simulator to skip the contact response, so the medkit
                // does not push the customer back. Every other geometry gets a normal collision.
                return false;
            }
            return true;
        }

        public delegate void CollisionDelegate(Medkit sender, Vector2 position);
        public event CollisionDelegate _OnCollision;
    }
}
