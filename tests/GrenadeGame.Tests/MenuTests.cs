using Microsoft.Xna.Framework.Input;
using GrenadeGame.MENU;
using Xunit;

namespace GrenadeGame.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartSkipsTheIntroToTheMainMenu()
        {
            Play.Run(play =>
            {
                Assert.Equal(MenuStates.Intro, play.Get<MenuStates>("_menuCollection._state"));
                play.Seconds(1);
                play.Press(Buttons.Start);
                Assert.Equal(MenuStates.MainMenu, play.Get<MenuStates>("_menuCollection._state"));
            });
        }
    }
}
