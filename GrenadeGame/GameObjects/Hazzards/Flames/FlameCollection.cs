/*
 * Keeps the level's flames in a list. Each flame is created from the shared sprite, size,
 * simulator and sound bank, and is removed from both the list and the physics simulation. Update
 * pushes the current sound flag into each flame before updating it against the given objects, and
 * getCollection exposes the flames as game objects.
 */
using System.Collections.Generic;
using GrenadeGame.GameObjects.Customer;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;


namespace GrenadeGame.GameObjects.Hazzards.Flames
{
    class FlameCollection : GameObjectCollection
    {
        private List<Flame> flames = new List<Flame>();

        #region Constructors

        public FlameCollection(Texture2D sprite, Vector2 spriteSize, PhysicsSimulator pS, Customer.Customer customer, SoundBank soundBank)
            : base(sprite, spriteSize, pS, customer, soundBank)
        {
            _customer = customer;
        }
        #endregion

        #region Methods

        public void Add(Vector2 position)
        {
            Flame flame = new Flame(_sprite, _spriteSize, position, _pS, _soundBank);
            flames.Add(flame);
        }

        /// <summary>
        /// Removes every flame whose bounding box intersects the rectangle, calling RemoveBody
        /// before dropping it from the list. Decrementing i after RemoveAt makes sure the element
        /// that shifts into slot i is still checked.
        /// </summary>
        public void Delete(Rectangle _rec)
        {
            for (int i = 0; i < flames.Count; i++)
            {
                if (flames[i].getBoundingBox().Intersects(_rec))
                {
                    flames[i].RemoveBody();
                    flames.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Unlike Delete, this tests only the flame's position point, and the test is inclusive on
        /// all four edges. For a rectangle at X 0 with width 32, positions 0 and 32 are both
        /// removed.
        /// </summary>
        public void Remove(Rectangle _rec)
        {
            for (int i = 0; i < flames.Count; i++)
            {
                if ((flames[i].Position.X >= _rec.X && flames[i].Position.X <= _rec.X + _rec.Width) && (flames[i].Position.Y >= _rec.Y && flames[i].Position.Y <= _rec.Y + _rec.Height))
                {
                    flames[i].RemoveBody();
                    flames.RemoveAt(i);
                    i--;
                }
            }
        }

        public void RemoveAll()
        {
            while (flames.Count > 0)
            {
                flames[0].RemoveBody();
                flames.RemoveAt(0);
            }
        }

        public void Draw(SpriteBatch batch)
        {
            foreach(Flame f in flames)
            {
                f.Draw(batch);
            }
        }
        public void Update(GameTime time, List<GameObject> objectCollection)
        {
            for (int i = 0; i < flames.Count; i++)
            {
                flames[i].SoundOn(_isPlaying);
                flames[i].Update(time, objectCollection);
            }
        }

        /// <summary>
        /// Builds a new list on each call, so adding to or removing from the returned list leaves
        /// the flames list itself unchanged.
        /// </summary>
        public List<GameObject> getCollection()
        {
            List<GameObject> collection = new List<GameObject>();
            foreach(GameObject item in flames)
            {
                collection.Add(item.getPtr());
            }
            return collection;
        }
        public int getCount()
        {
            return flames.Count;
        }
        public Vector2 getPosition(int i)
        {
            return flames[i].Position;
        }
        #endregion
    }
}
