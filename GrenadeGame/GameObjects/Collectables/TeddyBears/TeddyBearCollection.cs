using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using GrenadeGame.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace GrenadeGame.GameObjects.Collectables.TeddyBears
{
    class TeddyBearCollection : GameObjectCollection
    {
        public delegate void CollisionDelegate(TeddyBearCollection sender);
        public event CollisionDelegate _OnCollision;
        private List<TeddyBear> teddys = new List<TeddyBear>();
        // Constructor
        public TeddyBearCollection(Texture2D sprite, PhysicsSimulator pS, GrenadeGame.GameObjects.Customer.Customer customer, SoundBank soundBank)
            : base( sprite, pS, customer,soundBank)
        {
            _customer = customer;
        }
        /// <summary>
        /// Add a teddy to the collection
        /// </summary>
        /// <param name="_position">Position to initialize teddy atv</param>
        public void Add(Vector2 _position)
        {
            TeddyBear newTeddy = new TeddyBear(_sprite, _position, _pS, _customer);
            newTeddy._OnCollision += new TeddyBear.CollisionDelegate(teddy__OnCollision);
            teddys.Add(newTeddy);
        }
        /// <summary>
        /// Deletes pickup Teddy in the collection
        /// </summary>
        /// <param name="_rec">Rectangle of where to delete</param>
        public void Delete(Rectangle _rec)
        {
            for (int i = 0; i < teddys.Count; i++)
            {
                if (teddys[i].getBoundingBox().Intersects(_rec))
                {
                    teddys[i].RemoveBody();
                    teddys.RemoveAt(i);
                    // Step back so the teddy that shifted into slot i is tested too; without this,
                    // the second of two adjacent overlapping teddies is skipped.
                    i--;
                }
            }
        }
        public void RemoveAll()
        {
            while (teddys.Count > 0)
            {
                // Each teddy's body is released before it leaves the list, so no body outlives its
                // entry.
                teddys[0].RemoveBody();
                teddys.RemoveAt(0);
            }
        }
        // Sound for collection
        void teddy__OnCollision(TeddyBear sender, Vector2 position)
        {
            if (_isPlaying)
                _soundBank.PlayCue("ItemPickup");
            // Detach first so this teddy cannot raise the pickup again once it is out of the list.
            sender._OnCollision -= new TeddyBear.CollisionDelegate(teddy__OnCollision);
            sender.RemoveBody();

            // The teddy is gone from the list before listeners run, so getCount() already reflects
            // the pickup.
            teddys.Remove(sender);
            _OnCollision(this);
        }
        /// <summary>
        /// Update
        /// </summary>
        /// <param name="time">Game Time</param>
        public void Update(GameTime time)
        {
            for (int i = 0; i < teddys.Count; i++)
            {
                teddys[i].Update(time);
            }
        }
        /// <summary>
        /// Draw Method
        /// </summary>
        /// <param name="batch">Spritebatch</param>
        public void Draw(SpriteBatch batch)
        {
            // The list must not change during this loop; altering a List inside foreach throws
            // InvalidOperationException.
            foreach (TeddyBear eb in teddys)
            {
                eb.Draw(batch);
            }
        }
        /// <summary>
        /// Get amount of Teddy's in collection
        /// </summary>
        /// <returns>Number of Teddy's</returns>
        public int getCount()
        {
            return teddys.Count;
        }
        /// <summary>
        /// Gets the postion of a teddy
        /// </summary>
        /// <param name="i">Index of the Teddy</param>
        /// <returns>Returns position x,y</returns>
        public Vector2 getPosition(int i)
        {
            // i must be 0 to getCount() - 1, or the list throws ArgumentOutOfRangeException.
            return teddys[i].Position;
        }
    }
}
