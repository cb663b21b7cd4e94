/*
 * Creates the game's level objects and runs them every frame. They include border, tiles,
 * customer, hazards, enemies, grenades, collectables and floating text, and all of them share one
 * Farseer PhysicsSimulator. The constructor loads every texture and builds the particle factories
 * and per-kind collections. Most of those collections receive the same customer instance, and
 * event handlers are hooked up there too. LoadMap empties each collection, refills it from a
 * mapStruct, and resets the camera, gravity, tracking and game state. Update steps the physics,
 * advances every collection, and moves the camera. Draw paints everything in a fixed layer order.
 * Results leave the class through three events and through the PlayerSettings that Update writes
 * by reference.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GrenadeGame.Camera;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;

using MapImporter;

using GrenadeGame.GameObjects;
using GrenadeGame.GameObjects.Walls;
using GrenadeGame.GameObjects.Hazzards;
using GrenadeGame.GameObjects.Hazzards.Spikes;
using GrenadeGame.GameObjects.Hazzards.Flames;
using GrenadeGame.GameObjects.Customer;
using GrenadeGame.GameObjects.Enemies;
using GrenadeGame.GameObjects.Enemies.Chainsaws;
using GrenadeGame.GameObjects.Enemies.Tractors;
using GrenadeGame.GameObjects.Enemies.Managers;
using GrenadeGame.GameObjects.Grenades;
using GrenadeGame.GameObjects.Collectables.Feathers;
using GrenadeGame.GameObjects.Collectables.TeddyBears;
using GrenadeGame.GameObjects.Collectables.Juices;
using GrenadeGame.GameObjects.Collectables.Medkits;
using GrenadeGame.GameObjects.Collectables.Invincibilities;
using GrenadeGame.GameObjects.Collectables.ScoreItems;
using GrenadeGame.GameObjects.FloatingText;
using GrenadeGame.Graphics;

namespace GrenadeGame.GameObjects
{
    /// <summary>
    /// Bundles objects inside of a class (not really needed ._.)
    /// </summary>
    class GameObjectsCollection
    {
        
        /// <summary>
        /// Screen size in pixels. Used for the customer's first spawn point, the border, and the
        /// vertical limits LoadMap sets on the camera.
        /// </summary>
        Vector2 _screenSize;
        Vector2 _screenPosition = Vector2.Zero;
        Camera2D _camera;
        InputHelper _input;
        GameStates _gameState;
        SoundBank _soundBank;
        /// <summary>
        /// Zero-gravity state set by a feather pickup. Update increments _zeroGravityTimer once per
        /// call, not per millisecond, until it passes _zeroGravityTimerMax; at 60 updates a second,
        /// 6000 ticks last about 100 seconds.
        /// </summary>
        int _zeroGravityTimer = 0;
        int _zeroGravityTimerMax = 6000;
        bool _zeroGravity = false;
        FTextCollection _fTextCollection;
        SpriteFont _fTextFont;
        /// <summary>
        /// Same value the simulator below is created with. LoadMap and the zero-gravity timeout
        /// restore gravity from this field, so change both together.
        /// </summary>
        Vector2 _defaultGravity = new Vector2(0.0f,300.0f);
        /// <summary>
        /// Every body in the level (border, tiles, customer, hazards, enemies, items, grenades) is
        /// registered with this one simulator, which Update steps once per call.
        /// </summary>
        PhysicsSimulator _pS = new PhysicsSimulator(new Vector2(0, 300));

        #region General Textures
        Texture2D background;
        Texture2D _wallSprite;
        Texture2D _tileSprite;
        Texture2D _blood;
        Texture2D _mechExplosion;
        Texture2D _bolts;
        Texture2D _nuts;

        /// <summary>
        /// Milliseconds during which the camera keeps following the customer even when its body is
        /// not moving. LoadMap sets it to 1000 and Update counts it down.
        /// </summary>
        int trackingTimeout = 1000;
        GraphicsDevice _GraphicsDevice;
        #endregion

        #region Border
        /// <summary>
        /// Starting border size, used only by the constructor; LoadMap overwrites it with the map's
        /// border width and height before rebuilding the border.
        /// </summary>
        Vector2 _borderSize = new Vector2(800,600);

        Border _border;
        #endregion

        #region Walls
        /// <summary>
        /// Indexed by a tile's type number from the map: 0 is the floor/wall texture, 1 the
        /// platform tile.
        /// </summary>
        Texture2D[] _tileSprites;
        TileCollection _tileCollection;
        Texture2D _spikeSprite;
        Vector2 _spikeSpriteSize = new Vector2(40, 40);
        SpikeCollection _spikeCollection;
        Texture2D _flameSprite;
        Vector2 _flameSpriteSize = new Vector2(64, 64);
        FlameCollection _flameCollection;
        #endregion

        #region Enemies

        #region Generic Enemy Stuff
        Vector2 _mechExplosionSpriteSize = new Vector2(204, 188);
        /// <summary>
        /// Maps the strings "Left", "Right" and "Stationary" to their EnemyState values. LoadMap
        /// uses it to turn an enemy's type string from the map into a state.
        /// </summary>
        Dictionary<string, EnemyState> _enemyState = new Dictionary<string, EnemyState>();
        #endregion

        #region Tractors
        Texture2D _tractorSprite;
        Vector2 _tractorSpriteSize = new Vector2(133, 115);
        TractorCollection _tractorCollection;
		ParticleSystemFactory _tractorPFactory = new ParticleSystemFactory();
        #endregion

        #region Managers
        Texture2D _managerSprite;
        Vector2 _managerSpriteSize = new Vector2(148, 130);
        ManagerCollection _managerCollection;
        ParticleSystemFactory _managerPFactory = new ParticleSystemFactory();
        /// <summary>
        /// Four gore textures, filled in the constructor; each one gets its own particle system in
        /// the manager factory.
        /// </summary>
        Texture2D[] _managerGoreSprites = new Texture2D[4];
        #endregion

        #region Chainsaws
        Texture2D _chainsawSprite;
		Vector2 _chainsawSpriteSize = new Vector2(82, 43);
        ChainsawCollection _chainsawCollection;
        ParticleSystemFactory _chainsawPFactory = new ParticleSystemFactory();
        Texture2D[] _chainsawGoreSprites = new Texture2D[4];
        #endregion
        #endregion

        #region Explosions
        Texture2D _explosionSprite;
        Vector2 _explosionSpriteSize = new Vector2(140, 110);
        #endregion

        #region Customer-related Stuff
        Customer.Customer _customer;
        Vector2 _customerSpriteSize = new Vector2(58, 60);
        Texture2D _customerSprite;
        Texture2D _auraSprite;
        Texture2D _cTop;
        Texture2D _cBottom;
        Texture2D _cLimb;
        Texture2D _cHead;
        /// <summary>
        /// Hit points handed to the customer's SetVulnerability when it is first built; LoadMap's
        /// Respawn later receives the map's own hp value.
        /// </summary>
        int _customerHP = 100;
        ParticleSystemFactory _customerPFactory = new ParticleSystemFactory();
        #endregion

        #region Grenade Stuff
        GrenadeCollection _grenadeCollection;
        Texture2D _grenadeSprite;
        Vector2 _grenadeSpriteSize = new Vector2(100, 100);
        #endregion

        #region Hazzards
        #region TNT
        TNTCollection _tntCollection;
        Texture2D _tntSprite;
        Vector2 _tntSpriteSize = new Vector2(64, 64);
        #endregion
        #endregion

        #region Collectables

        #region Invincibility Star
        InvincibilityCollection _invCollection;
        Texture2D _invSprite;
        Vector2 _invSpriteSize = new Vector2(40, 40);
        #endregion

        #region Medkits
        MedkitCollection _medkitCollection;
        Texture2D _medkitSprite;
        Vector2 _medkitSpriteSize = new Vector2(40, 40);
        #endregion

        #region Silly Juice
        JuiceCollection _juiceCollection;
        Texture2D _juiceSprite;
        Vector2 _juiceSpriteSize = new Vector2(56, 75);
        #endregion

        #region Feathers
        FeatherCollection _featherCollection;
        Texture2D _featherSprite;
        Vector2 _featherSpriteSize = new Vector2(34, 40);
        #endregion

        #region TeddyBears
        TeddyBearCollection _teddyCollection;
        Texture2D _teddySprite;
        #endregion

        #region Score Items
        ScoreItemCollection _scoreItemCollection;
        /// <summary>
        /// Score items by name. The single sIt value below is refilled for each entry before it is
        /// added.
        /// </summary>
        Dictionary<string, ScoreItemType> _scoreItems = new Dictionary<string, ScoreItemType>();
        ScoreItemType sIt = new ScoreItemType();

        /// <summary>
        /// Raised by LoadMap with the map's starting grenade count for the customer.
        /// </summary>
        public event UpdateGrenadeCountDelegate OnUpdateGrenadeCount;
        public delegate void UpdateGrenadeCountDelegate(GameObjectsCollection sender, int newCount);

        /// <summary>
        /// Raised with Defeat when the customer is removed, and with Victory when a teddy bear is
        /// collected.
        /// </summary>
        public event GameStateChangeDelegate OnGameStateChange;
        public delegate void GameStateChangeDelegate(GameObjectsCollection sender,GameStates state);

        /// <summary>
        /// Raised near the end of LoadMap with the map's timer value.
        /// </summary>
        public event LoadLevelDelegate OnLevelLoad;
        public delegate void LoadLevelDelegate(int timer);

        #endregion

        #endregion

        /// <summary>
        /// Build order matters. Later objects take earlier ones as arguments: the floating text
        /// collection, the blood texture, the customer and the explosion sprite must all exist
        /// before the objects that use them.
        /// </summary>
        public GameObjectsCollection(Vector2 screenSize, Camera2D camera, ContentManager Content, SoundBank soundBank, InputHelper input, GraphicsDevice GraphicsDevice){
            _screenSize = screenSize;
            _camera = camera;
            _input = input;
            _soundBank = soundBank;

            // Created first because the customer, enemies and most collectables take this floating
            // text collection.
            _fTextFont = Content.Load<SpriteFont>("detailsFont");
            _fTextCollection = new FTextCollection(_fTextFont);
            _GraphicsDevice = GraphicsDevice;

            #region Gore
                _blood = Content.Load<Texture2D>("Gore/Blood/Blood");
            #endregion

            #region Generic Enemy Stuff
            _mechExplosion = Content.Load<Texture2D>("Enemies/ExplodeAnmSpr");
            _bolts = Content.Load<Texture2D>("Enemies/Bolt");
            _nuts = Content.Load<Texture2D>("Enemies/Nut");
            #endregion

            #region Walls

            _tileSprite = Content.Load<Texture2D>("Walls/PlatformTile");
            _wallSprite = Content.Load<Texture2D>("Walls/FloorWallTile");

            // Built with the default 800x600 size; LoadMap cleans it up and builds a new one sized
            // to the map.
            _border = new Border(_borderSize, _wallSprite, _pS, screenSize, GraphicsDevice);

            _tileSprites = new Texture2D[2];
            _tileSprites[0] = _wallSprite;
            _tileSprites[1] = _tileSprite;
            // Starts with no tiles here; LoadMap clears it and adds the map's tiles.
            _tileCollection = new TileCollection(_tileSprites, _pS, GraphicsDevice);

            #endregion

            #region Grenade
            _explosionSprite = Content.Load<Texture2D>("Grenade/NadeExpAnmSpr");

            #endregion

            #region Customer
            _customerSprite = Content.Load<Texture2D>("Customer/CustomerAS");
            _auraSprite = Content.Load<Texture2D>("Items/invEffect");

            _cTop = Content.Load<Texture2D>("Gore/Customer/GoreTop");
            _cHead = Content.Load<Texture2D>("Gore/Customer/GoreHead");
            _cLimb = Content.Load<Texture2D>("Gore/Customer/GoreGiblet");
            _cBottom = Content.Load<Texture2D>("Gore/Customer/GoreBottom");

            _customerPFactory.ParticleSystem= new List<ParticleSystem>();
            ParticleSystem pS1, pS2, pS3, pS4,pS5;
			// pS1 and pS2 differ only in their first two arguments and both draw the blood
			// texture. The same two instances are also added to the manager factory, and pS2 to
			// the chainsaw factory.
			pS1 = new ParticleSystem(40,50,0.7f,0.7f,5,50,0,(float)Math.PI*2,2,6,0,_blood);
			pS2 = new ParticleSystem(100,150,0.7f,0.7f,5,50,0,(float)Math.PI*2,2,6,0,_blood);

            // One particle system per customer gore texture; all three share every argument except
            // the first two and the texture.
            pS3 = new ParticleSystem(1, 1, 0.15f, 0.15f, 200, 200, -(float)Math.PI/2, (float)Math.PI/8, 5, 10, 0.5f, _cTop);
            pS4 = new ParticleSystem(2, 2, 0.15f, 0.15f, 200, 200, -(float)Math.PI/2, (float)Math.PI/8, 5, 10, 0.5f, _cLimb);
            pS5 = new ParticleSystem(1, 1, 0.15f, 0.15f, 200, 200, -(float)Math.PI/2, (float)Math.PI/8, 5, 10, 0.5f, _cBottom);

			_customerPFactory.ParticleSystem.Add(pS1);
			_customerPFactory.ParticleSystem.Add(pS2);
            _customerPFactory.ParticleSystem.Add(pS3);
			_customerPFactory.ParticleSystem.Add(pS4);
			_customerPFactory.ParticleSystem.Add(pS5);
			// Placed at the centre of the screen as a first position; LoadMap moves it with
			// Respawn.
			_customer = new Customer.Customer(_customerSprite, _customerSpriteSize,_auraSprite,_cHead, _screenSize / 2, _pS,soundBank, _fTextCollection);
            _customer.SetVulnerability(_customerHP, true, true);
			_customer.AddParticleSystem(_customerPFactory);
            
            // When the customer is removed the level ends in defeat (see _customer_OnRemoval).
            _customer.OnRemoval += new GameObject.RemoveDelegate(_customer_OnRemoval);
            #endregion

            #region Spikes

            _spikeSprite = Content.Load<Texture2D>("Hazzards/Spikes");
            // From here on, each hazard, enemy and collectable collection except grenades takes
            // _customer, so it has to be built above.
            _spikeCollection = new SpikeCollection(_spikeSprite, _spikeSpriteSize, _pS, _customer, soundBank);

            #endregion

            #region Flames

            _flameSprite = Content.Load<Texture2D>("Hazzards/Flames");
            _flameCollection = new FlameCollection(_flameSprite, _flameSpriteSize, _pS, _customer, soundBank);

            #endregion

            #region Enemies

            #region Stuff reused for enemies
			// These two instances are shared: both are added to the tractor factory and again to
			// the chainsaw factory.
			ParticleSystem boltParticles = new ParticleSystem(20, 20, 0.1f, 0.2f, 40, 100, 0, (float)Math.PI * 2, 3, 6, 1, _bolts);
			ParticleSystem nutParticles = new ParticleSystem(20, 20, 0.1f, 0.2f, 40, 100, 0, (float)Math.PI * 2, 3, 6, 1, _nuts);
            #endregion

            #region Tractors
            _tractorPFactory.ParticleSystem.Add(boltParticles);
			_tractorPFactory.ParticleSystem.Add(nutParticles);

            // Keys are the enum names from ToString, so map type strings must match "Left",
            // "Right" or "Stationary" exactly, including case.
            _enemyState.Add(EnemyState.Left.ToString(), EnemyState.Left);
            _enemyState.Add(EnemyState.Right.ToString(), EnemyState.Right);
            _enemyState.Add(EnemyState.Stationary.ToString(), EnemyState.Stationary);

            _tractorSprite = Content.Load<Texture2D>("Enemies/tractor");
            _tractorCollection = new TractorCollection(_tractorSprite, _tractorSpriteSize, _mechExplosion, _mechExplosionSpriteSize, _tractorPFactory, _pS, soundBank, _customer, _fTextCollection);

            #endregion

            #region Manager

            _managerSprite = Content.Load<Texture2D>("Enemies/Manager");
            _managerGoreSprites[0] = Content.Load<Texture2D>("Enemies/ManagerGore/FAMGoreBtm");
            _managerGoreSprites[1] = Content.Load<Texture2D>("Enemies/ManagerGore/FAMGoreGib");
            _managerGoreSprites[2] = Content.Load<Texture2D>("Enemies/ManagerGore/FAMGoreHead");
            _managerGoreSprites[3] = Content.Load<Texture2D>("Enemies/ManagerGore/FAMGoreMid");
            ParticleSystem[] managerParticleSystems = new ParticleSystem[4];
            managerParticleSystems[0] = new ParticleSystem(1, 1, 0.15f, 0.15f, 200, 200, -(float)Math.PI / 2, (float)Math.PI / 4, 5, 10, 0.2f, _managerGoreSprites[0]);
            managerParticleSystems[1] = new ParticleSystem(2, 2, 0.15f, 0.15f, 200, 200, -(float)Math.PI / 2, (float)Math.PI / 4, 5, 10, 0.2f, _managerGoreSprites[1]);
            managerParticleSystems[2] = new ParticleSystem(1, 1, 0.15f, 0.15f, 200, 200, -(float)Math.PI / 2, (float)Math.PI / 4, 5, 10, 0.2f, _managerGoreSprites[2]);
            managerParticleSystems[3] = new ParticleSystem(1, 1, 0.15f, 0.15f, 200, 200, -(float)Math.PI / 2, (float)Math.PI / 4, 5, 10, 0.2f, _managerGoreSprites[3]);
			// These are the same blood particle systems given to the customer, followed by the
			// four manager gore systems.
			_managerPFactory.ParticleSystem.Add(pS1);
			_managerPFactory.ParticleSystem.Add(pS2);
            _managerPFactory.ParticleSystem.AddRange(managerParticleSystems);
			_managerCollection = new ManagerCollection(_managerSprite, _managerSpriteSize, _managerPFactory, _pS, soundBank, _customer, _fTextCollection);

            #endregion

            #region Chainsaw

            _chainsawSprite = Content.Load<Texture2D>("Enemies/Chainsaw");
            ParticleSystem[] chainsawParticleSystems = new ParticleSystem[4];
            _chainsawGoreSprites[0] = Content.Load<Texture2D>("Enemies/ChainsawGore/GoreArmL");
            _chainsawGoreSprites[1] = Content.Load<Texture2D>("Enemies/ChainsawGore/GoreArmR");
            _chainsawGoreSprites[2] = Content.Load<Texture2D>("Enemies/ChainsawGore/GoreBottom");
            _chainsawGoreSprites[3] = Content.Load<Texture2D>("Enemies/ChainsawGore/GoreTop");
            // One system per chainsaw gore texture, all with the same settings.
            for (int i = 0; i < 4; i++) {
                chainsawParticleSystems[i] = new ParticleSystem(1, 1, 0.4f, 0.4f, 200, 200, -(float)Math.PI / 2, (float)Math.PI / 4, 5, 10, 0.2f, _chainsawGoreSprites[i]);
            }
            _chainsawPFactory.ParticleSystem.AddRange(chainsawParticleSystems);
			_chainsawPFactory.ParticleSystem.Add(boltParticles);
			_chainsawPFactory.ParticleSystem.Add(nutParticles);
            // The chainsaw factory ends up with four gore systems, the shared bolts and nuts, and
            // the customer's pS2 blood, seven in all.
            _chainsawPFactory.ParticleSystem.Add(pS2);
			_chainsawCollection = new ChainsawCollection(_chainsawSprite,_chainsawSpriteSize, _mechExplosion, _mechExplosionSpriteSize, _chainsawPFactory, _pS, soundBank, _customer, _fTextCollection);

			#endregion
            #endregion

            #region Hazzards

            #region TNT
            _tntSprite = Content.Load<Texture2D>("Hazzards/TNT");
            // Uses _explosionSprite, which is loaded in the grenade region above this line.
            _tntCollection = new TNTCollection(_tntSprite, _tntSpriteSize, _explosionSprite,_explosionSpriteSize, _pS, _customer, soundBank);
            _tntCollection.OnExplosion += new TNTCollection.ExplosionDelegate(_tntCollection_OnExplosion);
            #endregion

            #endregion

            #region grenade AI
            _grenadeSprite = Content.Load<Texture2D>("Grenade/GrenadeAnimSpr");
            // The grenade collection is given no customer; it receives the object list in Update
            // instead.
            _grenadeCollection = new GrenadeCollection(_grenadeSprite, _grenadeSpriteSize, _explosionSprite, _explosionSpriteSize, _pS, soundBank);

            _grenadeCollection.OnExplosion += new GrenadeCollection.ExplosionDelegate(_grenadeCollection_OnExplosion);
            #endregion
            
            #region Items

            #region Invincibilities
            _invSprite = Content.Load<Texture2D>("Items/InvicAnmSpr");
            _invCollection = new InvincibilityCollection(_invSprite, _invSpriteSize, _pS, _customer, soundBank, _fTextCollection);
            #endregion

            #region Medkits
            _medkitSprite = Content.Load<Texture2D>("Items/MedKitAnmSpr");
            _medkitCollection = new MedkitCollection(_medkitSprite, _medkitSpriteSize, _pS, _customer, soundBank, _fTextCollection);
            #endregion

            #region Juices
            _juiceSprite = Content.Load<Texture2D>("Items/SidJuiceAS");
            _juiceCollection = new JuiceCollection(_juiceSprite, _juiceSpriteSize, _pS, _customer, soundBank, _fTextCollection);
            #endregion

            #region Feathers
            _featherSprite = Content.Load<Texture2D>("Items/FeatherAnmSpr");
            _featherCollection = new FeatherCollection(_featherSprite, _featherSpriteSize, _pS, _customer, soundBank, _fTextCollection);
            _featherCollection._OnCollision += new FeatherCollection.CollisionDelegate(_featherCollection__OnCollision);
            #endregion

            #region Teddyies
            _teddySprite = Content.Load<Texture2D>("Items/TeddyBear");
            _teddyCollection = new TeddyBearCollection(_teddySprite,  _pS, _customer, soundBank);

            _teddyCollection._OnCollision += new TeddyBearCollection.CollisionDelegate(_teddyCollection__OnCollision);
            #endregion

            #region ScoreItems
            // Four entries: Drink 100, HotDog 300, Pizza 500, Cat 1000. sIt is refilled before
            // each Add.
            sIt._score = 100;
            sIt._sprite = Content.Load<Texture2D>("Items/Drink");
            _scoreItems.Add("Drink", sIt);

            sIt._score = 300;
            sIt._sprite = Content.Load<Texture2D>("Items/HotDog");
            _scoreItems.Add("HotDog", sIt);

            sIt._score = 500;
            sIt._sprite = Content.Load<Texture2D>("Items/Pizza"); 
            _scoreItems.Add("Pizza", sIt);

            sIt._score = 1000;
            sIt._sprite = Content.Load<Texture2D>("Items/Cat");
            _scoreItems.Add("Cat", sIt);

            // Gets the whole score item table; LoadMap later passes each map item's type string to
            // its Add.
            _scoreItemCollection = new ScoreItemCollection(_pS, _customer, _scoreItems,soundBank,_fTextCollection);

            #endregion 
            #endregion
        }

        private void _tntCollection_OnExplosion(TNTCollection sender)
        {
            // TNT and grenade explosions both shake the camera with 10 as the first argument; TNT
            // passes 25 as the second, grenades 5.
            _camera.ScreenShake(10,25);
        }

        void _grenadeCollection_OnExplosion(GrenadeCollection sender)
        {
            _camera.ScreenShake(10, 5);
        }

        void _customer_OnRemoval(GameObject sender)
        {
            // Removes the body first, then switches to Defeat. After that, Draw skips the customer
            // and Update stops camera tracking, except for any remaining trackingTimeout.
            _customer.RemoveBody();
            _gameState = GameStates.Defeat;
            OnGameStateChange(this, _gameState);
        }

        void _teddyCollection__OnCollision(TeddyBearCollection sender)
        {
            // A teddy bear pickup ends the level with Victory; _gameState itself is left as it
            // was.
            OnGameStateChange(this, GameStates.Victory);
        }

        void _featherCollection__OnCollision(FeatherCollection sender)
        {
            // Gravity stays off until Update's counter reaches _zeroGravityTimerMax. A second
            // feather while it is off only sets the flag again and does not reset the counter.
            _pS.Gravity = Vector2.Zero;
            _zeroGravity = true;
        }

        /// <summary>
        /// Passes the sound flag to the customer and to each item, enemy, grenade, flame and TNT
        /// collection. Spikes, tiles and the border get no call.
        /// </summary>
        public void Sound(bool On) {
            _featherCollection.SoundOn(On);
            _invCollection.SoundOn(On);
            _juiceCollection.SoundOn(On);
            _medkitCollection.SoundOn(On);
            _scoreItemCollection.SoundOn(On);
            _teddyCollection.SoundOn(On);
            _customer.SoundOn(On);
            _chainsawCollection.SoundOn(On);
            _managerCollection.SoundOn(On);
            _tractorCollection.SoundOn(On);
            _grenadeCollection.SoundOn(On);
            _flameCollection.SoundOn(On);
            _tntCollection.SoundOn(On);
        }

        /// <summary>
        /// Replaces the current level with the map's content. Every collection is emptied before it
        /// is refilled, so objects from the previous level never carry over.
        /// </summary>
        public void LoadMap(mapStruct ms) {
            _borderSize = new Vector2(ms.border.Width, ms.border.Height);
            // The old border is cleaned up before the new one is built on the same simulator.
            _border.CleanUp();
            _border = new Border(_borderSize, _wallSprite, _pS, _screenSize, _GraphicsDevice);

            _tileCollection.Clear();
            foreach (tileStruct t in ms.tiles) {
                // t.type selects both the texture and the tile kind; any value other than 0 or 1
                // throws IndexOutOfRangeException.
                _tileCollection.AddTile(new Rectangle(t.X,t.Y,t.Width,t.Height),_tileSprites[t.type],t.type);
            }

            // The customer object is reused rather than rebuilt, so every collection keeps its
            // reference to it.
            _customer.Respawn(ms.customer.X, ms.customer.Y, ms.customer.hp);
            OnUpdateGrenadeCount(this, ms.customer.grenadesCount);

            _grenadeCollection.RemoveAll();
            // GRENADE is the only optional key. Every other key below is read with the dictionary
            // indexer, which throws KeyNotFoundException when the map lacks it.
            if (ms.gameObjects.ContainsKey("GRENADE")) {
                foreach (ObjectStruct t in ms.gameObjects["GRENADE"]) {
                    // The type holds two integers joined by '-'. For example, "3000-500" gives
                    // timer1 3000 and timer2 500. Without a '-' the timers[1] read throws, and
                    // non-numeric parts make int.Parse throw.
                    string[] timers = t.type.Split('-');
                    int timer1 = int.Parse(timers[0]), 
                        timer2 = int.Parse(timers[1]);


                    _grenadeCollection.Add(new Vector2(t.X, t.Y), timer1, timer2);
                }
            }

            _tntCollection.RemoveAll();
            foreach (ObjectStruct t in ms.gameObjects["TNT"]) {
                _tntCollection.Add(new Vector2(t.X, t.Y));
            }

            _flameCollection.RemoveAll();
            foreach (ObjectStruct t in ms.gameObjects["FLAME"]) {
                _flameCollection.Add(new Vector2(t.X, t.Y));
            }

            _spikeCollection.RemoveAll();
            foreach (ObjectStruct t in ms.gameObjects["SPIKE"]) {
                // Spikes are the only hazard whose map type string is passed on to Add.
                _spikeCollection.Add(new Vector2(t.X, t.Y),t.type);
            }

            _invCollection.RemoveAll();
            foreach (ObjectStruct t in ms.gameObjects["INVINCIBILITY"]) {
                _invCollection.Add(new Vector2(t.X, t.Y));
            }

            _medkitCollection.RemoveAll();
            foreach (ObjectStruct t in ms.gameObjects["MEDKIT"]) {
                _medkitCollection.Add(new Vector2(t.X, t.Y));
            }

            _juiceCollection.RemoveAll();
            foreach (ObjectStruct t in ms.gameObjects["JUICE"]) {
                _juiceCollection.Add(new Vector2(t.X, t.Y));
            }

            _featherCollection.RemoveAll();
            foreach (ObjectStruct t in ms.gameObjects["FEATHER"]) {
                _featherCollection.Add(new Vector2(t.X, t.Y));
            }

            _teddyCollection.RemoveAll();
            foreach (ObjectStruct t in ms.gameObjects["TEDDY"]) {
                _teddyCollection.Add(new Vector2(t.X, t.Y));
            }

            _scoreItemCollection.RemoveAll();
            foreach (ObjectStruct t in ms.gameObjects["SCOREITEM"]) {
                // The type string is passed on with the position and true; the names it can refer
                // to are the keys of the _scoreItems table given at construction.
                _scoreItemCollection.Add(new Vector2(t.X, t.Y), t.type, true);
            }

            _chainsawCollection.RemoveAll();
            foreach (ObjectStruct t in ms.gameObjects["CHAINSAW"]) {
                // Looks up the state in _enemyState; a type other than Left, Right or Stationary
                // throws KeyNotFoundException. The tractor and manager loops below use the same
                // lookup.
                _chainsawCollection.Add(new Vector2(t.X, t.Y), _enemyState[t.type]);
            }

            _tractorCollection.RemoveAll();
            foreach (ObjectStruct t in ms.gameObjects["TRACTOR"]) {
                _tractorCollection.Add(new Vector2(t.X, t.Y), _enemyState[t.type]);
            }

            _managerCollection.RemoveAll();
            foreach (ObjectStruct t in ms.gameObjects["MANAGER"]) {
                _managerCollection.Add(new Vector2(t.X, t.Y), _enemyState[t.type]);
            }


            // Restarts the 1000 ms window during which the camera follows the customer regardless
            // of movement.
            trackingTimeout = 1000;
            _camera.Position = _customer.Position;
            _camera.Zoom = 1;
            // Horizontal limits run from 0 to the border width. Vertically the level extends
            // upward from the screen: with a 600-pixel screen and a 1500-pixel border, Min Y is
            // -900 and Max Y is 600.
            _camera.MaxPosition = new Vector2(_borderSize.X, _screenSize.Y);
            _camera.MinPosition = new Vector2(0, _screenSize.Y - _borderSize.Y);
            _gameState = GameStates.InGame;
            // Clears any zero-gravity effect left from the previous level and restores normal
            // gravity.
            _zeroGravityTimer = 0;
            _zeroGravity = false;
            _pS.Gravity = _defaultGravity;
            OnLevelLoad(ms.timer);
            // Floating text from the last level is cleared before the level name is shown at the
            // customer's spawn point.
            _fTextCollection.Clear();
            _fTextCollection.AddText(_customer.Position, ms.levelName, Color.DarkSlateBlue, 2f, 10000);
        }   

        /// <summary>
        /// Objects that grenades, TNT and flames act on: the customer, the TNT and flames
        /// themselves, and all three enemy kinds. Rebuilt as a new list on each call.
        /// </summary>
        public List<GameObject> Collection() {
            List<GameObject> objectCollection = new List<GameObject>();

            objectCollection.Add(_customer.getPtr());
            objectCollection.AddRange(_tntCollection.getCollection());
            objectCollection.AddRange(_flameCollection.getCollection());
            objectCollection.AddRange(_managerCollection.getCollection());
            objectCollection.AddRange(_tractorCollection.getCollection());
            objectCollection.AddRange(_chainsawCollection.getCollection());

            return objectCollection;
        }

        /// <summary>
        /// The smaller set passed to enemies: the customer, TNT and flames only, with no other
        /// enemies.
        /// </summary>
        List<GameObject> EnemyCollisionCollection() {
            List<GameObject> objectCollection = new List<GameObject>();

            objectCollection.Add(_customer.getPtr());
            objectCollection.AddRange(_tntCollection.getCollection());
            objectCollection.AddRange(_flameCollection.getCollection());

            return objectCollection;
        }

        /// <summary>
        /// Call order sets layering: border and tiles at the back, then collectables, customer,
        /// hazards, enemies, flames and grenades, with floating text on top.
        /// </summary>
        public void Draw(SpriteBatch batch) {

            _border.Draw(batch);
            _tileCollection.Draw(batch);

            _scoreItemCollection.Draw(batch);
            _invCollection.Draw(batch);
            _juiceCollection.Draw(batch);
            _medkitCollection.Draw(batch);
            _featherCollection.Draw(batch);
            _teddyCollection.Draw(batch);

            // After defeat the customer's body is gone, so it is not drawn.
            if (_gameState != GameStates.Defeat) {
                _customer.Draw(batch);
            }

            _tntCollection.Draw(batch);
            _spikeCollection.Draw(batch);
            _managerCollection.Draw(batch);
            _chainsawCollection.Draw(batch);
            _tractorCollection.Draw(batch);
            _flameCollection.Draw(batch);
            _grenadeCollection.Draw(batch);

            _fTextCollection.Draw(batch);
        }

        /// <summary>
        /// Runs one frame. Writes hp and score into playerSettings, may spend a grenade from it,
        /// and passes active through to the grenade collection.
        /// </summary>
        public void Update(GameTime time, ref bool active, ref PlayerSettings playerSettings, Vector2 cursorPosition) {

            // Both lists are built before physics is stepped, so any object removed later in this
            // call still appears in them until the next call.
            List<GameObject> ObjectCollection = Collection();
            List<GameObject> EnemyCollection = EnemyCollisionCollection();

            // Converts the frame's Milliseconds component to seconds; a 16 ms frame steps the
            // simulator by 0.016.
            _pS.Update(time.ElapsedGameTime.Milliseconds*0.001f);

            if (_zeroGravity) {
                if (_zeroGravityTimer < _zeroGravityTimerMax) {
                    // Counts Update calls, so how long zero gravity lasts depends on the frame
                    // rate.
                    _zeroGravityTimer++;
                }
                else {
                    _zeroGravityTimer = 0;
                    _zeroGravity = false;
                    _pS.Gravity = _defaultGravity;
                }
            }

            _customer.Update(time);

            // active is passed by reference so the grenade collection can change the caller's
            // flag.
            _grenadeCollection.Update(time, ref active, ObjectCollection);

            _tntCollection.Update(time, ObjectCollection);
            _spikeCollection.Update(time);
            _flameCollection.Update(time, ObjectCollection);

            _tractorCollection.Update(time, EnemyCollection);
            _managerCollection.Update(time, EnemyCollection);
            _chainsawCollection.Update(time, EnemyCollection);

            _invCollection.Update(time);
            _medkitCollection.Update(time);
            _scoreItemCollection.Update(time);
            _featherCollection.Update(time);
            _teddyCollection.Update(time);
            _juiceCollection.Update(time);
            _fTextCollection.Update(time);

            // The customer's current hp percentage and score are copied into the caller's settings
            // every frame.
            playerSettings.hp = _customer.getHPPercent();
            playerSettings.score = _customer.getScore();

            // The inverse camera matrix turns the cursor's screen position into a world position,
            // so a grenade lands where the cursor points whatever the pan or zoom.
            Vector2 cCursorPosition = Vector2.Transform(cursorPosition, Matrix.Invert(_camera.CameraMatrix));

            // While the customer moves and the game is not lost, or while the load-time timeout is
            // still running, the camera follows the customer's body; otherwise it stops tracking.
            // For example, at about 16 ms a frame the 1000 ms timeout lasts around 63 frames.
            Boolean shouldTrack = (_customer.getBody().Moves && _gameState != GameStates.Defeat);
            if (shouldTrack || trackingTimeout > 0) {
                _camera.TrackingBody = _customer.getBody();
                if (trackingTimeout > 0) {
                    trackingTimeout -= time.ElapsedGameTime.Milliseconds;
                }
            }
            else {
                _camera.TrackingBody = null;
            }

            // A grenade is thrown only on a fresh A press, with at least one grenade left and a
            // living customer; the count is reduced through the ref parameter.
            if (_input.IsNewPress(Buttons.A) && playerSettings.GrenadeCount > 0 && _customer.isAlive())
            {
                _grenadeCollection.AddGrenade(cCursorPosition);
                playerSettings.GrenadeCount = playerSettings.GrenadeCount - 1;
            }
        }
    }
}
