/*
 * A pickup that adds a fixed number of points when the customer touches it. It keeps a point value
 * and a type string supplied by its creator. It sizes its collision box from the texture, and
 * isStatic decides whether its body can move. On contact with the customer it raises _OnCollision
 * with its position and score, then adds the score to the customer. Other contacts collide
 * normally.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using GrenadeGame.Graphics;
using GrenadeGame.GameObjects;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using GrenadeGame.GameObjects.Customer;

namespace GrenadeGame.GameObjects.Collectables.ScoreItems
{
    internal class ScoreItem : GameObject
    {
        private Customer.Customer _customer;
        private int _score;
        private string _type;

        public ScoreItem(Texture2D sprite, Vector2 position, PhysicsSimulator pS, Customer.Customer customer, int score, string type, bool isStatic) : base(sprite, new Rectangle((int)position.X, (int)position.Y, sprite.Width, sprite.Height), pS)
        {
            _type = type;
            _score = score;            
            _customer = customer;
            // Passing isStatic lets the same class serve as a fixed pickup or one that falls and
            // rolls.
            AddBody(isStatic);
            _body.Mass = 1;
            _isRotating = false;
            _geom.CollisionCategories = CollisionCategory.Cat3;
            _geom.CollidesWith = (CollisionCategory.All & ~CollisionCategory.Cat4);
            _geom.OnCollision += new CollisionEventHandler(OnCollision);
        }

        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            if (geom2 == _customer.getGeom())
            {
                _OnCollision(this, this.Position, _score);
                _customer.AddScore(_score);
                // False skips the physics response, so the customer passes through instead of
                // bouncing off.
                return false;
            }
            return true;
        }

        public string getType()
        {
            return _type;
        }

        public delegate void CollisionDelegate(ScoreItem sender, Vector2 position, int score);
        public event CollisionDelegate _OnCollision;
    }
}
