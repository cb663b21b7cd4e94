/*
 * Maps logical gamer slots to controller indices through one shared static table that starts as a
 * one-to-one mapping. SetPlayerIndex rewrites a slot and GetPlayerIndex reads one, both indexing
 * by the enum's integer value, which must be between 0 and 3.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion
namespace GrenadeGame
{
    public static class LogicalGamer
    {
        private static readonly PlayerIndex[] playerIndices = new PlayerIndex[]
        {
            PlayerIndex.One,
            PlayerIndex.Two,
            PlayerIndex.Three,
            PlayerIndex.Four
        };

        public static PlayerIndex GetPlayerIndex(LogicalGamerIndex index)
        {
            return playerIndices[(int)index];
        }

        public static void SetPlayerIndex(LogicalGamerIndex gamerIndex, PlayerIndex playerIndex)
        {
            playerIndices[(int)gamerIndex] = playerIndex;
        }
    }
}
