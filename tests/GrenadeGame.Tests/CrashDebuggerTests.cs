/*
 * Drives a CrashDebugger built around an exception through Play's virtual pad, checking that held
 * D-pad buttons change its private scroll offsets and that Back makes the platform exit.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GrenadeGame.Tests
{
    public class CrashDebuggerTests
    {
        [Fact]
        public void TheCrashLogScrollsWithThePadAndBackExits()
        {
            Play.Run(() => new CrashDebugger(new InvalidOperationException("boom")), play =>
            {
                play.Hold(Buttons.DPadUp, true);
                play.Frames(10);
                play.Hold(Buttons.DPadUp, false);
                // Ten held frames must add up to exactly -20 here and -50 for the left scroll
                // below, so changing either scroll step breaks these totals.
                Assert.Equal(-20, play.Get<int>("vertPos"));
                play.Hold(Buttons.DPadLeft, true);
                play.Frames(10);
                play.Hold(Buttons.DPadLeft, false);
                Assert.Equal(-50, play.Get<int>("horzPos"));
                Assert.False(play.Exiting);
                play.Press(Buttons.Back);
                Assert.True(play.Exiting);
            });
        }
    }
}
