/*
 * Lists three enemy states, Left, Right and Stationary, which take the default underlying values
 * 0, 1 and 2.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using GrenadeGame.GameObjects.Customer;
using GrenadeGame.Graphics;
using GrenadeGame.GameObjects.Grenades;

namespace GrenadeGame.GameObjects.Enemies
{
    public enum EnemyState
    {
        Left,
        Right,
        Stationary
    }
}
