/*
 * Drives whole game runs through the Play helper by pressing buttons, choosing menu entries and
 * letting time pass, then reads private fields by dotted path to check the game and menu states.
 * Each test starts play inside Play.Run and steps through wins, failures, pausing, restarting and
 * returning to the main menu, with WinLevel as the shared way to finish a level. The tutorial test
 * points XNA_STORAGE_ROOT at a fresh temporary folder so that Rows can read the high score file
 * the run writes there.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.GameObjects;
using GrenadeGame.MENU;
using Xunit;

namespace GrenadeGame.Tests
{
    /// <summary>
    /// A run of levels: won, lost, paused, finished, and the high score it leaves.
    /// </summary>
    public class RunTests
    {
        /// <summary>
        /// Loads a fixed layout with a teddy position and lets 1.5 seconds pass; callers treat this
        /// as winning the level.
        /// </summary>
        private static void WinLevel(Play play)
        {
            play.Load("300:300:100:5", teddy: "275:480");
            play.Seconds(1.5);
        }

        [Fact]
        public void TheTeddyBearWinsAndContinueLoadsAnotherLevel()
        {
            Play.Run(play =>
            {
                play.StartPlaying();
                object first = play.Get<object>("LCollection._curLevel");
                WinLevel(play);
                Assert.Equal(MenuStates.LevelComplete, play.Menu);
                PlayerSettings level = play.Get<PlayerSettings>("playerSettings");
                // The total must equal the level score plus the whole seconds left, with at most
                // one point extra; for example, score 100 and timer 117.6 give 100 + 117 = 217, so
                // a total of 217 or 218 passes.
                Assert.InRange(play.Get<int>("TotalGameScore") - (level.score + (int)level.timer), 0, 1);

                play.Press(Buttons.A);
                Assert.Equal(GameStates.InGame, play.Get<GameStates>("_gameState"));
                // Continuing must build a new level object rather than reuse the one just won.
                Assert.NotSame(first, play.Get<object>("LCollection._curLevel"));

                WinLevel(play);
                // After a second win, menu entry 1 and a confirmation must bring the game back to
                // the main menu once 1.2 seconds have passed.
                play.Choose(1);
                play.Yes();
                play.Seconds(1.2);
                Assert.Equal(MenuStates.MainMenu, play.Menu);

                // Drives the level collection directly four times: each run clears the tutorial
                // flag, starts over with LoadLevel(false), advances with LoadLevel(true) until
                // IsComplete, and records the last level ID.
                Levels.LevelCollection levels = play.Get<Levels.LevelCollection>("LCollection");
                System.Collections.Generic.List<int> lastLevels = new System.Collections.Generic.List<int>();
                for (int run = 0; run < 4; run++)
                {
                    levels.IsTutorial = false;
                    levels.LoadLevel(false);
                    while (!levels.IsComplete) levels.LoadLevel(true);
                    lastLevels.Add(play.Get<int>("LCollection._curLevelID"));
                }
                // At least one run must end on an ID other than 19, so a sequence that ends on the
                // same level every time fails.
                Assert.NotEqual(new[] { 19, 19, 19, 19 }, lastLevels);
            });
        }

        [Fact]
        public void TimeOutOrDeathFailsTheLevelAndRetryReloadsIt()
        {
            Play.Run(play =>
            {
                play.StartPlaying();
                // A timer of 1 runs out within the 1.2 seconds that follow, and that must fail the
                // level.
                play.Load("300:510:100:5", timer: 1);
                play.Seconds(1.2);
                Assert.Equal(MenuStates.LevelFailed, play.Menu);

                play.Press(Buttons.A);
                Assert.Equal(GameStates.InGame, play.Get<GameStates>("_gameState"));
                // Retrying must reload the level with its timer back at 120, within 0.1.
                Assert.Equal(120, play.Get<PlayerSettings>("playerSettings").timer, 0.1);

                GameObject customer = play.Get<GameObject>("GOCollection._customer");
                // The customer deals 100 damage to itself; play must still be running one second
                // later and be failed four seconds after that, so this failure is shown after a
                // delay rather than at once.
                customer.Damage(100, customer);
                play.Seconds(1);
                Assert.Equal(GameStates.InGame, play.Get<GameStates>("_gameState"));
                play.Seconds(4);
                Assert.Equal(MenuStates.LevelFailed, play.Menu);
            });
        }

        [Fact]
        public void PauseReturnsVisitsOptionsRestartsAndLeavesForTheMainMenu()
        {
            Play.Run(play =>
            {
                play.StartPlaying();
                // Takes the first two ambient sounds, so the list needs at least two, and starts
                // both so that pausing has something to pause.
                Audio.SoundList ambient = play.Get<Audio.SoundList>("_ambient");
                Audio.Sound[] sounds = { play.Get<System.Collections.Generic.List<Audio.Sound>>("_ambient._sounds")[0], play.Get<System.Collections.Generic.List<Audio.Sound>>("_ambient._sounds")[1] };
                ambient.Play(0);
                ambient.Play(1);
                play.Press(Buttons.Start);
                Assert.All(sounds, sound => Assert.True(sound.IsPaused()));
                Assert.Equal(GameStates.Pause, play.Get<GameStates>("_gameState"));
                Assert.Equal(MenuStates.Pause, play.Menu);
                // This timer value must be unchanged after a second in the pause menu, which shows
                // the clock stops while paused.
                float timer = play.Get<PlayerSettings>("playerSettings").timer;
                play.Seconds(1);
                Assert.Equal(timer, play.Get<PlayerSettings>("playerSettings").timer);

                // Entry 2 opens Options, and B returns to the pause menu after the 1.2-second
                // transition.
                play.Choose(2);
                play.Seconds(1.2);
                Assert.Equal(MenuStates.Options, play.Menu);
                play.Press(Buttons.B);
                play.Seconds(1.2);
                Assert.Equal(MenuStates.Pause, play.Menu);

                // Two presses up and then A resume play, which must also unpause both sounds.
                play.Press(Buttons.DPadUp);
                play.Press(Buttons.DPadUp);
                play.Press(Buttons.A);
                Assert.Equal(GameStates.InGame, play.Get<GameStates>("_gameState"));
                Assert.All(sounds, sound => Assert.False(sound.IsPaused()));

                play.Seconds(2);
                play.Press(Buttons.Start);
                // Entry 1 restarts the level: play goes on, and the timer is back at 120 despite
                // the two seconds already spent.
                play.Choose(1);
                Assert.Equal(GameStates.InGame, play.Get<GameStates>("_gameState"));
                Assert.Equal(120, play.Get<PlayerSettings>("playerSettings").timer, 0.1);

                // Entry 2 and a confirmation leave for the main menu.
                play.Press(Buttons.Start);
                play.Choose(2);
                play.Yes();
                play.Seconds(1.2);
                Assert.Equal(MenuStates.MainMenu, play.Menu);
            });
        }

        [Fact]
        public void AFinishedTutorialShowsItsCompleteScreenThenTheNewHighScore()
        {
            // A fresh folder for each run keeps high score files from other runs out of this test.
            string storage = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", storage);
            try
            {
                Play.Run(play =>
                {
                    play.StartTutorial();
                    // Each of the six levels must start in game, be won and then continued with A;
                    // after the sixth, A leads to the game complete screen in tutorial mode
                    // instead of to another level.
                    for (int level = 0; level < 6; level++)
                    {
                        Assert.Equal(GameStates.InGame, play.Get<GameStates>("_gameState"));
                        WinLevel(play);
                        play.Press(Buttons.A);
                    }
                    Assert.Equal(MenuStates.GameComplete, play.Menu);
                    Assert.True(play.Get<bool>("_menuCollection._completeMenu._tutorial"));
                    // Kept so that the stored top row can be compared with it.
                    int total = play.Get<int>("TotalGameScore");

                    play.Press(Buttons.A);
                    play.Seconds(1.2);
                    Assert.Equal(MenuStates.HighScores, play.Menu);
                    // The written file must hold five rows: this total on top under the default
                    // player name, followed by four empty rows.
                    XElement[] rows = Rows(storage);
                    Assert.Equal(5, rows.Length);
                    Assert.Equal("SidMart Employee", (string)rows[0].Element("name"));
                    Assert.Equal(total, (int)rows[0].Element("score"));
                    Assert.All(rows[1..], row => Assert.Equal("Empty", (string)row.Element("name")));
                    Assert.Equal("SidMart Employee", play.Get<System.Collections.Generic.List<PlayerData>>("_menuCollection._hsMenu._topScore")[0].name);

                    play.Press(Buttons.B);
                    play.Seconds(1.2);
                    Assert.Equal(MenuStates.MainMenu, play.Menu);
                });
            }
            finally
            {
                // Cleared even when the run fails, so later tests don't inherit the temporary
                // folder.
                Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", null);
            }
        }

        /// <summary>
        /// Finds the score file anywhere under the folder, fails unless exactly one exists, and
        /// returns the root's child rows in file order.
        /// </summary>
        internal static XElement[] Rows(string storage)
        {
            string[] files = Directory.GetFiles(storage, "GoonyScores.xml", SearchOption.AllDirectories);
            return XDocument.Load(Assert.Single(files)).Root.Elements().ToArray();
        }
    }
}
