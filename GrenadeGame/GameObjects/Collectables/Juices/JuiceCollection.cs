/*
 * Manages the juice pickups on top of GameObjectCollection. Add creates each juice and subscribes
 * to its collision event. The handler then plays a cue if _isPlaying is set, unsubscribes, removes
 * the body, drops the juice from the list and shows floating text at its position. Delete and
 * RemoveAll take juices out without that feedback. Update and Draw forward to each remaining
 * juice.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using GrenadeGame.GameObjects.Customer;
using Microsoft.Xna.Framework.Audio;
using GrenadeGame.GameObjects.FloatingText;

namespace GrenadeGame.GameObjects.Collectables.Juices
{
    class JuiceCollection : GameObjectCollection
    {
        List<Juice> juices;
        FTextCollection _fText;
        public JuiceCollection(Texture2D sprite, Vector2 spriteSize, PhysicsSimulator pS, Customer.Customer customer, SoundBank soundBank, FTextCollection fText)
            : base(sprite,spriteSize, pS, customer, soundBank)
        {
            _fText = fText;
            juices = new List<Juice>();
        }
        public void Add(Vector2 _position)
        {
            Juice juice = new Juice(_sprite, _spriteSize, _position, _pS, _customer);
            // The handler attached here is what removes a collected juice from this list.
            juice._OnCollision+=new Juice.CollisionDelegate(juices__OnCollision);
            juices.Add(juice);
        }

        public void Delete(Rectangle _rec)
        {
            for (int i = 0; i < juices.Count; i++)
            {
                if (juices[i].getBoundingBox().Intersects(_rec))
                {
                    juices[i].RemoveBody();
                    juices.RemoveAt(i);
                    // Stepping back after RemoveAt makes the next pass check the item that slid
                    // into slot i, so two adjacent matches are both removed.
                    i--;
                }
            }
        }

        public void RemoveAll()
        {
            while (juices.Count > 0)
            {
                juices[0].RemoveBody();
                juices.RemoveAt(0);
            }
        }

        void juices__OnCollision(Juice sender,Vector2 position)
        {
            if (_isPlaying)
            {
                _soundBank.PlayCue("SidJuicePower");
            }
            // A delegate built from the same method and target compares equal, so this detaches
            // the earlier subscription; a later event from the same juice does not reach the
            // handler.
            sender._OnCollision -= new Juice.CollisionDelegate(juices__OnCollision);
            sender.RemoveBody();
            // Removing the juice here means Update, Draw and getCount no longer see it.
            juices.Remove(sender);
            _fText.AddText(position, "Sid's Juice!", Color.Yellow, 1f, 2000);
        }

        public void Update(GameTime time)
        {
            for (int i = 0; i < juices.Count; i++)
            {
                juices[i].Update(time);
            }
        }

        public void Draw(SpriteBatch batch)
        {
            foreach (Juice juice in juices)
            {
                juice.Draw(batch);
            }
        }

        public int getCount()
        {
            return juices.Count;
        }

        public Vector2 getPosition(int i)
        {
            return juices[i].Position;
        }
    }
}
