using System;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.GameObjects;
using GrenadeGame.Graphics;
using GrenadeGame.GameObjects.Enemies.Tractors;
using GrenadeGame.GameObjects.Collectables.TeddyBears;
using GrenadeGame.GameObjects.Customer;
using GrenadeGame.Camera;
using GrenadeGame.GameObjects.FloatingText;
using System.Collections.Generic;

namespace GrenadeGame.GameObjects.Enemies.Tractors
{
    /// <summary>
    /// Tractor Collection
    /// -Purpose: Handles all Tractors and their logic
    /// </summary>
    class TractorCollection : GameObjectCollection
    {
        /// <summary>
        /// Tractors leave this list through their own OnRemoval, or through Delete or RemoveAll.
        /// </summary>
        private List<Tractor> tractors = new List<Tractor>();
        private List<AnimatingSprite> _explosions = new List<AnimatingSprite>();
        private Texture2D _explosionSprite;
        private Vector2 _explosionSpriteSize;
        private ParticleSystemFactory _pF;
        /// <summary>
        /// Pixels per Update call; chainsaws use 1.
        /// </summary>
        private float _velocity = 3f;
        private FTextCollection _fText;

        // Costructure for collection
        public TractorCollection(Texture2D sprite, Vector2 spriteSize, Texture2D explosionSprite, Vector2 explosionSpriteSize, ParticleSystemFactory pF, PhysicsSimulator pS, SoundBank soundBank, Customer.Customer customer, FTextCollection fText)
            : base( sprite,  spriteSize,  pS,  soundBank)
        {
            _customer = customer;
            _fText = fText;
            _explosionSprite = explosionSprite;
            _explosionSpriteSize = explosionSpriteSize;
            _pF = pF;
        }
        // Add generic tractor
        public void Add(Vector2 position, EnemyState myState)
        {
            Tractor newTractor = new Tractor(_velocity, myState, _sprite, _spriteSize, position, _pS, _soundBank, _customer);
            // Each tractor gets its own factory built from the shared _pF.
            newTractor.AddParticleSystem(new ParticleSystemFactory(_pF));
            // The collection shows the explosion and text, while Tractor's own OnDeath handler
            // adds the score.
            newTractor.OnDeath += new GameObject.DeathDelegate(tractor_OnDeath);
            newTractor.OnRemoval += new GameObject.RemoveDelegate(tractor_OnRemoval);
            tractors.Add(newTractor);
        }
        // Remove and dispose
        void tractor_OnRemoval(GameObject sender)
        {
            sender.OnRemoval -= new GameObject.RemoveDelegate(tractor_OnRemoval);
            sender.OnDeath -= new GameObject.DeathDelegate(tractor_OnDeath);
            // Raised from inside the tractor's Update, which runs inside the loop in Update below,
            // so the list can shrink mid-loop.
            tractors.Remove((Tractor)sender);
        }
        // Cool body dieing effect
        void tractor_OnDeath(GameObject sender, GameObject source)
        {
            int spriteWidth = (int)_explosionSpriteSize.X;
            int spriteHeight = (int)_explosionSpriteSize.Y;

            
            AnimatingSprite expSprite = new AnimatingSprite(_explosionSprite);
            // The strip width is five explosion widths, matching the frame count of 5.
            Animation explodeAnim = new Animation(spriteWidth * 5, spriteHeight, 5, 0, 0, 10);

            // The box is placed half a size up and left of the centre and is drawn at 1.5 times
            // the size. A 40x40 explosion at (200,100) gives (180,80,60,60).
            expSprite.boundingBox = new Rectangle((int) (sender.Position.X-_explosionSpriteSize.X/2), (int) (sender.Position.Y-_explosionSpriteSize.Y/2),(int) (_explosionSpriteSize.X*1.5), (int) (_explosionSpriteSize.Y*1.5));
            expSprite.Animations.Add("standard", explodeAnim);

            expSprite.CurrentAnimation = "standard";
            expSprite.StartAnimation();
            _explosions.Add(expSprite);
            // The text is fixed at 300 and is not read from _score.
            _fText.AddText(sender.Position, "300 points!", Color.Blue, 1f, 2000);
        }
        /// <summary>
        /// Deletes Tractors at specific place
        /// </summary>
        /// <param name="_rec">Rectangle of the place to delete</param>
        public void Delete(Rectangle _rec)
        {
            // Removes without raising OnRemoval, so no explosion, text or score follows.
            // Decrementing i rechecks the element shifted into slot i.
            for (int i = 0; i < tractors.Count; i++)
            {
                if (tractors[i].getBoundingBox().Intersects(_rec))
                {
                    tractors[i].OnDeath -= new GameObject.DeathDelegate(tractor_OnDeath);
                    tractors[i].OnRemoval -= new GameObject.RemoveDelegate(tractor_OnRemoval);
                    tractors[i].RemoveBody();
                    tractors.RemoveAt(i);
                    i--;
                }
            }
        }
        /// <summary>
        /// Detaches and removes every tractor. The list is always empty afterwards.
        /// </summary>
        public void RemoveAll()
        {
            while (tractors.Count > 0)
            {
                tractors[0].OnDeath -= new GameObject.DeathDelegate(tractor_OnDeath);
                tractors[0].OnRemoval -= new GameObject.RemoveDelegate(tractor_OnRemoval);
                tractors[0].RemoveBody();
                tractors.RemoveAt(0);
            }
        }
        // Draw
        public void Draw(SpriteBatch batch)
        {
            foreach (Tractor t in tractors)
            {
                t.Draw(batch);
            }
            foreach (AnimatingSprite e in _explosions)
            {
                e.Draw(batch);
            }
        }
        /// <summary>
        /// Update method for ALL tractors
        /// </summary>
        /// <param name="time">Game time</param>
        /// <param name="ignoreCollisionList">Objects to exclude from collision</param>
        public void Update(GameTime time, List<GameObject> ignoreCollisionList)
        {
            // Same order as ignoreCollisionList. Enemy.CheckCollision pairs them by index.
            List<Geom> geomList = new List<Geom>();
            foreach (GameObject go in ignoreCollisionList)
            {
                geomList.Add(go.getGeom()); ;
            }
            for (int i = 0; i < tractors.Count; i++)
            {
                // The sound flag is pushed each frame, before the tractor's Update can start its
                // cue.
                tractors[i].SoundOn(_isPlaying);
                tractors[i].Update(time, ignoreCollisionList, geomList);
            }
            for (int i = 0; i < _explosions.Count; i++)
            {
                _explosions[i].Update(time);
                // The explosion is dropped once it reaches frame 4.
                if (_explosions[i].CurrentFrameNumber == 4)
                {
                    _explosions.RemoveAt(i);
                    i--;
                }
            }
        }
        // Return collection of GameObjects
        public List<GameObject> getCollection()
        {
            List<GameObject> ret = new List<GameObject>();
            foreach (GameObject t in tractors)
            {

                // getPtr returns the tractor itself, so the list holds live objects.
                ret.Add(t.getPtr());
            }
            return ret;
        }
        /// <summary>
        /// Amount of tractors
        /// </summary>
        /// <returns>Number of tractors</returns>
        public int getCount()
        {
            return tractors.Count;
        }
        /// <summary>
        /// Get position of a tractor in the collection
        /// </summary>
        /// <param name="i">Index of the tractor</param>
        /// <returns>Position x,y of the tractor</returns>
        public Vector2 getPosition(int i)
        {
            return tractors[i].Position;
        }
        /// <summary>
        /// Get state of tractor, facing Y/X
        /// </summary>
        /// <param name="i">Index of the tractor</param>
        /// <returns>String state of the tractor</returns>
        public string getFacing(int i)
        {
            return tractors[i].getState();
        }
    }
}
