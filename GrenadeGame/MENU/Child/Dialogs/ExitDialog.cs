/*
 * A Dialog that shows the exit question texture; the cursor and answer handling all come from
 * Dialog.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using GrenadeGame.Camera;

namespace GrenadeGame.MENU.Child.Dialogs
{
    /// <summary>
    /// "Exit the game?"
    /// </summary>
    class ExitDialog : Dialog
    {
        public ExitDialog(ContentManager Content, Vector2 screenSize, InputHelper input)
            : base(Content, screenSize, input, "MENU/Dialogs/ExitDialog")
        {
        }
    }
}
