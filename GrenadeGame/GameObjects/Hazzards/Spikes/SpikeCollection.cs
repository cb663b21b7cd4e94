/*
 * Keeps the level's spikes in a list, snapping each one onto a grid the size of the sprite. Spikes
 * are removed from both the list and the physics simulation. Each spike is built with the customer
 * and a rotation string, which getRotation reads back by index alongside getPosition.
 */
using System;
using System.Collections.Generic;
using GrenadeGame.GameObjects.Customer;
using FarseerGames.FarseerPhysics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace GrenadeGame.GameObjects.Hazzards.Spikes
{
    class SpikeCollection : GameObjectCollection
    {
        private List<Spike> spikes = new List<Spike>();

        #region Constructors

        public SpikeCollection(Texture2D sprite, Vector2 spriteSize, PhysicsSimulator pS, Customer.Customer customer, SoundBank soundBank)
            : base(sprite, spriteSize, pS, customer, soundBank)
        {
            _customer = customer;
        }
        #endregion
        #region Methods

        public void Add(Vector2 position, String rotation)
        {
            // Snaps the position down to a multiple of the sprite size: with a width of 32, X 70
            // becomes 70 - 6 = 64. For negative coordinates % gives a negative remainder, so -70
            // becomes -64, moving toward zero.
            position.X = position.X - position.X % _spriteSize.X;
            position.Y = position.Y - position.Y % _spriteSize.Y;
            Spike spike = new Spike(_sprite, _spriteSize, position, rotation, _pS, _customer);
            spikes.Add(spike);
        }

        /// <summary>
        /// The position test is inclusive on all four edges. Decrementing i after RemoveAt keeps
        /// the next spike from being skipped.
        /// </summary>
        public void Delete(Rectangle _rec)
        {
            for (int i = 0; i < spikes.Count; i++)
            {
                    if ((spikes[i].Position.X >= _rec.X && spikes[i].Position.X <= _rec.X + _rec.Width) && (spikes[i].Position.Y >= _rec.Y && spikes[i].Position.Y <= _rec.Y + _rec.Height))
                    {
                        spikes[i].RemoveBody();
                        spikes.RemoveAt(i);
                        i--;
                    }
            }
        }

        public void RemoveAll()
        {
            while (spikes.Count > 0)
            {
                spikes[0].RemoveBody();
                spikes.RemoveAt(0);
            }
        }

        public void Draw(SpriteBatch batch)
        {
            foreach(Spike s in spikes)
            {
                s.Draw(batch);
            }
        }
        /// <summary>
        /// Unlike the flame collection, spikes are updated without a list of other game objects.
        /// </summary>
        public void Update(GameTime time)
        {
            for (int i = 0; i < spikes.Count; i++)
            {
                spikes[i].Update(time);
            }
        }
        public int getCount()
        {
            return spikes.Count;
        }
        public Vector2 getPosition(int i)
        {
            return spikes[i].Position;
        }
        public string getRotation(int i)
        {
            return spikes[i].GetRotation();
        }
        #endregion
    }
}
