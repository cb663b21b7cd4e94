/*
 * Lists the three states of a child menu: Main, Return and Exit.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GrenadeGame.MENU.Child
{
    /////////////// MENU CHILD STATES /////////////////////////////////////////////
    public enum MenuState
    {
        Main,
        Return,
        Exit
    }
}
