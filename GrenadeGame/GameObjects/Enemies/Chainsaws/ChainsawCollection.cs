/*
 * Owns a level's chainsaw enemies and the short explosion animations left where they die. Add
 * builds each chainsaw and subscribes to its death and removal events. Death spawns an explosion
 * sprite and a floating points text; removal unsubscribes and drops the chainsaw. Update passes
 * the sound flag and the collision-ignore lists to every chainsaw and advances explosions until
 * they finish. Delete and RemoveAll detach handlers and drop chainsaws directly, with no explosion
 * or text.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using FarseerGames.FarseerPhysics;
using GrenadeGame.Graphics;
using GrenadeGame.GameObjects.Customer;
using GrenadeGame.GameObjects.FloatingText;
using FarseerGames.FarseerPhysics.Collisions;

namespace GrenadeGame.GameObjects.Enemies.Chainsaws
{
    internal class ChainsawCollection : GameObjectCollection
    {
        private List<Chainsaw> chainsaws = new List<Chainsaw>();
        private List<AnimatingSprite> _explosions = new List<AnimatingSprite>();
        private Texture2D _explosionSprite;
        private Vector2 _explosionSpriteSize;
        private float _velocity = 1;
        private ParticleSystemFactory _pF;
        private FTextCollection _fText;
                
        public ChainsawCollection(Texture2D sprite, Vector2 spriteSize, Texture2D explosionSprite, Vector2 explosionSpriteSize, ParticleSystemFactory pF, PhysicsSimulator pS, SoundBank soundBank, Customer.Customer customer, FTextCollection fText) : base(sprite, spriteSize, pS, soundBank)
        {
            _fText = fText;
            _customer = customer;
            _explosionSprite = explosionSprite;
            _explosionSpriteSize = explosionSpriteSize;
            _pF = pF;
        }

        public void Add(Vector2 position, EnemyState myState)
        {
            Chainsaw chainsaw = new Chainsaw(_velocity, myState, _sprite, _spriteSize, position, _pS, _soundBank, _customer);
            // Each chainsaw gets its own factory built from _pF instead of sharing _pF itself.
            chainsaw.AddParticleSystem(new ParticleSystemFactory(_pF));
            chainsaw.OnDeath += new GameObject.DeathDelegate(chainsaw_OnDeath);
            chainsaw.OnRemoval += new GameObject.RemoveDelegate(chainsaw_OnRemoval);
            chainsaws.Add(chainsaw);
        }

        private void chainsaw_OnRemoval(GameObject sender)
        {
            // Unsubscribing with a new delegate works because delegates are equal when they wrap
            // the same method on the same target.
            sender.OnRemoval -= new GameObject.RemoveDelegate(chainsaw_OnRemoval);
            sender.OnDeath -= new GameObject.DeathDelegate(chainsaw_OnDeath);
            chainsaws.Remove((Chainsaw)sender);
        }


        private void chainsaw_OnDeath(GameObject sender, GameObject source)
        {
            int width = (int)_explosionSpriteSize.X;
            int height = (int)_explosionSpriteSize.Y;
            AnimatingSprite expl = new AnimatingSprite(_explosionSprite);
            Animation animation = new Animation(width * 5, height, 5, 0, 0, 10);
            // The box starts half an explosion size up and left of the chainsaw and is 1.5 times
            // that size. A 64x64 explosion at (200,100) covers (168,68) with size 96x96.
            expl.boundingBox = new Rectangle((int)(sender.Position.X - _explosionSpriteSize.X/2), (int)(sender.Position.Y - _explosionSpriteSize.Y / 2), (int)(_explosionSpriteSize.X * 1.5f), (int)(_explosionSpriteSize.Y * 1.5f));
            expl.Animations.Add("standard", animation);
            expl.CurrentAnimation = "standard";
            expl.StartAnimation();
            _explosions.Add(expl);
            _fText.AddText(sender.Position, "100 points!", Color.Blue, 1f, 2000);
        }

        public void Delete(Rectangle _rec)
        {
            for (int i = 0; i < chainsaws.Count; i++)
            {
                if (chainsaws[i].getBoundingBox().Intersects(_rec))
                {
                    chainsaws[i].RemoveBody();
                    // Handlers are detached before the chainsaw leaves the list, so later events
                    // from it no longer reach this collection.
                    chainsaws[i].OnRemoval -= new GameObject.RemoveDelegate(chainsaw_OnRemoval);
                    chainsaws[i].OnDeath -= new GameObject.DeathDelegate(chainsaw_OnDeath);
                    chainsaws.RemoveAt(i);
                    // Stepping back keeps the element shifted into slot i from being skipped.
                    i--;
                }
            }
        }
        public void RemoveAll()
        {
            while (chainsaws.Count > 0)
            {
                // Taking index 0 each pass empties the list; the explosion list is left as it is.
                chainsaws[0].RemoveBody();
                chainsaws[0].OnRemoval -= new GameObject.RemoveDelegate(chainsaw_OnRemoval);
                chainsaws[0].OnDeath -= new GameObject.DeathDelegate(chainsaw_OnDeath);
                chainsaws.RemoveAt(0);
            }
        }
        
        public void Draw(SpriteBatch batch)
        {
            foreach (Chainsaw chainsaw in chainsaws)
            {
                chainsaw.Draw(batch);
            }
            // Explosions are drawn after every chainsaw, so they come later in the batch.
            foreach (AnimatingSprite exp in _explosions)
            {
                exp.Draw(batch);
            }
        }

        public void Update(GameTime time, List<GameObject> ignoreCollisionList)
        {
            // The geometries are gathered once per update and shared by every chainsaw.
            List<Geom> ignoreCollisionListGeom = new List<Geom>();
            foreach (GameObject go in ignoreCollisionList)
            {
                ignoreCollisionListGeom.Add(go.getGeom());
            }
            for (int i = 0; i < chainsaws.Count; i++)
            {
                // The sound flag is pushed on every update, so a change in _isPlaying reaches all
                // chainsaws.
                chainsaws[i].SoundOn(_isPlaying);
                chainsaws[i].Update(time, ignoreCollisionList, ignoreCollisionListGeom);
            }
            for (int i = 0; i < _explosions.Count; i++)
            {
                _explosions[i].Update(time);
                // An explosion is dropped in the update where its frame number reaches 4, so it is
                // never drawn at that frame. i-- keeps the next one from being skipped.
                if (_explosions[i].CurrentFrameNumber == 4)
                {
                    _explosions.RemoveAt(i);
                    i--;
                }
            }
        }

        public List<GameObject> getCollection()
        {
            // A new list is built on each call, so callers can change it without changing the
            // collection.
            List<GameObject> gameObjectList = new List<GameObject>();
            foreach (GameObject chainsaw in chainsaws)
            {
                gameObjectList.Add(chainsaw.getPtr());
            }
            return gameObjectList;
        }

        public int getCount()
        {
            return chainsaws.Count;
        }
        /// <summary>
        /// i must lie in 0..getCount()-1, as for the list indexer.
        /// </summary>
        public Vector2 getPosition(int i)
        {
            return chainsaws[i].Position;
        }
        public string getFacing(int i)
        {
            return chainsaws[i].getState();
        }
        
    }
}
