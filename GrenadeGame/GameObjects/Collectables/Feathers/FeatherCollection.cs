/*
 * Keeps the live feather pickups in a list, creating each one at a given position and hooking its
 * collision event. On a collision the collection plays a sound when _isPlaying is set, unhooks the
 * feather and removes its body and list entry. It then raises its own _OnCollision event and shows
 * floating "Low Gravity!" text. Update and Draw forward to each feather, while Delete and
 * RemoveAll take feathers out with none of those side effects.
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

namespace GrenadeGame.GameObjects.Collectables.Feathers
{
    class FeatherCollection : GameObjectCollection
    {
        public delegate void CollisionDelegate(FeatherCollection sender);
        public event CollisionDelegate _OnCollision;

        private FTextCollection _fText;

        private List<Feather> feathers = new List<Feather>();

        public FeatherCollection(Texture2D sprite, Vector2 spriteSize, PhysicsSimulator pS, Customer.Customer customer, SoundBank soundBank, FTextCollection fText)
            : base(sprite, spriteSize, pS, customer, soundBank)
        {
            _fText = fText;
        }

        public void Add(Vector2 _position)
        {
            Feather feather = new Feather(_sprite, _spriteSize, _position, _pS, _customer);
            feather._OnCollision += new Feather.CollisionDelegate(feather__OnCollision);
            feathers.Add(feather);
        }

        public void Delete(Rectangle _rec)
        {
            for (int x = 0; x < feathers.Count; x++)
            {
                if (feathers[x].getBoundingBox().Intersects(_rec))
                {
                    feathers[x].RemoveBody();
                    feathers.RemoveAt(x);
                    // Stepping back keeps the index on the element that slid into the freed slot.
                    // If feathers 0 and 1 both intersect, removing 0 moves 1 to index 0, and
                    // without this the loop would skip it.
                    x--;
                }
            }
        }

        public void RemoveAll()
        {
            while (feathers.Count > 0)
            {
                feathers[0].RemoveBody();
                feathers.RemoveAt(0);
            }
        }

        private void feather__OnCollision(Feather sender, Vector2 position)
        {
            if (_isPlaying)
            {
                _soundBank.PlayCue("Feather");
            }
            // Unhooking first stops a feather that keeps touching from running this handler twice.
            // The new delegate compares equal to the one added in Add, so the removal matches it.
            sender._OnCollision -= new Feather.CollisionDelegate(feather__OnCollision);
            sender.RemoveBody();
            feathers.Remove(sender);
            // Subscribers hear of the pickup only after the feather has left the list, so getCount
            // already reflects it.
            _OnCollision(this);
            _fText.AddText(position, "Low Gravity!", Color.LightCyan, 1.0f, 2000);
        }

        public void Update(GameTime time)
        {
            for (int x = 0; x < feathers.Count; x++)
            {
                feathers[x].Update(time);
            }
        }

        public void Draw(SpriteBatch batch)
        {
            foreach (Feather feather in feathers)
            {
                feather.Draw(batch);
            }
        }

        public int getCount()
        {
            return feathers.Count;
        }

        /// <summary>
        /// i must be below getCount(); the list indexer throws otherwise.
        /// </summary>
        public Vector2 getPosition(int i)
        {
            return feathers[i].Position;
        }
    }
}
