/*
 * Starts the game and, if any exception escapes Game1, hands it to CrashDebugger and runs that
 * instead; both are disposed by their using blocks.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GrenadeGame
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // An exception thrown by the crash screen itself is not caught here.
            try
            {
                using (Game1 game = new Game1())
                {
                    game.Run();
                }
            }
            catch (Exception e)
            {
                using (CrashDebugger cd = new CrashDebugger(e))
                {
                    cd.Run();
                }
            }

        }
    }
}
