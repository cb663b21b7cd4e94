/*
 * An enemy tractor that shows a left or right three-frame animation according to its state. While
 * it touches things, it keeps an engine cue running. Its collision handler destroys any TNT it
 * touches, lets a juiced customer kill it outright and pass through, and otherwise restarts the
 * engine cue once it has ended. On death it stops the cue, removes its body, activates two entries
 * of _pFactory at its position and credits its score to the customer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using GrenadeGame.Graphics;
using GrenadeGame.Camera;
using Microsoft.Xna.Framework.Audio;
using GrenadeGame.GameObjects.Hazzards;
using GrenadeGame.GameObjects.Customer;
using FarseerGames.FarseerPhysics.Collisions;

namespace GrenadeGame.GameObjects.Enemies.Tractors
{
    class Tractor : Enemy
    {
        /// <summary>
        /// Engine cue. The collision handler replaces it with a fresh cue from the bank on each
        /// restart, since a finished cue is not replayed.
        /// </summary>
        Cue _cue;

        /// <summary>
        /// Points added to the customer's score when this tractor dies.
        /// </summary>
        int _score = 300;

        public Tractor(float velocity, EnemyState myState, Texture2D sprite, Vector2 spriteSize, Vector2 position, PhysicsSimulator pS, SoundBank soundBank, Customer.Customer customer)
            : base(velocity, myState, sprite, spriteSize, position, pS, soundBank, customer)
        {
            int width = (int)spriteSize.X;
            int height = (int)spriteSize.Y;

            Animation nLeft = new Animation(width * 3,height,3,width* 3,0, 10);
            Animation nRight = new Animation(width*3, height, 3, 0, 0, 10);

            _aSprite.Animations.Add("Left", nLeft);
            _aSprite.Animations.Add("Right", nRight);
            _aSprite.CurrentAnimation = "Left";
            _aSprite.StartAnimation();
            SetVulnerability(25, true, true);
            _geom.OnCollision += new CollisionEventHandler(OnCollision);
            OnDeath += new DeathDelegate(Tractor_OnDeath);
            OnDamage += new DamageDelegate(Tractor_OnDamage);

            _cue = _soundBank.GetCue("HarleyTractor");
        }
        
        void Tractor_OnDamage(GameObject sender, GameObject source, int dmg)
        {
        }

        void Tractor_OnDeath(GameObject sender, GameObject source)
        {
            // The cue is cut off immediately, so no engine sound outlasts the wreck.
            if (_cue.IsPlaying)
            {
                _cue.Stop(AudioStopOptions.Immediate);
            }
            sender.RemoveBody();
            // One Random is passed by reference to both activations, so they draw from a single
            // sequence.
            Random random = new Random();
            _pFactory.Activate(0, 1, sender.Position, ref random);
            _pFactory.Activate(1, 1, sender.Position, ref random);
            _customer.AddScore(_score);
        }

        bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            GameObject gO = null;
            if (CheckCollision(geom1, geom2, ref gO))
            {
                if(gO.GetType() == typeof(TNT))
                {
                    // TNT is dealt damage equal to its own remaining hit points.
                    gO.Damage(gO.getHP(),this);
                }
                // A juiced customer deals the tractor its full remaining hit points. Returning
                // false skips the contact response, so the customer is not pushed back.
                if (gO is Customer.Customer && ((Customer.Customer)gO).isJuiced())
                {
                    Damage(getHP(), gO);
                    return false;
                }

                // The cue restarts only while the tractor is alive, the previous cue has ended and
                // the inherited _isPlaying flag is set.
                if (_isAlive && !_cue.IsPlaying && _isPlaying)
                {
                    _cue = _soundBank.GetCue("HarleyTractor");
                    _cue.Play();
                }
            }
            return true;
        }

        public void Update(GameTime time, List<GameObject> ignoreCollisionList, List<Geom> ignoreCollisionListGeom)
        {
            // Any state other than Right shows the left animation.
            if (_myState == EnemyState.Right)
            {
                _aSprite.CurrentAnimation = "Right";
            }
            else
            {
                _aSprite.CurrentAnimation = "Left";
            }
            base.Update(time, ignoreCollisionList, ignoreCollisionListGeom);

        }
    }
}
