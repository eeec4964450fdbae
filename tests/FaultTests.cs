/*
 * Three end-to-end checks built on GameTest's launch, press and log helpers. The Double button
 * after a cleared level doubles the pending currency exactly once and is then hidden, so a second
 * press is refused and the amount stays put. The main menu's Leaderboard button prints one
 * leaderboard listing, and repeated launches leave challenges_3 at zero.
 */
using Xunit;

namespace Tests
{
    /// <summary>Double currency, the menu's leaderboard button and the challenge count at start.</summary>
    public class FaultTests : GameTest
    {
        [Fact]
        public void DoubleCurrencyButtonDoublesOnceThenHides()
        {
            var app = Launch();
            Press("Play");
            Assert.True(PlayLevel(app));
            int won = app.PendingCurrency;
            Press("Double");
            Assert.Equal(2 * won, app.PendingCurrency);
            Assert.Contains("is not visible", Run("press Double"));
            Assert.Equal(2 * won, app.PendingCurrency);
        }

        [Fact]
        public void MainMenuLeaderboardButtonShowsTheLeaderboard()
        {
            Launch();
            Press("Leaderboard");
            Assert.Equal(1, Count("[Leaderboards]"));
        }

        [Fact]
        public void StartingTheAppCountsNoChallenge()
        {
            AppController app = null;
            // Five launches in a row must still leave the challenge achievement's progress at 0.
            for (int i = 0; i < 5; i++)
            {
                app = Launch();
            }
            Assert.Equal(0, Progress(app, "challenges_3"));
        }
    }
}
