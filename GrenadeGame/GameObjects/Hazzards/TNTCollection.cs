/*
 * Keeps the level's live TNT hazards and the explosions they set off, and drives both each frame.
 * Add creates a TNT in the physics simulator and subscribes to its collision event. When that
 * event fires, tnt__OnCollision spawns an Explosion at the reported position, plays a sound cue if
 * _isPlaying is set, raises OnExplosion and drops the TNT from the list. Each explosion stays in
 * _explosions until its own OnTimeout removes it. Delete and RemoveAll also call RemoveBody before
 * dropping entries.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using GrenadeGame.GameObjects.Customer;
using GrenadeGame.Globals;
using GrenadeGame.GameObjects;

namespace GrenadeGame.GameObjects.Hazzards
{
    class TNTCollection : GameObjectCollection
    {
        Texture2D _explosionSprite;
        Vector2 _expSpriteSize;

        public delegate void ExplosionDelegate(TNTCollection sender);
        public event ExplosionDelegate OnExplosion;

        /// <summary>
        /// Holds only TNTs that have neither collided nor been deleted, so getCount and getPosition
        /// see only those.
        /// </summary>
        List<TNT> tnts = new List<TNT>();
        List<Explosion> _explosions = new List<Explosion>();

        #region Initialisation
        public TNTCollection(Texture2D sprite, Vector2 spriteSize, Texture2D explosionSprite, Vector2 expSpriteSize, FarseerGames.FarseerPhysics.PhysicsSimulator pS, Customer.Customer customer, SoundBank soundBank)
            : base(sprite, spriteSize, pS, customer, soundBank)
        {
            _expSpriteSize = expSpriteSize;
            _explosionSprite = explosionSprite;
        }
        #endregion

        #region Update collection
        public void Add(Vector2 _position)
        {
            TNT tmp = new TNT(_sprite, _spriteSize, _position, _pS);
            tmp._OnCollision += new TNT.CollisionDelegate(tnt__OnCollision);
            tnts.Add(tmp);
        }

        public void Delete(Rectangle _rec)
        {
            // After RemoveAt the next element moves down into slot i, so i-- makes the loop test
            // that slot again instead of skipping it.
            for (int i = 0; i < tnts.Count; i++)
            {
                if (tnts[i].getBoundingBox().Intersects(_rec))
                {
                    tnts[i].RemoveBody();
                    tnts.RemoveAt(i);
                    i--;
                }
            }
        }

        public void RemoveAll()
        {
            while (tnts.Count > 0)
            {
                tnts[0].RemoveBody();
                tnts.RemoveAt(0);
            }
        }
        #endregion

        #region Events
        void tnt__OnCollision(TNT sender, Vector2 position)
        {
            Explosion tmp = new Explosion(_explosionSprite, _expSpriteSize, 2f, position);
            tmp.OnTimeout += new Explosion.TimeoutDelegate(exp_OnTimeout);
            _explosions.Add(tmp);

            if (_isPlaying)
                _soundBank.PlayCue("ExplosionSharp");

            OnExplosion(this);
            // A new delegate built from the same target and method compares equal to the one added
            // in Add, so this really detaches the handler.
            sender._OnCollision -= new TNT.CollisionDelegate(tnt__OnCollision);
            tnts.Remove(sender);
        }

        void exp_OnTimeout(Explosion sender, Vector2 position)
        {
            sender.OnTimeout -= new Explosion.TimeoutDelegate(exp_OnTimeout);
            _explosions.Remove(sender);
        }
        #endregion

        #region Main methods
        public void Update(GameTime time, List<GameObject> objectCollection)
        {
            for (int i = 0; i < tnts.Count; i++)
            {
                tnts[i].Update(time, objectCollection);
            }

            // Walks backwards because an explosion's Update can raise OnTimeout, which removes it
            // from _explosions mid-loop; counting down keeps the indices still to visit valid.
            for (int i = _explosions.Count - 1; i >= 0; i--)
                _explosions[i].Update(time);
        }

        public void Draw(SpriteBatch batch)
        {
            foreach (TNT t in tnts)
                t.Draw(batch);

            foreach (Explosion t in _explosions)
                t.Draw(batch);
        }
        #endregion

        #region Getters and Setters
        public int getCount()
        {
            return tnts.Count;
        }

        /// <summary>
        /// i is an index into the live TNT list and must lie in 0 to getCount() - 1.
        /// </summary>
        public Vector2 getPosition(int i)
        {
            return tnts[i].Position;
        }

        public List<GameObject> getCollection()
        {
            List<GameObject> collection = new List<GameObject>();

            foreach (GameObject go in tnts)
            {
                collection.Add(go.getPtr());
            }

            return collection;
        }
        #endregion
    }
}
