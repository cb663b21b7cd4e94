/*
 * Keeps the live score pickups for a level. Add builds each item from a named ScoreItemType, which
 * supplies its sprite and score, and subscribes to its collision event. On pickup, the handler
 * plays a sound only while _isPlaying is set, detaches itself, removes the item's body and list
 * entry, and spawns floating text showing the score. Delete and RemoveAll clear items by area or
 * all at once, removing each physics body before its list entry. The index getters are meant to be
 * walked from 0 to getCount() - 1.
 */
using System.Collections.Generic;
using FarseerGames.FarseerPhysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GrenadeGame.GameObjects.Customer;
using Microsoft.Xna.Framework.Audio;
using GrenadeGame.GameObjects.FloatingText;

namespace GrenadeGame.GameObjects.Collectables.ScoreItems
{
    class ScoreItemCollection : GameObjectCollection
    {
        private Dictionary<string, ScoreItemType> _itemTypes;
        private List<ScoreItem> scoreItems = new List<ScoreItem>( );
        private FTextCollection _fText;

        public ScoreItemCollection( PhysicsSimulator pS, Customer.Customer customer, 
            Dictionary<string, ScoreItemType> itemTypes, SoundBank soundBank, FTextCollection fText ) : base( pS, customer, soundBank )
        {
            _itemTypes = itemTypes;
            _fText = fText;
        }

        /// <summary>
        /// name must be a key of _itemTypes, or the dictionary indexer throws KeyNotFoundException.
        /// The item's sprite and score both come from that entry.
        /// </summary>
        public void Add( Vector2 _position, string name, bool isStatic )
        {
            ScoreItem newItem = new ScoreItem( _itemTypes[name]._sprite, _position, _pS, _customer, _itemTypes[name]._score, name, isStatic );
            newItem._OnCollision += scoreItem__OnCollision;
            scoreItems.Add( newItem );
        }

        public void Delete( Rectangle _rec )
        {
            // Count is read again on every pass because items are removed inside the loop.
            for ( int i = 0; i < scoreItems.Count; i++ )
            {
                if ( scoreItems[i].getBoundingBox( ).Intersects( _rec ) )
                {
                    scoreItems[i].RemoveBody( );
                    scoreItems.RemoveAt( i );
                    // RemoveAt shifts the next item into slot i, so i steps back to test that item
                    // instead of skipping it.
                    i--;
                }
            }
        }

        public void RemoveAll()
        {
            while ( scoreItems.Count > 0 )
            {
                scoreItems[0].RemoveBody( );
                scoreItems.RemoveAt( 0 );
            }
        }

        /// <summary>
        /// The item sends its own score. A score of 250, for example, shows "250 points!" at the
        /// spot where it was collected.
        /// </summary>
        private void scoreItem__OnCollision( ScoreItem sender, Vector2 position, int score )
        {
            if ( _isPlaying )
            {
                _soundBank.PlayCue( "ItemPickup" );
            }
            // Detaching before removal means this collection no longer handles the item's
            // collision event.
            sender._OnCollision -= scoreItem__OnCollision;
            sender.RemoveBody( );
            // Removal is by reference, so only the item that sent the event leaves the list.
            scoreItems.Remove( sender );
            _fText.AddText( position, score.ToString() + " points!", Color.Blue, 1.0f, 2000 );
        }

        public void Update( GameTime time )
        {
            for ( int i = 0; i < scoreItems.Count; i++ )
            {
                scoreItems[i].Update( time );
            }
        }

        public void Draw( SpriteBatch batch )
        {
            foreach ( ScoreItem item in scoreItems )
            {
                item.Draw( batch );
            }
        }

        public int getCount()
        {
            return scoreItems.Count;
        }
        public Vector2 getPosition(int i)
        {
            return scoreItems[i].Position;
        }

        public string getType( int i )
        {
            return scoreItems[i].getType( );
        }
    }
}
