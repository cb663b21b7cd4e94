/*
 * Holds the shared resources that object collections hand to each object they create: physics
 * simulator, sprite, sprite size, customer, sound bank and a sound flag. Each constructor overload
 * fills a different subset of these and leaves the rest at their defaults. A subclass must
 * therefore use an overload that sets every field its object constructors later read.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using GrenadeGame.GameObjects.Customer;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics;
namespace GrenadeGame.GameObjects
{
    class GameObjectCollection
    {
        protected PhysicsSimulator _pS;
        protected Texture2D _sprite;
        protected Vector2 _spriteSize;
        protected Customer.Customer _customer;
        protected SoundBank _soundBank;
        /// <summary>
        /// Starts true and is changed only through SoundOn. Subclasses such as the flame collection
        /// pass it on to each of their objects during update.
        /// </summary>
        protected bool _isPlaying = true;

        public GameObjectCollection(Texture2D sprite, Vector2 spriteSize, PhysicsSimulator pS, SoundBank soundBank)
        {
            _soundBank = soundBank;
            _sprite = sprite;
            _spriteSize = spriteSize;
            _pS = pS;
        }
        public GameObjectCollection(Texture2D sprite, Vector2 spriteSize, PhysicsSimulator pS, Customer.Customer customer, SoundBank soundBank)
        {
            _soundBank = soundBank;
            _sprite = sprite;
            _spriteSize = spriteSize;
            _pS = pS;
            _customer = customer;
        }
        public GameObjectCollection(Texture2D sprite, PhysicsSimulator pS)
        {
            _sprite = sprite;
            _pS = pS;
        }
        public GameObjectCollection(Texture2D sprite, PhysicsSimulator pS, Customer.Customer customer, SoundBank soundBank)
        {
            _soundBank = soundBank;
            _sprite = sprite;
            _pS = pS;
            _customer = customer;
        }
        public GameObjectCollection( PhysicsSimulator pS, Customer.Customer customer, SoundBank soundBank)
        {
            _soundBank = soundBank;
            _pS = pS;
            _customer = customer;
        }
        public void SoundOn(bool isPlaying)
        {
            _isPlaying = isPlaying;
        }

    }
}
