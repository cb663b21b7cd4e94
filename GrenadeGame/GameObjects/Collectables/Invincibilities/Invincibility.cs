/*
 * A pickup that gives the customer invincibility. Its physics geometry is in the Cat3 item
 * category and collides with every category except Cat4. When it touches the customer's own
 * geometry, it raises _OnCollision with its position, calls setInvincibility on the customer, and
 * tells the simulator to ignore that contact. It loops one six-frame animation for as long as it
 * exists.
 */
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GrenadeGame.Graphics;
using GrenadeGame.GameObjects.Customer;

namespace GrenadeGame.GameObjects.Collectables.Invincibilities
{
    class Invincibility : GameObject
    {
        public delegate void CollisionDelegate( Invincibility sender, Vector2 position );
        public event CollisionDelegate _OnCollision;
        private Customer.Customer _customer;

        public Invincibility( Texture2D sprite, Vector2 spriteSize, Vector2 position, 
                          PhysicsSimulator pS, Customer.Customer customer )
            : base( new AnimatingSprite( sprite ), spriteSize, new Rectangle( (int)position.X, (int)position.Y,
                                                (int)spriteSize.X, (int)spriteSize.Y ), pS )
        {
            _customer = customer;
            AddBody( true );
            // Rotation is switched off, so the pickup stays upright however its body is hit.
            _body.Mass = 1;
            _isRotating = false;
            _geom.CollisionCategories =
                    CollisionCategory.Cat3; //ITEMS
            _geom.CollidesWith =
                CollisionCategory.All & ~( CollisionCategory.Cat4 );
            // Every contact on this geometry passes through OnCollision first, and its return
            // value decides whether the simulator resolves the contact.
            _geom.OnCollision += OnCollision;

            int frameWidth = (int)spriteSize.X;
            int frameHeight = (int)spriteSize.Y;
            // The "Standard" animation reads six frames of spriteSize laid side by side from the
            // texture's top-left corner. With 32-pixel frames, for example, the strip is 192
            // pixels wide.
            Animation iFrames = new Animation( frameWidth * 6, frameHeight, 6, 0, 0, 10 );
            _aSprite.Animations.Add( "Standard", iFrames );
            _aSprite.CurrentAnimation = "Standard";
            _aSprite.StartAnimation( );

        }

        private bool OnCollision( Geom geom1, Geom geom2, ContactList contactList )
        {
            // Only a contact with the customer counts as a pickup. Any other geometry falls
            // through to normal collision.
            if ( geom2 == _customer.getGeom() )
            {
                _OnCollision( this, Position );
                _customer.setInvincibility( );
                // Returning false lets the customer pass through the pickup instead of being
                // pushed by it on the frame it is collected.
                return false;
            }

            return true;
        }
    }
}
