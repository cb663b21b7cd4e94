/*
 * A collectable feather. It has a physics body in collision category Cat3 that collides with every
 * category except Cat4, and it loops a seven-frame animation. When its geometry touches the
 * customer's geometry, it raises _OnCollision with itself and its position. It then returns false,
 * so Farseer skips the contact response and the customer passes through. Any other contact is
 * resolved normally.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using GrenadeGame.Graphics;
using FarseerGames.FarseerPhysics.Collisions;
using GrenadeGame.GameObjects.Customer;

namespace GrenadeGame.GameObjects.Collectables.Feathers
{
    class Feather : GameObject
    {
        private Customer.Customer _customer;
        public delegate void CollisionDelegate(Feather sender,Vector2 position);
        public event CollisionDelegate _OnCollision;
        public Feather(Texture2D sprite, Vector2 spriteSize, Vector2 position, PhysicsSimulator pS, Customer.Customer customer)
            : base(new AnimatingSprite(sprite), spriteSize, new Rectangle((int)position.X, (int)position.Y, (int)spriteSize.X, (int)spriteSize.Y), pS)
        {
            _customer = customer;
            AddBody(true);
            // A fixed mass of 1 and no rotation keep the pickup upright and light within the
            // simulation.
            _body.Mass = 1f;
            _isRotating = false;
            _geom.CollisionCategories = CollisionCategory.Cat3;
            _geom.CollidesWith = CollisionCategory.All & ~CollisionCategory.Cat4;
            _geom.OnCollision += new CollisionEventHandler(OnCollision);
            int width = (int)spriteSize.X;
            int height = (int)spriteSize.Y;

            Animation nStandard = new Animation(width * 7, height, 7, 0, 0, 10);

            _aSprite.Animations.Add("Standard", nStandard);
            _aSprite.CurrentAnimation = "Standard";
            _aSprite.StartAnimation();
        }

        bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            
            // Only the second geometry is compared, so the event fires only when the customer
            // arrives as geom2.
            if (geom2 == _customer.getGeom())
            {
                _OnCollision(this,Position);
                // Returning false from a Farseer collision handler cancels the physical response
                // for this contact.
                return false;
            }
            return true;
        }
    }
}
