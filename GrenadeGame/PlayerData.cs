/*
 * Marked Serializable, pairs a player's name with a score.
 */
using System;

namespace GrenadeGame
{
    [Serializable]
    public struct PlayerData
    {
        public string name;
        public int score;
    }
}
