/*
 * Walks the menus from the intro with Play's virtual pad: the intro slides, the main menu's exit
 * dialog and marketplace entry, the tutorial slides, credits, options and the first tutorial
 * level. Each Play.Run starts a fresh Game1, and every check reads private menu and UI fields by
 * dotted path. Where a transition must finish before a state is read, a Seconds(1.2) follows the
 * menu change.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.MENU;
using Xunit;

namespace GrenadeGame.Tests
{
    public class MenuTests
    {
        [Fact]
        public void TheIntroFadesIntoTheTitleSlideWhichWaitsForStart()
        {
            Play.Run(play =>
            {
                // The first intro must give way to the second within five seconds, and the second
                // must then hold for twenty more seconds until Start is pressed.
                object[] intros = play.Get<object[]>("_menuCollection._intros");
                Assert.Same(intros[0], play.Get<object>("_menuCollection._currentIntro"));
                play.Seconds(5);
                Assert.Same(intros[1], play.Get<object>("_menuCollection._currentIntro"));
                play.Seconds(20);
                Assert.Equal(MenuStates.Intro, play.Menu);
                Assert.Same(intros[1], play.Get<object>("_menuCollection._currentIntro"));
                play.Press(Buttons.Start);
                Assert.Equal(MenuStates.MainMenu, play.Menu);
            });

            // This run presses Start at 3.5 seconds, while the first intro is still showing, and
            // must also reach the main menu.
            Play.Run(play =>
            {
                play.Seconds(3.5);
                play.Press(Buttons.Start);
                play.Seconds(1);
                Assert.Equal(MenuStates.MainMenu, play.Menu);
            });
        }

        [Fact]
        public void TheMainMenuAsksBeforeExitingAndAnswersTheMarketplaceEntry()
        {
            Play.Run(play =>
            {
                play.Press(Buttons.Start);
                // B opens the exit dialog instead of exiting, and a second B closes it.
                play.Press(Buttons.B);
                Assert.True(play.Get<bool>("_menuCollection._mainMenu._returnDialog"));
                play.Press(Buttons.B);
                Assert.False(play.Get<bool>("_menuCollection._mainMenu._returnDialog"));

                // Console.Error is swapped for a StringWriter to catch the marketplace message and
                // is restored in finally, so a failed press cannot leave it redirected.
                StringWriter console = new StringWriter();
                TextWriter error = Console.Error;
                Console.SetError(console);
                try
                {
                    for (int i = 0; i < 6; i++) play.Press(Buttons.DPadDown);
                    Assert.Equal(6, play.Get<int>("_menuCollection._mainMenu._currentCurPos"));
                    play.Press(Buttons.A);
                }
                finally
                {
                    Console.SetError(error);
                }
                Assert.Contains("Please Login!", console.ToString());
                Assert.Equal(MenuStates.MainMenu, play.Menu);

                // Exiting must stay false until Yes answers the dialog, and one more frame must
                // run before it reads true.
                play.Press(Buttons.DPadUp);
                play.Press(Buttons.A);
                play.Press(Buttons.A);
                Assert.False(play.Exiting);
                play.Press(Buttons.A);
                play.Yes();
                play.Frames(1);
                Assert.True(play.Exiting);
            });
        }

        [Fact]
        public void TheTutorialSlidesWaitOnTheQuestionThenStartTheTutorialLevels()
        {
            Play.Run(play =>
            {
                play.Press(Buttons.Start);
                play.Choose(0);
                play.Seconds(1.2);
                Assert.Equal(MenuStates.Tutorial, play.Menu);
                for (int i = 0; i < 5; i++) play.Press(Buttons.A);
                while (play.Get<double>("_menuCollection._tutMenu._timeout") > play.Game.TargetElapsedTime.TotalMilliseconds) play.Frames(1);
                play.Press(Buttons.A);
                // Slide 6 is the question, and it must still be showing after ten seconds without
                // input.
                Assert.Equal(6, play.Get<int>("_menuCollection._tutMenu.currentFrame"));
                play.Seconds(10);
                Assert.Equal(6, play.Get<int>("_menuCollection._tutMenu.currentFrame"));
                play.Press(Buttons.B);
                play.Press(Buttons.A);
                play.Press(Buttons.A);
                play.Frames(1);
                Assert.Equal(GameStates.InGame, play.Get<GameStates>("_gameState"));
                Assert.True(play.Get<bool>("LCollection._isTutorial"));
            });
        }

        [Fact]
        public void CreditsScrollAndBReturns()
        {
            Play.Run(play =>
            {
                play.Press(Buttons.Start);
                // Choose counts presses down from wherever the cursor is, so item 4 relies on the
                // main menu opening with its cursor at the top.
                play.Choose(4);
                play.Seconds(1.2);
                Assert.Equal(MenuStates.Credits, play.Menu);
                int top = play.Get<int>("_menuCollection._credits.Y");
                play.Seconds(1);
                // The credits move upward, so their Y must drop within a second.
                Assert.True(play.Get<int>("_menuCollection._credits.Y") < top);
                play.Press(Buttons.B);
                play.Seconds(1.2);
                Assert.Equal(MenuStates.MainMenu, play.Menu);
            });
        }

        [Fact]
        public void OptionsReachTheSoundSwitches()
        {
            Play.Run(play =>
            {
                play.Press(Buttons.Start);
                play.Choose(3);
                play.Seconds(1.2);
                Assert.Equal(MenuStates.Options, play.Menu);

                // Turning effects off must also clear the sound flags held by the TNT collection
                // and the customer.
                play.Choose(1);
                Assert.False(play.Get<bool>("settings.FX"));
                Assert.False(play.Get<bool>("GOCollection._tntCollection._isPlaying"));
                Assert.False(play.Get<bool>("GOCollection._customer._isPlaying"));

                // The cursor stays where the last choice left it, so this Choose(1) lands one item
                // lower, and the two presses up return to the top item.
                play.Choose(1);
                Assert.Equal(new[] { "ThemeOfGoony" }, play.Get<System.Collections.Generic.List<string>>("_ambient._active"));
                play.Press(Buttons.DPadUp);
                play.Press(Buttons.DPadUp);
                play.Press(Buttons.A);
                Assert.Empty(play.Get<System.Collections.Generic.List<string>>("_ambient._active"));

                play.Press(Buttons.B);
                play.Seconds(1.2);
                Assert.Equal(MenuStates.MainMenu, play.Menu);
            });
        }
    
        [Fact]
        public void TutorialOneTalksShowsThePadAndWaitsForTheStickWhileTheAmbienceHolds()
        {
            Play.Run(play =>
            {
                // The ambient theme must be playing before the tutorial, and no ambient sound may
                // play while the character talks.
                Assert.Contains(play.Get<System.Collections.Generic.List<Audio.Sound>>("_ambient._sounds"), sound => sound.Name() == "ThemeOfGoony" && sound.IsPlaying());
                play.StartTutorial();
                play.Seconds(3.2);
                UIs.UI ui = play.Get<UIs.UI>("_UI");
                Assert.True(ui.IsTalking());
                Assert.Equal("1-P-HiGuys", play.Get<Microsoft.Xna.Framework.Audio.Cue>("_UI._talkCue").Name);
                Assert.DoesNotContain(play.Get<System.Collections.Generic.List<Audio.Sound>>("_ambient._sounds"), sound => sound.IsPlaying());

                // Event 2 starts the controller animation and must wait without input. Only a
                // two-frame push of the left stick to the right moves it on to event 3, which
                // switches the talk cue and stops the animation.
                play.Seconds(16);
                Assert.True(play.Get<bool>("_UI._controller._animating"));
                Assert.Equal(2, play.Get<int>("LCollection._curLevel._currentEvent"));
                play.Seconds(5);
                Assert.Equal(2, play.Get<int>("LCollection._curLevel._currentEvent"));
                play.Stick(0, 1);
                play.Frames(2);
                play.Stick(0, 0);
                Assert.Equal(3, play.Get<int>("LCollection._curLevel._currentEvent"));
                Assert.Equal("99-P-VeryGood", play.Get<Microsoft.Xna.Framework.Audio.Cue>("_UI._talkCue").Name);
                Assert.False(play.Get<bool>("_UI._controller._animating"));
            });
        }
    }
}
