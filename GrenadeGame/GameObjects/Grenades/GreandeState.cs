/*
 * Lists the two grenade states, waiting and checka, in the enum GreandeState with underlying
 * values 0 and 1. The type name is spelled this way wherever it is used.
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
using GrenadeGame.GameObjects.Collectables.Invincibilities;
using GrenadeGame.GameObjects.Collectables.Feathers;
using GrenadeGame.GameObjects.Collectables.Juices;
using GrenadeGame.GameObjects.Customer;

namespace GrenadeGame.GameObjects.Grenades
{
    public enum GreandeState
    {
        waiting,
        checka
    }
}
