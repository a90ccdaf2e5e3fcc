using Android.StandIn;
using Xunit;
using ZenreZo.Droid;

namespace PegSolitaire.Tests
{
    public class GameTests
    {
        [Fact]
        public void StartShowsTheEnglishBoardAndAsksForTheFirstPeg()
        {
            if (Fresh.Elsewhere()) return;
            Play.Start();
            Assert.Equal("MainActivity", Phone.Top.GetType().Name);
            Assert.Equal(33, Play.Pegs());
            Assert.Contains(PegSolnls.GetString(30, "EN"), Phone.DrawnText);
        }
    }
}
