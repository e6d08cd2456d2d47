using Microsoft.Xna.Framework;
using Xunit;

namespace Spirals.Tests
{
    public class RuleTests
    {
        [Fact]
        public void Pulse_FadesTo55AndTurnsBackAt255()
        {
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
            bool isUp = true, dismissed = true;

            while (isUp) panel.BottomDropDown(ref isUp, ref dismissed);
            Assert.True(dismissed);
            Assert.True(panel.rectangle.Y >= 720);

            dismissed = false;
            while (!isUp) panel.BottomMoveUp(ref isUp, ref dismissed);
            Assert.False(dismissed);
            Assert.Equal(520, panel.rectangle.Y);
        }

        [Fact]
        public void LogicalGamer_RemapOfPlayerOneIsWhatGetPlayerIndexGives()
        {
            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, PlayerIndex.Three);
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
