/*
 * Unit tests check the game's animation and input rules without a running window: alpha pulsing,
 * the bottom panel sliding down and back, the colour-band cycle and player index remapping. Each
 * test calls one method repeatedly and checks values at its turning points, so a changed step size
 * or bound shows up as a wrong count.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Xunit;

namespace Spirals.Tests
{
    public class RuleTests
    {
        [Fact]
        public void Pulse_FadesTo55AndTurnsBackAt255()
        {
            // Pulse moves alpha by 5: 40 steps take 255 down to 55, the 41st reverses to 60, and
            // 39 more climb back to 255 before it falls to 250.
            GameObject prompt = new GameObject { alpha = 255 };
            for (int i = 0; i < 40; i++) prompt.Pulse();
            Assert.Equal(55, prompt.alpha);
            prompt.Pulse();
            Assert.Equal(60, prompt.alpha);
            for (int i = 0; i < 39; i++) prompt.Pulse();
            Assert.Equal(255, prompt.alpha);
            prompt.Pulse();
            Assert.Equal(250, prompt.alpha);
        }

        [Fact]
        public void PulseFast_FadesTo0AndTurnsBackAt255()
        {
            // PulseFast moves by 17, so 15 steps take 255 exactly to 0 and the 16th climbs back to
            // 17.
            GameObject indicator = new GameObject { alpha = 255 };
            for (int i = 0; i < 15; i++) indicator.PulseFast();
            Assert.Equal(0, indicator.alpha);
            indicator.PulseFast();
            Assert.Equal(17, indicator.alpha);
            for (int i = 0; i < 14; i++) indicator.PulseFast();
            Assert.Equal(255, indicator.alpha);
            indicator.PulseFast();
            Assert.Equal(238, indicator.alpha);
        }

        [Fact]
        public void BottomPanel_ReportsDismissedOffScreenAndUpBackAtItsOrigin()
        {
            GameObject panel = new GameObject { yOrigin = 520, rectangle = new Rectangle(0, 520, 1280, 200) };
            // Each loop runs until the method flips isUp, so a method that never flips it hangs
            // the test instead of failing it.
            bool isUp = true, dismissed = true;

            while (isUp) panel.BottomDropDown(ref isUp, ref dismissed);
            Assert.True(dismissed);
            Assert.True(panel.rectangle.Y >= 720);

            // Cleared first so the later assertion shows that moving up leaves it false.
            dismissed = false;
            while (!isUp) panel.BottomMoveUp(ref isUp, ref dismissed);
            Assert.False(dismissed);
            Assert.Equal(520, panel.rectangle.Y);
        }

        [Fact]
        public void ColourBands_StepEveryBandDurationAndWrapToTheFirstBandAtTheLastStart()
        {
            // The game's colour rule needs no window: a Game1 whose constructor never ran.
            Game1 game = (Game1)RuntimeHelpers.GetUninitializedObject(typeof(Game1));
            MethodInfo getBandedColor = typeof(Game1).GetMethod("GetBandedColor", BindingFlags.NonPublic | BindingFlags.Instance);
            // With the counter at 3, the test expects Green first rather than Red, and expects
            // Yellow never to appear because the cycle returns to Red instead.
            typeof(Game1).GetField("colorDurationCounter", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, 3);
            int[] starts = { 0, 4, 8, 12 };
            Color[] bands = { Color.Red, Color.Green, Color.Blue, Color.Yellow };

            List<Color> colours = new List<Color>();
            for (int i = 0; i < 16; i++)
                colours.Add((Color)getBandedColor.Invoke(game, new object[] { starts, bands }));

            // Each expected colour covers four calls in a row, matching the gap of 4 between
            // starts.
            Color[] expected = { Color.Green, Color.Blue, Color.Red, Color.Green };
            for (int i = 0; i < 16; i++)
                Assert.Equal(expected[i / 4], colours[i]);
        }

        [Fact]
        public void LogicalGamer_RemapOfPlayerOneIsWhatGetPlayerIndexGives()
        {
            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, PlayerIndex.Three);
            // The mapping is static, so the finally block puts One back on PlayerIndex.One and
            // other tests see the default.
            try
            {
                Assert.Equal(PlayerIndex.Three, LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One));
                Assert.Equal(PlayerIndex.Two, LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two));
            }
            finally
            {
                LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, PlayerIndex.One);
            }
        }
    }
}
