/*
 * Holds the live invincibility pickups, each created at a position with its collision event wired
 * to invic__OnCollision. That handler plays the Invincibility cue when _isPlaying is set, unhooks
 * itself and removes the pickup's body and list entry. It then posts gold "Invincibility!"
 * floating text, and unlike the feather collection it raises no event of its own. Update and Draw
 * forward to each pickup, while Delete and RemoveAll remove pickups silently.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using GrenadeGame.GameObjects.FloatingText;
using GrenadeGame.GameObjects.Customer;
using GrenadeGame.Graphics;

namespace GrenadeGame.GameObjects.Collectables.Invincibilities
{
    class InvincibilityCollection : GameObjectCollection
    {
        private FTextCollection _fText;
        private List<Invincibility> invincs = new List<Invincibility>();

        public InvincibilityCollection(Texture2D sprite, Vector2 spriteSize, PhysicsSimulator pS, Customer.Customer customer, SoundBank soundBank, FTextCollection fText)
            : base(sprite, spriteSize, pS, customer, soundBank)
        {
            _fText = fText;
        }

        public void Add (Vector2 _position)
        {
            Invincibility inv = new Invincibility(_sprite, _spriteSize, _position, _pS, _customer);
            inv._OnCollision += new Invincibility.CollisionDelegate(invic__OnCollision);
            invincs.Add(inv);
        }

        public void Delete(Rectangle _rec)
        {
            for (int x = 0; x < invincs.Count; x++)
            {
                if (invincs[x].getBoundingBox().Intersects(_rec))
                {
                    invincs[x].RemoveBody();
                    invincs.RemoveAt(x);
                    // Stepping back rechecks the element that shifted into index x; without it,
                    // two adjacent intersecting pickups would leave the second one behind.
                    x--;
                }
            }
        }

        public void RemoveAll()
        {
            while (invincs.Count > 0)
            {
                // Always taking index 0 empties the list front to back, detaching each body before
                // its entry goes.
                invincs[0].RemoveBody();
                invincs.RemoveAt(0);
            }
        }

        private void invic__OnCollision(Invincibility sender, Vector2 position)
        {
            if (_isPlaying)
            {
                _soundBank.PlayCue("Invincibility");
            }
            // Unhooking before removal means repeated contact from the same pickup cannot run this
            // handler again.
            sender._OnCollision -= new Invincibility.CollisionDelegate(invic__OnCollision);
            sender.RemoveBody();
            invincs.Remove(sender);
            _fText.AddText(position, "Invincibility!", Color.Gold, 1.0f, 2000);
        }

        public void Update(GameTime time)
        {
            for (int x = 0; x < invincs.Count; x++)
            {
                invincs[x].Update(time);
            }
        }

        public void Draw(SpriteBatch batch)
        {
            foreach (Invincibility inv in invincs)
            {
                inv.Draw(batch);
            }
        }

        public int getCount()
        {
            return invincs.Count;
        }

        /// <summary>
        /// i must be below getCount().
        /// </summary>
        public Vector2 getPosition(int i)
        {
            return invincs[i].Position;
        }
    }
}
