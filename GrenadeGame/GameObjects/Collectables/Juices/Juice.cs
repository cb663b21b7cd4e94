/*
 * A collectible juice with its own physics body and an animated sprite. Its geometry reports
 * contacts to OnCollision, which treats touching the customer's geometry as a pickup. The pickup
 * raises _OnCollision with the juice's position, calls the customer's setJuice and cancels the
 * physical contact. Update alternates the sprite between playing Standard and holding the
 * one-frame wait pose for about 1000 ms.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using GrenadeGame.GameObjects.Customer;
using GrenadeGame.Graphics;

namespace GrenadeGame.GameObjects.Collectables.Juices
{
    class Juice : GameObject
    {
        Customer.Customer _customer;

        // Create a custom Event
        public delegate void CollisionDelegate(Juice sender, Vector2 position);
        public event CollisionDelegate _OnCollision;

        /// <summary>
        /// Milliseconds of wait pose left. The value 1000 marks a full, unstarted pause, which the
        /// first test in Update depends on.
        /// </summary>
        int _animTmr = 1000;

        public Juice(Texture2D sprite, Vector2 spriteSize, Vector2 position, PhysicsSimulator pS, Customer.Customer customer)
            : base(new AnimatingSprite(sprite), spriteSize, new Rectangle((int)position.X, (int)position.Y, (int)spriteSize.X, (int)spriteSize.Y), pS)
        {
            _customer = customer;

            //Body Setup
            this.AddBody(false);
            _body.Mass = 1.0f;
            _isRotating = false;

            //Geom Setup
            _geom.CollisionCategories = CollisionCategory.Cat3;
            // In Cat3 and colliding with every category but Cat4, so Cat4 geometry passes through
            // the juice.
            _geom.CollidesWith = CollisionCategory.All & ~(CollisionCategory.Cat4);
            _geom.OnCollision += new CollisionEventHandler(OnCollision);

            //Set up animations
            int wid = (int)spriteSize.X;
            int hgt = (int)spriteSize.Y;
            Animation standard = new Animation(wid * 12, hgt, 12, 0, 0, 15);
            Animation waiting = new Animation(wid, hgt, 1, 0, 0, 1);
            _aSprite.Animations.Add("Standard", standard);
            _aSprite.Animations.Add("wait", waiting);
            _aSprite.CurrentAnimation = "Standard";
            _aSprite.StartAnimation();
        }

        bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // Returning false tells Farseer to ignore this contact, so the juice does not push the
            // customer. Any other geometry gets a normal collision.
            if (geom2 == _customer.getGeom())
            {
                _OnCollision(this, this.Position);
                _customer.setJuice();
                return false;
            }
            else
                return true;
        }

        public void Update(GameTime time)
        {
            // When Standard wraps to frame 0 with a full timer, the sprite switches to wait. Wait
            // then counts _animTmr down by each frame's elapsed milliseconds, and Standard resumes
            // once the timer reaches 0 or below.
            if (_aSprite.CurrentAnimation == "Standard" && _aSprite.CurrentFrameNumber == 0 && _animTmr == 1000)
            {
                _aSprite.CurrentAnimation = "wait";
            }
            else if (_aSprite.CurrentAnimation == "wait" && _animTmr > 0)
            {
                _animTmr -= time.ElapsedGameTime.Milliseconds;
            }
            else if (_aSprite.CurrentAnimation == "wait" && _animTmr <= 0)
            {
                _aSprite.CurrentAnimation = "Standard";
                // Resuming at frame 1 with the timer reset to 1000 keeps the first branch from
                // firing again until Standard loops back to frame 0. With 16 ms frames the
                // countdown takes 63 updates (1000 - 63 x 16 = -8).
                _aSprite.CurrentFrameNumber = 1;
                _animTmr = 1000;
            }

            base.Update(time);
        }        
    }
}
