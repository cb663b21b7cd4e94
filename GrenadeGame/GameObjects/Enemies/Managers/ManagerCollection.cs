/*
 * Holds the Manager enemies of a level. They share one sprite, one size and a velocity of 1. Each
 * new manager gets its own particle factory built from _pF, plus handlers for death, which shows
 * fixed "1000 points!" text, and for removal, which drops it from the list. Delete, Remove and
 * RemoveAll also detach both handlers and remove the body before dropping the entry. Update turns
 * the ignore objects into a geometry list once per call and hands both lists to every manager
 * together with the sound flag.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using GrenadeGame.Graphics;
using FarseerGames.FarseerPhysics;
using GrenadeGame.GameObjects.Enemies;
using GrenadeGame.GameObjects.Customer;
using GrenadeGame.GameObjects.FloatingText;
using Microsoft.Xna.Framework.Audio;
using FarseerGames.FarseerPhysics.Collisions;

namespace GrenadeGame.GameObjects.Enemies.Managers
{
    class ManagerCollection : GameObjectCollection
    {
        private float _velocity = 1f;
        private List<Manager> managers = new List<Manager>();
        private ParticleSystemFactory _pF;
        private FTextCollection _fText;

        public ManagerCollection( Texture2D sprite, Vector2 spriteSize, ParticleSystemFactory pF,
            PhysicsSimulator pS, SoundBank soundBank, Customer.Customer customer, FTextCollection fText  ): base(sprite,spriteSize,pS,soundBank)
        {
            _customer = customer;
            _fText = fText;
            _pF = pF;
        }
        
        public void Add( Vector2 position, EnemyState myState )
        {
            Manager newManager = new Manager( _velocity, myState, _sprite, _spriteSize, position,
                _pS, _customer, _soundBank ); 
            // A new ParticleSystemFactory is built from _pF for each manager rather than passing
            // _pF itself.
            newManager.AddParticleSystem( new ParticleSystemFactory( _pF ) );
            newManager.OnRemoval += manager_OnRemoval;
            newManager.OnDeath += manager_OnDeath;
            managers.Add( newManager );
        }

        /// <summary>
        /// The text is fixed at 1000 whatever the source of the death, and it appears at the
        /// manager's position.
        /// </summary>
        private void manager_OnDeath( GameObject sender, GameObject source )
        {
            _fText.AddText( sender.Position, "1000 points!", Color.Blue, 1.0f, 2000 );
        }

        /// <summary>
        /// The manager raises this event itself. The cast holds because these handlers are attached
        /// only to Manager objects in Add.
        /// </summary>
        private void manager_OnRemoval( GameObject sender )
        {
            sender.OnRemoval -= manager_OnRemoval;
            sender.OnDeath -= manager_OnDeath;
            managers.Remove( (Manager)sender );
        }

        /// <summary>
        /// Selects managers whose whole bounding box overlaps _rec at all. Remove below tests only
        /// the position point.
        /// </summary>
        public void Delete( Rectangle _rec )
        {
            for ( int i = 0; i < managers.Count; i++ )
            {
                if ( managers[i].getBoundingBox( ).Intersects( _rec ) )
                {
                    // Both handlers are detached before the body and list entry go, so this
                    // collection no longer handles events from the dropped manager.
                    managers[i].OnRemoval -= manager_OnRemoval;
                    managers[i].OnDeath -= manager_OnDeath;
                    managers[i].RemoveBody( );
                    managers.RemoveAt( i );
                    // Steps back because RemoveAt shifts the next manager into slot i.
                    i--;
                }
            }
        }

        /// <summary>
        /// Edges are inclusive. A rectangle at X 0 with Width 100 takes positions from 0 to 100 on
        /// that axis, while a box that merely overlaps it is left alone.
        /// </summary>
        public void Remove( Rectangle _rec )
        {
            for ( int i = 0; i < managers.Count; i++ )
            {
                if ( managers[i].Position.X >= _rec.X && managers[i].Position.X <= _rec.X + _rec.Width
                    && managers[i].Position.Y >= _rec.Y && managers[i].Position.Y <= _rec.Y + _rec.Height)
                {
                    managers[i].OnRemoval -= manager_OnRemoval;
                    managers[i].OnDeath -= manager_OnDeath;
                    managers[i].RemoveBody( );
                    managers.RemoveAt( i );
                    i--;
                }
            }
        }

        public void RemoveAll()
        {
            while ( managers.Count > 0 )
            {
                managers[0].OnRemoval -= manager_OnRemoval;
                managers[0].OnDeath -= manager_OnDeath;
                managers[0].RemoveBody( );
                managers.RemoveAt( 0 );
            }
        }

        public void Draw( SpriteBatch batch )
        {
            foreach ( Manager manager in managers )
            {
                manager.Draw( batch );
            }
        }

        public void Update( GameTime time, List<GameObject> ignoreCollisionList )
        {
            // The geometry list is built once per call, not once per manager, and both lists are
            // passed on in the same order.
            List<Geom> ignoreList = new List<Geom>();
            foreach ( GameObject obj in ignoreCollisionList )
            {
                ignoreList.Add( obj.getGeom( ) );
            }
            for ( int i = 0; i < managers.Count; i++ )
            {
                // The sound flag is pushed to each manager every frame, so a change to _isPlaying
                // reaches all of them on the next Update.
                managers[i].SoundOn( _isPlaying );
                managers[i].Update( time, ignoreCollisionList, ignoreList );
            }
        }

        /// <summary>
        /// Returns a new list of getPtr results. Adding to it or removing from it does not change
        /// the managers held here.
        /// </summary>
        public List<GameObject> getCollection()
        {
            List<GameObject> cCopy = new List<GameObject>( );
            foreach ( GameObject curManager in managers )
            {
                cCopy.Add( curManager.getPtr( ) );
            }
            return cCopy;
        }

        public int getCount()
        {
            return managers.Count;
        }
        public Vector2 getPosition(int i)
        {
            return managers[i].Position;
        }

        public string getFacing( int i )
        {
            // getFacing reports the manager's getState string.
            return managers[i].getState( );
        }
    }
}
