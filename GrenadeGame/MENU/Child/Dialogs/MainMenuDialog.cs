/*
 * A Dialog that shows the back-to-main-menu question texture; the cursor, input and OnReturn
 * handling are Dialog's.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using GrenadeGame.Camera;

namespace GrenadeGame.MENU.Child.Dialogs
{
    /// <summary>
    /// "Back to the main menu?"
    /// </summary>
    class MainMenuDialog : Dialog
    {
        public MainMenuDialog(ContentManager Content, Vector2 screenSize, InputHelper input)
            : base(Content, screenSize, input, "MENU/Dialogs/MainMenuDialog")
        {
        }
    }
}
