/*
 * Lists every screen the menu system can switch between, from the main menu and high scores to
 * pause and intro.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GrenadeGame.Camera;

namespace GrenadeGame.MENU
{
    // ENUMERATION OF ALL POSIBLE MENUS STATES  ///////////////////////////////////////////////////
    public enum MenuStates
    {
        MainMenu,
        HighScores,
        Tutorial,
        LevelComplete,
        LevelFailed,
        GameComplete,
        Options,
        Credits,
        Pause,
        Intro
    }
}
