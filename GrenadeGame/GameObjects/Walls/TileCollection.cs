/*
 * Keeps the level's wall tiles: each added rectangle is snapped outward to a grid the size of the
 * given sprite and becomes a physics-backed Tile. recs and tiles are parallel lists, so every add,
 * delete and clear changes both at the same index.
 */
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using GrenadeGame.Camera;

namespace GrenadeGame.GameObjects.Walls
{
    class TileCollection : GameObjectCollection
    {
        private Texture2D[] _sprites;
        private GraphicsDevice _gD;
        private List<Tile> tiles = new List<Tile>();
        private List<Rectangle> recs = new List<Rectangle>();
        public TileCollection(Texture2D[] sprite, PhysicsSimulator pS, GraphicsDevice gD)
            : base(sprite[0], pS)
        {
            _gD = gD;
            _sprites = sprite;
        }
        /// <summary>
        /// Only _sprite's size sets the grid; the texture drawn comes from _sprites[_type].
        /// </summary>
        public void AddTile(Rectangle _rec, Texture2D _sprite, int _type)
        {
            // Exact multiples lose one cell here because the rounding below always adds one: with
            // 32-pixel cells, 64 becomes 32, then 32+32-0 = 64, while 50 gives 50+32-18 = 64.
            if (_rec.Width % _sprite.Width == 0 && _rec.Width > 0)
            {
                _rec.Width = _rec.Width - _sprite.Width;
            }
            if (_rec.Height % _sprite.Height == 0 && _rec.Height > 0)
            {
                _rec.Height = _rec.Height - _sprite.Height;
            }
            Rectangle newRect = new Rectangle(
                _rec.X - _rec.X % _sprite.Width,
                _rec.Y - _rec.Y % _sprite.Height,
                _rec.Width + _sprite.Width - _rec.Width % _sprite.Width,
                _rec.Height + _sprite.Height - _rec.Height % _sprite.Height);

            // C# remainder keeps the sign, so X = -10 first snaps to 0; stepping back a cell gives
            // -32, the cell that holds -10.
            if (_rec.X < 0 && _rec.X % _sprite.Width != 0) newRect.X = newRect.X - _sprite.Width;
            if (_rec.Y < 0 && _rec.Y % _sprite.Height != 0) newRect.Y = newRect.Y - _sprite.Height;

            // Zero or negative sizes can round to nothing, e.g. -40 gives -40+32+8 = 0, so fall
            // back to one cell.
            if (newRect.Width <= 0) newRect.Width = _sprite.Width;
            if (newRect.Height <= 0) newRect.Height = _sprite.Height;

            
            recs.Add(newRect);
            Tile newTile = new Tile(_sprites[_type], new Vector2(newRect.X, newRect.Y), new Vector2(newRect.Width, newRect.Height), _type, _pS, _gD);
            tiles.Add(newTile);
        }
        public void DeleteTile(Rectangle _rec)
        {
            for (int i = 0; i < recs.Count; i++)
            {
                // Removes tiles whose center lies inside _rec, edges included; i-- rechecks the
                // item that shifted into slot i.
                if (recs[i].Center.X >= _rec.X && recs[i].Center.X <= _rec.X + _rec.Width)
                    if (recs[i].Center.Y >= _rec.Y && recs[i].Center.Y <= _rec.Y + _rec.Height)
                    {
                        recs.RemoveAt(i);
                        tiles[i].RemoveBody();
                        tiles.RemoveAt(i);
                        i--;
                    }
            }
        }
        public void Clear()
        {
            while (recs.Count > 0)
            {
                tiles[0].RemoveBody();
                tiles.RemoveAt(0);
                recs.RemoveAt(0);
            }
        }
        // Draw
        public void Draw(SpriteBatch batch)
        {
            foreach (Tile tile in tiles)
            {
                tile.Draw(batch);
            }
        }
        public int getCount()
        {
            return recs.Count;
        }
        public Rectangle[] getRectangles()
        {
            return recs.ToArray();
        }
        public int getType(int i)
        {
            return tiles[i].getType();
        }
    }
}
