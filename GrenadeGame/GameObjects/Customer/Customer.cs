/*
 * Models a customer as a physics body drawn from a horizontal strip of six frames, with a score,
 * short invincibility and "juiced" periods, and an impaled state. The constructor builds the body,
 * registers animations and hooks the base class's damage, death and removal events to the handlers
 * here. Those handlers spawn particles, add throttled floating text through the shared
 * FTextCollection and play cues chosen by the type of the damaging object. Update ticks every
 * timer, picks the animation and state, then defers to the base. Respawn resets the body and
 * per-life state so one instance can be reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics;
using GrenadeGame.GameObjects;
using GrenadeGame.GameObjects.FloatingText;
using GrenadeGame.Graphics;

namespace GrenadeGame.GameObjects.Customer
{
    class Customer : GameObject
    {
        Texture2D _auraSprite;
        Texture2D _head;

        bool isStuck;
        /// <summary>
        /// _immunityTmr counts Update calls while _stuckImmune is set; once it reaches
        /// _immunityTmrMax (10 calls) both are cleared.
        /// </summary>
        int _immunityTmr, _immunityTmrMax = 10;
        bool _stuckImmune;

        /// <summary>
        /// _invTmr and _juiceTmr drop by one per Update call rather than per millisecond, so 2000
        /// means 2000 frames.
        /// </summary>
        int _invTmr, _invTmrMax = 2000;

        /// <summary>
        /// These two delays are in milliseconds and stop the same floating text from being added
        /// every frame.
        /// </summary>
        int _impTextDelay, _dmgTextDelay;
        int _juiceTmr, _juiceTmrMax = 2000;

        bool _isJuiced;
        int _score;
        SoundBank _soundBank;
        Cue _dmgSound;
        List<Cue> _impaleSounds = new List<Cue>();
        int _curImpaleSound;
        List<Cue> _burnSounds = new List<Cue>();
        int _curBurnSound;
        CustomerState myState;
        FTextCollection _fText;

        public Customer(Texture2D sprite, Vector2 spriteSize, Texture2D auraSprite, Texture2D head, Vector2 position, PhysicsSimulator pS, SoundBank soundBank, FTextCollection fText)
            : base(new AnimatingSprite(sprite), spriteSize, new Rectangle((int)position.X, (int)position.Y, (int)spriteSize.X, (int)spriteSize.Y), pS)
        {
            _fText = fText;
            _soundBank = soundBank;
            _head = head;
            _score = 0;

            _auraSprite = auraSprite;
            
            AddBody(false);
            _geom.CollisionCategories = CollisionCategory.Cat5;
            // Customers use category 5 and collide with everything except category 4.
            _geom.CollidesWith = CollisionCategory.All & ~CollisionCategory.Cat4;

            int _aWidth = (int)spriteSize.X;
            int _aHeight = (int)spriteSize.Y;

            // Every frame is the full sprite size and the fourth argument steps by one frame
            // width, so with 64-pixel frames "Juiced" starts at x = 320.
            Animation _aHappy = new Animation(_aWidth, _aHeight, 1, 0, 0, 1);
            Animation _aFlying = new Animation(_aWidth, _aHeight, 1, _aWidth, 0, 1);
            Animation _aDead = new Animation(_aWidth, _aHeight, 1, _aWidth * 2, 0, 1);
            Animation _aBurnt = new Animation(_aWidth, _aHeight, 1, _aWidth * 3, 0, 1);
            Animation _aHead = new Animation(_aWidth, _aHeight, 1, _aWidth * 4, 0, 1);
            Animation _aJuiced = new Animation(_aWidth, _aHeight, 1, _aWidth * 5, 0, 1);

            _aSprite.Animations.Add("Happy", _aHappy);
            _aSprite.Animations.Add("Flying", _aFlying);
            _aSprite.Animations.Add("Dead", _aDead);
            _aSprite.Animations.Add("Burnt", _aBurnt);
            _aSprite.Animations.Add("Head", _aHead);
            _aSprite.Animations.Add("Juiced", _aJuiced);

            _aSprite.CurrentAnimation = "Happy";
            _aSprite.StartAnimation();

            // All damage, death and removal reactions run through these base-class events rather
            // than through overrides.
            OnDeath += new DeathDelegate(Customer_OnDeath);
            OnDamage += new DamageDelegate(Customer_OnDamage);
            OnRemoval += new RemoveDelegate(Customer_OnRemoval);

            // Each list is indexed by _curImpaleSound or _curBurnSound, which start at 0, so the
            // lists must never be empty.
            _impaleSounds.Add(_soundBank.GetCue("Cimpale1"));
            _impaleSounds.Add(_soundBank.GetCue("Cimpale2"));

            _burnSounds.Add(_soundBank.GetCue("CFlame1"));
            _burnSounds.Add(_soundBank.GetCue("CFlame2"));

            _dmgSound = _soundBank.GetCue("Ouch");
        }

        void Customer_OnRemoval(GameObject sender)
        {
            
        }


        public void Respawn(int X, int Y, int hp)
        {
            // The body is rebuilt rather than reset, so collision settings must be applied again
            // afterwards.
            RemoveBody();
            AddBody(false);
            
            _geom.CollisionCategories = CollisionCategory.Cat5;
            // After a respawn, category 3 is also excluded, which the constructor does not do.
            _geom.CollidesWith = CollisionCategory.All & ~CollisionCategory.Cat3 & ~CollisionCategory.Cat4;  
            
            // Clearing the particle factory removes gibs left over from the previous death.
            _pFactory.Clear();

            Position = new Vector2(X, Y);
            _hpMax = hp;
            _hp = hp;
            _isAlive = true;

            isStuck = false;
            _invTmr = 0;
            _juiceTmr = 0;
            _body.Rotation = 0.0f;
            _body.LinearVelocity = Vector2.Zero;
            _body.AngularVelocity = 0.0f;
            _score = 0;
        }

        void Customer_OnDamage(GameObject sender, GameObject source, int dmg)
        {
            Random rand = new Random();
            
            // Every hit emits 50 particles from emitter 0, even when the sound below is skipped.
            _pFactory.Activate(0, 50, Position, ref rand);

            int len;
            // Integer division sets the threshold: with _hpMax 100, 25 damage shows its text for
            // 2000 ms, while 20 damage shows it for 1000 ms.
            if (dmg > _hpMax / 5)
                len = 2000;
            else
                len = 1000;

            // Only one damage label appears per 300 ms; hits in between still apply but show no
            // text.
            if (_dmgTextDelay <= 0)
            {
                _fText.AddText(Position, "-" + dmg.ToString() + "hp", Color.DarkRed, 1.0f, len);
                _dmgTextDelay = 300;
            }

            // When _isPlaying is false only the sounds are skipped; the particles and text above
            // have already been produced.
            if (!_isPlaying) return;

            if (source.GetType() == typeof(GrenadeGame.GameObjects.Hazzards.Spikes.Spike))
            {
                // A new impale sound starts only after the current one ends, so repeated spike
                // hits don't stack audio.
                if (!_impaleSounds[_curImpaleSound].IsPlaying)
                {
                    _curImpaleSound = rand.Next(0, _impaleSounds.Count);
                    // An XNA Cue can be played only once, so a fresh instance is fetched by name
                    // before each play.
                    _impaleSounds[_curImpaleSound] = _soundBank.GetCue(_impaleSounds[_curImpaleSound].Name);
                    _impaleSounds[_curImpaleSound].Play();
                }
            }
            else if (source.GetType() == typeof(GrenadeGame.GameObjects.Hazzards.Flames.Flame))
            {
                if (!_burnSounds[_curBurnSound].IsPlaying)
                {
                    _curBurnSound = rand.Next(0, _burnSounds.Count);
                    _burnSounds[_curBurnSound] = _soundBank.GetCue(_burnSounds[_curBurnSound].Name);
                    _burnSounds[_curBurnSound].Play();
                }
            }
            else
            {
                if (!_dmgSound.IsPlaying)
                {
                    _dmgSound = _soundBank.GetCue(_dmgSound.Name);
                    _dmgSound.Play();
                }
            }
        }

        void Customer_OnDeath(GameObject sender, GameObject source)
        {
            Random rand = new Random();

            // The state is set first so that getState reports Dead whichever branch follows.
            myState = CustomerState.Dead;

            // An impale cue started while the customer was stuck is cut off so it doesn't overlap
            // the death sound.
            if (_impaleSounds[_curImpaleSound].IsPlaying)
                _impaleSounds[_curImpaleSound].Stop(AudioStopOptions.Immediate);

            if (source.GetType() == typeof(GrenadeGame.GameObjects.Hazzards.Flames.Flame))
            {
                _aSprite.CurrentAnimation = "Burnt";

                if (_isPlaying)
                    _soundBank.PlayCue("Death-burn");
            }
            else
            {
                if(_isPlaying)
                    _soundBank.PlayCue("Death-gib");
                
                _aSprite.CurrentAnimation = "Head";
                
                // The spin is random in [0, 20) and is kept for the tumbling head.
                _body.AngularVelocity = (float)rand.NextDouble() * 20;
                
                _pFactory.Clear();
                // Emitter 1 gets a burst of 150 particles; emitters 2 to 4 each release one piece
                // carrying part of the body's momentum.
                for (int i = 1; i <= 4; i++)
                {
                    if (i != 1)
                    {
                        _pFactory.Activate(i, 1, Position, ref rand);

                        // With a linear velocity of (500, -400), each piece gets an extra (10,
                        // -5).
                        _pFactory.AddVelocity(new Vector2(_body.LinearVelocity.X / 50, _body.LinearVelocity.Y / 80));
                    }
                    else
                    {
                        _pFactory.Activate(i, 150, Position, ref rand);
                    }
                }

                // The upward kick is applied after the pieces are spawned, so they take the
                // velocity from before the kick.
                _body.LinearVelocity.Y -= 300.0f;
            }
        }

        /// <summary>
        /// Also sets _isVulnerable to false, which makes Draw show the aura until Update counts
        /// _invTmr down to zero.
        /// </summary>
        public void setInvincibility()
        {
            _invTmr = _invTmrMax;
            _isVulnerable = false;
        }

        /// <summary>
        /// Juice always includes invincibility, and both timers start at 2000 frames, so they
        /// normally end together.
        /// </summary>
        public void setJuice()
        {
            setInvincibility();
            _juiceTmr = _juiceTmrMax;
            _isJuiced = true;
        }

        public void Heal()
        {
            _hp = _hpMax;
        }

        #region Score
        public void AddScore(int score)
        {
            _score += score;
        }

        public int getScore()
        {
            return _score;
        }
        #endregion

        public bool Stuck
        {
            get { return isStuck; }
            set { 
                isStuck = value;
                
                // Releasing starts a short immunity window (see _immunityTmr), which StuckImmune
                // exposes, and gives gravity back to the body.
                if (!isStuck)
                {
                    if (_impaleSounds[_curImpaleSound].IsPlaying)
                        _impaleSounds[_curImpaleSound].Stop(AudioStopOptions.Immediate);

                    _stuckImmune = true;
                    _body.IgnoreGravity = false;
                }
                else
                {
                    // The impale label is limited to once per 1000 ms, so repeated sticking shows
                    // it only once.
                    if (_impTextDelay <= 0)
                    {
                        _fText.AddText(Position, "Imapaled!", Color.Orange, 1.0f, 2000);
                        _impTextDelay = 1000;
                    }

                    // Zeroing velocity and ignoring gravity hold the body where it was impaled.
                    _body.LinearVelocity = Vector2.Zero;
                    _body.IgnoreGravity = true;
                }
            }
        }

        public bool StuckImmune()
        {
            return _stuckImmune;
        }

        public void Update(GameTime time)
        {
            if (_impTextDelay > 0) _impTextDelay -= time.ElapsedGameTime.Milliseconds;
            if (_dmgTextDelay > 0) _dmgTextDelay -= time.ElapsedGameTime.Milliseconds;

            // The branches are checked in order: movement takes priority over juice or being
            // stuck. A dead customer matches none, so it keeps the animation set by the death
            // handler.
            if (_body.Moves && _isAlive && !_isJuiced)
            {
                this.myState = CustomerState.Flying;
                _aSprite.CurrentAnimation = "Flying";
            }
            else if (_isAlive && !isStuck && !_isJuiced)
            {
                myState = CustomerState.Happy;
                _aSprite.CurrentAnimation = "Happy";
            }
            else if (_isAlive && isStuck)
            {
                myState = CustomerState.Stuck;
                // While stuck, the "Dead" frame is shown but the state is Stuck.
                _aSprite.CurrentAnimation = "Dead";
            }
            else if (_isAlive && _isJuiced)
            {
                // This branch changes only the animation; myState keeps its previous value.
                _aSprite.CurrentAnimation = "Juiced";
            }

            if (_stuckImmune && _immunityTmr < _immunityTmrMax)
                _immunityTmr++;
            else
            {
                _stuckImmune = false;
                _immunityTmr = 0;
            }

            // When the count hits zero, or juice was never set, the flag and timer are both reset
            // on the same call.
            if (_isJuiced && _juiceTmr > 0)
                _juiceTmr--;
            else
            {
                _isJuiced = false;
                _juiceTmr = 0;
            }
                // _isVulnerable is set back to true on any call where _invTmr is zero, so
                // setInvincibility has to set both values.
                if (!_isVulnerable && _invTmr > 0)
                    _invTmr--;
                else
                {
                    
                        _isVulnerable = true;
                        _invTmr = 0;
                    
                }
            base.Update(time);
        }

        public void Draw(SpriteBatch batch)
        {
            if (!_isVulnerable)
            {
                // The aura is drawn at twice its texture size, with its centre as origin so it
                // sits on the centre of the bounding box, before the customer's own sprite.
                batch.Draw(_auraSprite, new Rectangle(_boundingBox.Center.X, _boundingBox.Center.Y, _auraSprite.Width * 2, _auraSprite.Height * 2), new Rectangle(0, 0, _auraSprite.Width, _auraSprite.Height), Color.White, 0.0f, new Vector2(_auraSprite.Width / 2, _auraSprite.Height / 2), SpriteEffects.None, 0.5f);
            }
            base.Draw(batch);
        }

        public bool isInvincible()
        {
            return !_isVulnerable;
        }

        public bool isJuiced()
        {
            return _isJuiced;
        }

        public CustomerState getState()
        {
            return myState;
        }
    }
}
