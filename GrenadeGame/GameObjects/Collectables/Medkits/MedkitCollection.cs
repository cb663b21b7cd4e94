/*
 * Keeps the medkit pickups now in the level, each built at a given position with the shared
 * sprite, physics simulator and customer from the base collection. Every medkit's collision event
 * is routed to one handler. That handler plays the pickup sound when sound is on, detaches the
 * medkit, drops its body and list entry, and shows floating "Medkit!" text at the reported
 * position. Delete and RemoveAll also release each physics body before dropping the list entry.
 * Update and Draw pass through to each remaining medkit.
 */
using System.Collections.Generic;
using FarseerGames.FarseerPhysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GrenadeGame.GameObjects.Customer;
using Microsoft.Xna.Framework.Audio;
using GrenadeGame.GameObjects.FloatingText;

namespace GrenadeGame.GameObjects.Collectables.Medkits
{
    class MedkitCollection : GameObjectCollection
    {
        List<Medkit> medkits = new List<Medkit>();
        /// <summary>
        /// Receives the "Medkit!" text shown at each pickup.
        /// </summary>
        FTextCollection _fText;


        public MedkitCollection(Texture2D sprite, Vector2 spriteSize, PhysicsSimulator pS, Customer.Customer customer, SoundBank soundBank, FTextCollection fText)
            : base(sprite, spriteSize, pS, customer, soundBank)
        {
            _fText = fText;
        }

        public void Add(Vector2 _position)
        {
            Medkit medkit_ = new Medkit(_sprite, _spriteSize, _position, _pS, _customer);
            // Routes this medkit's pickup to the shared handler below.
            medkit_._OnCollision += new Medkit.CollisionDelegate(medkit__OnCollision);
            medkits.Add(medkit_);
        }

        public void Delete(Rectangle _rec)
        {
            for (int i = 0; i < medkits.Count; i++)
            {
                if (medkits[i].getBoundingBox().Intersects(_rec))
                {
                    // The body goes before the list entry, since afterwards this collection holds
                    // no reference to the medkit.
                    medkits[i].RemoveBody();
                    medkits.RemoveAt(i);
                    // Steps back so the element shifted into slot i is also tested: removing index
                    // 2 of 5 moves the old index 3 into slot 2.
                    i--;
                }
            }
        }

        public void RemoveAll()
        {
            while (medkits.Count > 0)
            {
                medkits[0].RemoveBody();
                medkits.RemoveAt(0);
            }
        }

        void medkit__OnCollision(Medkit sender, Vector2 position)
        {
            if (_isPlaying)
            {
                _soundBank.PlayCue("ItemPickup");
            }

            // Unsubscribing stops a repeat collision report from this medkit from running the
            // removal a second time.
            sender._OnCollision -= medkit__OnCollision;

            sender.RemoveBody();
            medkits.Remove(sender);
            _fText.AddText(position, "Medkit!", Color.LightGreen, 1f, 2000);

        }

        public void Update(GameTime time)
        {
            for (int i = 0; i < medkits.Count; i++)
            {
                medkits[i].Update(time);
            }
        }

        public void Draw(SpriteBatch batch)
        {
            foreach (Medkit m in medkits)
            {
                m.Draw(batch);
            }
        }

        public int getCount()
        {
            return medkits.Count;
        }

        /// <summary>
        /// i must lie in 0 to getCount() - 1.
        /// </summary>
        public Vector2 getPosition(int i)
        {
            return medkits[i].Position;
        }
    }
}
