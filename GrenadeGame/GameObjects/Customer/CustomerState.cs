/*
 * Names the four conditions the customer can be in, Happy, Flying, Stuck and Dead, with default
 * underlying values 0 to 3 in that order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using GrenadeGame.Graphics;
using GrenadeGame.GameObjects.FloatingText;
using GrenadeGame.GameObjects.Enemies;

namespace GrenadeGame.GameObjects.Customer
{
    public enum CustomerState
    {
        Happy,
        Flying,
        Stuck,
        Dead
    }
}
