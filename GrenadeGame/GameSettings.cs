/*
 * Gathers small shared types: the top-level game states, a player's score, hp, grenade count and
 * timer, and a four-way gamer index. It also holds a sprite-sheet animation description and the
 * four on/off option toggles.
 */
using System.Xml.Serialization;

namespace GrenadeGame
{
    public enum GameStates
    {
        InGame,
        Menu,
        Victory,
        Defeat,
        Pause,
        GameComplete,
    }

    public struct PlayerSettings
    {
        public int score, hp;
        public int GrenadeCount;
        public float timer;
    }

    public enum LogicalGamerIndex
    {
        One,
        Two,
        Three,
        Four,
    }

    public struct AnimationStruct
    {
        public int Width, Height, offsetX, offsetY, framerate, numberOfFrames;
        public Microsoft.Xna.Framework.Graphics.Texture2D sprite;
    }

    public struct OptionSettings
    {
        public bool FX;
        public bool Ambience;
        public bool Music;
        public bool GamePad;
    }
}
