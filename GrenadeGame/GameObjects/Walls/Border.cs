/*
 * Frames the playing area of _size with four static tiles: a left wall, a right wall, a lower
 * strip and an upper strip. Each tile is drawn from a large rectangle in gfxRec, but collides with
 * a smaller rectangle in bodyRec one sprite thick, so the art runs off screen while the physics
 * edge stays tight. CreateBorder computes all eight rectangles, and then FillTiles turns them into
 * tiles. CleanUp removes every tile body from the simulator.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using GrenadeGame.GameObjects;
using GrenadeGame.GameObjects.Walls;

namespace GrenadeGame.GameObjects.Walls
{
    class Border
    {
        private Rectangle[] gfxRec = new Rectangle[4];
        private Rectangle[] bodyRec = new Rectangle[4];
        private Vector2 _size;
        private Vector2 _screenSize;
        private Texture2D _sprite;
        private PhysicsSimulator _pS;
        private GraphicsDevice _gD;
        private List<Tile> tiles = new List<Tile>( );

        public Border( Vector2 size, Texture2D sprite, PhysicsSimulator pS, Vector2 screenSize, GraphicsDevice gD )
        {
            _gD = gD;
            _sprite = sprite;
            _size = size;
            _pS = pS;
            _screenSize = screenSize;
            CreateBorder( );
            FillTiles( );
        }

        public void CleanUp( )
        {
            while ( tiles.Count > 0 )
            {
                tiles[0].RemoveBody( );
                tiles.RemoveAt( 0 );
            }
        }
        private void CreateBorder( )
        {
            // gap is how far the screen height exceeds 600. Subtracting it from the strips' Y
            // keeps the lower strip's top at 600 - 1.5 × sprite height. For an 800 × 720 screen
            // and a 40-pixel sprite, gap is 120 and the top lands at 540.
            int gap = (int)_screenSize.Y - 600;
            // Left wall art starts one full screen width left of 0 and ends at sprite.Width, the
            // same right edge as its body. Vertically it runs from -_size.Y down to 2 × screen
            // height.
            gfxRec[0] = new Rectangle(
                  -( (int)_screenSize.X ), (int)_screenSize.Y - (int)_size.Y - (int)_screenSize.Y,
                  _sprite.Width + (int)_screenSize.X, (int)_size.Y + (int)( _screenSize.Y * 2 ) );

            // Lower strip art spans between the walls and reaches a screen height plus two sprite
            // heights downward, filling the area below the floor line.
            gfxRec[1] = new Rectangle(
                  _sprite.Width, 
                  (int)_screenSize.Y - _sprite.Height*3/2 - gap,
                  (int)_size.X - _sprite.Width*2, (int)_screenSize.Y + _sprite.Height*2  );

            gfxRec[2] = new Rectangle(
                  (int)_size.X - _sprite.Width, (int)_screenSize.Y - (int)_size.Y - (int)_screenSize.Y,
                  _sprite.Width + (int)_screenSize.X, (int)_size.Y + (int)( _screenSize.Y * 2 ) );

            // Upper strip art is a screen height tall, starting a full screen height above the
            // upper body.
            gfxRec[3] = new Rectangle(
                  _sprite.Width, 
                  (int)_screenSize.Y - (int)_size.Y - (int)_screenSize.Y - gap,
                  (int)_size.X - _sprite.Width*2, (int)_screenSize.Y );

            // Wall bodies are exactly one sprite wide and share the art's vertical extent.
            bodyRec[0] = new Rectangle(
                  0, (int)_screenSize.Y - (int)_size.Y - (int)_screenSize.Y,
                  _sprite.Width, (int)_size.Y + (int)( _screenSize.Y * 2 ) );

            bodyRec[1] = new Rectangle(
                  _sprite.Width, 
                  (int)_screenSize.Y - _sprite.Height*3/2 - gap,
                  (int)_size.X - _sprite.Width*2, _sprite.Height );

            bodyRec[2] = new Rectangle(
                  (int)_size.X - _sprite.Width, (int)_screenSize.Y - (int)_size.Y - (int)_screenSize.Y,
                  _sprite.Width, (int)_size.Y + (int)( _screenSize.Y * 2 ) );

            // The upper body's top sits at 600 - _size.Y - sprite height, so the space between the
            // two strips depends on _size.Y.
            bodyRec[3] = new Rectangle(
                  _sprite.Width, 
                  (int)_screenSize.Y - (int)_size.Y - _sprite.Height - gap,
                  (int)_size.X - _sprite.Width*2, _sprite.Height );
        }

        private void FillTiles( )
        {
            // Clearing first means a repeated fill does not leave earlier tile bodies in the
            // simulator.
            CleanUp( );
            for ( int i = 0; i < 4; i++ )
            {
                Tile tile = new Tile( _sprite, new Vector2( gfxRec[i].X, gfxRec[i].Y ),
                    new Vector2( gfxRec[i].Width, gfxRec[i].Height ), 0, _pS, _gD );
                // The tile is created with the drawn rectangle and then given the narrower physics
                // rectangle for the same index.
                tile.AdjustBody( bodyRec[i] );
                tiles.Add( tile );
            }
        }

        public void Draw( SpriteBatch batch )
        {
            foreach ( Tile tile in tiles )
            {
                tile.Draw( batch );
            }
        }


        public Vector2 getSize()
        {
            return _size;
        }

    }
}
