using BattleSub;
using Xunit;

namespace BattleSub.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheSplashThenTheMainMenu()
        {
            Play.Run(p =>
            {
                p.Frames(1);
                Assert.Equal(Main.GameView.SplashScreen, p.View);
                p.ToMenu();
                // LoadMenu swallows exceptions: the difficulty screen is made last, after the song
                // and the menu, so it being there means the whole load went through.
                Assert.NotNull(p.Game._Menu);
                Assert.NotNull(p.Game._SelectDifficulty);
                Assert.False(p.Game._Menu.IsPlaying);
                p.Frames(5);
            });
        }
    }
}
