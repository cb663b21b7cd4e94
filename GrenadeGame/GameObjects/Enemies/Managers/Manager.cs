/*
 * An enemy that walks its platform with a left and a right animation, starts with 20 hp and can be
 * pushed by grenades. Touching the customer costs the customer one point per collision callback,
 * unless the customer is juiced, in which case the manager takes damage equal to its whole hp and
 * dies. On death it plays a gore cue when sound is on and passes its score of 1000 to Burst.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using GrenadeGame.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;

namespace GrenadeGame.GameObjects.Enemies.Managers
{
    /// <summary>
    /// The floor manager: patrols its platform and slaps the customer it meets.
    /// </summary>
    class Manager : Enemy
    {
        private int _damage = 1;
        private int _score = 1000;

        public Manager(float velocity, EnemyState myState, Texture2D sprite, Vector2 spriteSize, Vector2 position, PhysicsSimulator pS, Customer.Customer customer, SoundBank soundBank)
            : base(velocity, myState, sprite, spriteSize, position, pS, soundBank, customer)
        {
            int width = (int)spriteSize.X;
            int height = (int)spriteSize.Y;
            Animation left = new Animation(width * 3, height, 3, width * 3, 0, 10);
            Animation right = new Animation(width * 3, height, 3, 0, 0, 10);

            _aSprite.Animations.Add("Left", left);
            _aSprite.Animations.Add("Right", right);
            _aSprite.CurrentAnimation = "Left";
            _aSprite.StartAnimation();

            SetVulnerability(20, true, true);
            _geom.OnCollision += new CollisionEventHandler(OnCollision);
            OnDeath += new DeathDelegate(Manager_OnDeath);
        }

        private void Manager_OnDeath(GameObject sender, GameObject source)
        {
            if (_isPlaying)
            {
                _soundBank.PlayCue("Death-gib");
            }
            Burst(_score);
        }

        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            GameObject go = null;
            if (CheckCollision(geom1, geom2, ref go) && go.isAlive() && go is Customer.Customer)
            {
                if (((Customer.Customer)go).isJuiced())
                {
                    // Damage equal to the current hp drops it to 0 and raises OnDeath; returning
                    // false tells the simulator to skip this contact, so the customer is not
                    // pushed back.
                    Damage(getHP(), go);
                    return false;
                }
                go.Damage(_damage, this);
            }
            return true;
        }

        public void Update(GameTime time, List<GameObject> ignoreCollisionList, List<Geom> ignoreCollisionListGeom)
        {
            // The animation is picked from the state before the base update runs, so the frame
            // shown this update matches the walking direction.
            _aSprite.CurrentAnimation = _myState == EnemyState.Right ? "Right" : "Left";
            base.Update(time, ignoreCollisionList, ignoreCollisionListGeom);
        }
    }
}
