/*
 * An enemy that hurts whatever it touches and plays a chainsaw sound during contact. It builds
 * Left and Right three-frame animations and picks one each update from its facing state, then runs
 * the Enemy update. Its collision handler deals one point of damage per contact. A juiced customer
 * instead kills the chainsaw at once. On death it stops the sound, plays a death sound when sound
 * is on and bursts with 100 points.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using GrenadeGame.Graphics;
using FarseerGames.FarseerPhysics;
using GrenadeGame.GameObjects.Customer;
using FarseerGames.FarseerPhysics.Collisions;

namespace GrenadeGame.GameObjects.Enemies.Chainsaws
{
    internal class Chainsaw : Enemy
    {  
        private int _damage = 1;
        private int _score = 100;

        private Cue _cue;

        public Chainsaw(float velocity, EnemyState myState, Texture2D sprite, Vector2 spriteSize, Vector2 position, PhysicsSimulator pS, SoundBank soundBank, Customer.Customer customer)
            : base(velocity, myState, sprite, spriteSize, position, pS, soundBank, customer)
        {
            int width = (int)spriteSize.X;
            int height = (int)spriteSize.Y;
            // Both animations have three frames and differ only in the fourth argument: width*3
            // for Left and 0 for Right.
            Animation left = new Animation(width * 3, height, 3, width * 3, 0, 10);
            Animation right = new Animation(width * 3, height, 3, 0, 0, 10);
            
            _aSprite.Animations.Add("Left", left);
            _aSprite.Animations.Add("Right", right);
            _aSprite.CurrentAnimation = "Left";
            _aSprite.StartAnimation();
            
            SetVulnerability(15, true, true);
            _geom.OnCollision += new CollisionEventHandler(OnCollision);
            OnDamage += new DamageDelegate(Chainsaw_OnDamage);
            OnDeath += new DeathDelegate(Chainsaw_OnDeath);
            // Fetching a cue here means _cue is never null when the collision or death handlers
            // read IsPlaying.
            _cue = _soundBank.GetCue("NewChainsaw");
        }

        private void Chainsaw_OnDeath(GameObject sender, GameObject source)
        {
            // The loop sound is cut at once so it does not outlive the chainsaw.
            if (_cue.IsPlaying)
            {
                _cue.Stop(AudioStopOptions.Immediate);
            }
            if (_isPlaying)
            {
                _soundBank.PlayCue("Chaindeath");
            }
            Burst(_score);
        }

        private void Chainsaw_OnDamage(GameObject sender, GameObject source, int dmg)
        {
        }

        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            GameObject go = null;
            // CheckCollision fills go through the ref argument; dead objects are ignored.
            if (CheckCollision(geom1, geom2, ref go) && go.isAlive())
            {
                if (!_cue.IsPlaying && _isPlaying)
                {
                    // An XACT cue that has stopped cannot be played again, so a fresh cue is
                    // fetched for each new contact sound.
                    _cue = _soundBank.GetCue("NewChainsaw");
                    _cue.Play();
                }
                go.Damage(_damage, this);
                // The exact type test means only a plain Customer, not a subclass, is checked for
                // the juiced state.
                if (go.GetType() == typeof(Customer.Customer))
                {
                    if (((Customer.Customer)go).isJuiced())
                    {
                        // Damage equal to the remaining HP kills the chainsaw, and false skips the
                        // contact response with the juiced customer.
                        Damage(getHP(), go);
                        return false;
                    }
                }
            }
            return true;
        }
        
        public void Update(GameTime time, List<GameObject> ignoreCollisionList, List<Geom> ignoreCollisionListGeom)
        {
            // The CurrentAnimation setter resets only when the name changes, so setting it on
            // every update does not restart the animation.
            if (_myState == EnemyState.Right)
                _aSprite.CurrentAnimation = "Right";
            else
                _aSprite.CurrentAnimation = "Left";

            base.Update(time, ignoreCollisionList, ignoreCollisionListGeom);
        }
    }
}
