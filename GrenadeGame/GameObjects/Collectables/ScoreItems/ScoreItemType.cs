/*
 * Pairs a pickup texture with the score it is worth, as a plain value type whose public fields are
 * copied on assignment.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using GrenadeGame.GameObjects.FloatingText;
using GrenadeGame.GameObjects.Customer;
using GrenadeGame.Graphics;

namespace GrenadeGame.GameObjects.Collectables.ScoreItems
{
    struct ScoreItemType
    {
        public Texture2D _sprite;
        public int _score;
    }
}
