/*
 * Numbers the mouse buttons 0 to 4 with explicit values, so each button maps to a fixed integer
 * when cast or used as an index.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Dynamics;

namespace GrenadeGame.Camera
{
    public enum MouseButtons
    {
        LeftButton = 0,
        MiddleButton = 1,
        RightButton = 2,
        ExtraButton1 = 3,
        ExtraButton2 = 4
    };
}
