/*
 * A static wall block whose texture is built once at construction by repeating the sprite's pixels
 * to fill the tile size. It is drawn unscaled at its bounding box's top-left. AdjustBody swaps the
 * physics body and geometry for a static rectangle matching a given box. The texture is left
 * unchanged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;

namespace GrenadeGame.GameObjects.Walls
{
    class Tile : GameObject
    {
        private int _type;
        private Vector2 _size;
        private Texture2D _customTexture;
        private GraphicsDevice _gD;

        public Tile(Texture2D sprite, Vector2 position, Vector2 size, int type, PhysicsSimulator pS, GraphicsDevice gD)
            : base(sprite, new Rectangle((int)position.X, (int)position.Y, 
                                        (int)(size.X), (int)(size.Y)), pS)
        {
            _gD = gD;
            _type = type;
            _size = size;
            AddBody(true);
            // This must run after _gD and _size are set, because CreateTexture reads both.
            CreateTexture();
        }

        public void AdjustBody(Rectangle newBox)
        {
            // The old body is removed before a new one is made.
            RemoveBody();
            _body = BodyFactory.Instance.CreateRectangleBody(_pS, newBox.Width, newBox.Height, 1);
            // The rectangle body is positioned at its centre, so the box centre is used rather
            // than its corner.
            _body.Position = new Vector2(newBox.Center.X, newBox.Center.Y);
            _body.IsStatic = true;
            _body.Rotation = 0;
            _geom = GeomFactory.Instance.CreateRectangleGeom(_pS, _body, newBox.Width, newBox.Height);
            _geom.FrictionCoefficient = 5;
        }

        public void Draw(SpriteBatch batch)
        {
            // The texture already has the tile's size, so it is drawn without scaling.
            batch.Draw(_customTexture, new Vector2(_boundingBox.X, _boundingBox.Y), Color.White);
        }

        private void CreateTexture()
        {
            Texture2D tile = new Texture2D(_gD, (int)_size.X, (int)_size.Y, false, SurfaceFormat.Color);
            Color[] spritePixelData = new Color[_sprite.Height * _sprite.Width];
            // The length uses the untruncated product of the size components.
            Color[] tilePixels = new Color[(int)(_size.X * _size.Y)];
            // The whole sprite is read once; each tile pixel then indexes into this copy.
            _sprite.GetData<Color>(spritePixelData);
            for (int i = 0; i < _size.Y; i++)
            {
                for (int n = 0; n < _size.X; n++)
                {
                    // The modulo wraps both axes so the sprite repeats. With a 32×32 sprite, tile
                    // pixel (70,35) takes sprite pixel (6,3).
                    tilePixels[n + i * (int)_size.X] = spritePixelData[n % (_sprite.Width) + i % (_sprite.Height) * (_sprite.Width)];
                }
            }
            tile.SetData<Color>(tilePixels);
            _customTexture = tile;
        }

        public int getType()
        {
            // Returns the value given to the constructor.
            return _type;
        }
    }
}
