/*
 * Drives the real game with Play's virtual controller, where each Press holds a button until the
 * awaited view or flag appears. The tests page through help, start a game from the difficulty
 * screen, resume and abandon play from the pause menu, check that exiting saves gold, and buy from
 * the shop with too little gold and then with enough.
 */
using BattleSub.Sections;
using LorbeRio;
using Xunit;

namespace BattleSub.Tests
{
    /// <summary>
    /// The main menu, the difficulty screen, the pause menu and the shop, driven by the controller.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void HelpStepsThroughThreePagesAndBackLeavesIt()
        {
            Play.Run(p =>
            {
                p.ToMenu();
                MenuSystem m = p.Game._Menu;
                // Y opens help on its first page. Start and A each turn one page, and Y on the
                // last page closes it.
                p.Press(Play.Y, () => m.IsHelp);
                Assert.Equal(MenuSystem.MenuHelpView.Help1, m._HelpView);
                p.Press(Play.Start, () => m._HelpView == MenuSystem.MenuHelpView.Help2);
                p.Press(Play.A, () => m._HelpView == MenuSystem.MenuHelpView.Help3);
                p.Press(Play.Y, () => !m.IsHelp);
                Assert.Equal(Main.GameView.Menu, p.View);

                p.Press(Play.Y, () => m.IsHelp);
                // Back also closes help; sixty more frames confirm that the view stays on the
                // menu.
                p.Press(Play.Back, () => !m.IsHelp);
                p.Frames(60);
                Assert.Equal(Main.GameView.Menu, p.View);
            });
        }

        [Fact]
        public void ANewGameOpensTheDifficultyScreenThenPlaysWorldOneAtThatDifficulty()
        {
            // With no profile stored, Load leaves FirstTime true, so this run counts as a first
            // run.
            Play.DeleteProfile();
            Play.Run(p =>
            {
                p.ToMenu();
                p.Press(Play.A, () => p.View == Main.GameView.SelectDifficulty);
                // The first run opens on the help pages.
                Assert.False(p.Game._SelectDifficulty.TabBack);
                p.Press(Play.A, () => p.Game._SelectDifficulty.TabBack);
                // X starts loading at the difficulty that GameState stores as 2.
                p.Press(Play.X, () => p.View == Main.GameView.GameLoading);
                p.Until(() => p.View == Main.GameView.RunGame);
                // The first frame of play runs that frame's game time, not the time spent in
                // the menus: oxygen drops by one a second.
                int Oxygen = p.Game.GameState.Oxygen;
                p.Frames(1);
                Assert.True(Oxygen - p.Game.GameState.Oxygen <= 1);
                Assert.Equal(2, p.Game.GameState.Difficulty);
                Assert.Equal(1, p.Running._WorldNumber);
                Assert.Equal(1, p.Running._Quests.PrimaryStage);
            });
        }

        [Fact]
        public void ThePauseMenuContinuesAbandonsAndSavesOnExit()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                p.Press(Play.Start, () => p.View == Main.GameView.PauseAndMenu);
                p.Press(Play.Start, () => p.View == Main.GameView.RunGame);
                p.Press(Play.Back, () => p.View == Main.GameView.PauseAndMenu);
                // A in the pause menu abandons play by way of the splash screen, and back at the
                // menu IsPlaying is false.
                p.Press(Play.A, () => p.View == Main.GameView.SplashScreen);
                p.ToMenu();
                Assert.False(p.Game._Menu.IsPlaying);

                p.Game.GlobalState.Gold = 321;
                // X on the menu saves. The condition reloads the stored profile every frame until
                // it holds the 321 set just before.
                p.Press(Play.X, () => Saved(321));
            });
        }

        /// <summary>
        /// A fresh GlobalState sees only what has reached storage, not the running game's values.
        /// </summary>
        static bool Saved(int Gold)
        {
            var g = new GlobalState();
            g.Load();
            return g.Gold == Gold;
        }

        [Fact]
        public void TheShopSellsForAHundredGoldAndBackReturnsToThePauseMenu()
        {
            Play.Run(p =>
            {
                p.NewGame(Play.A);
                p.Game.GlobalState.Gold = 50;
                p.Press(Play.Start, () => p.View == Main.GameView.PauseAndMenu);
                p.Press(Play.Y, () => p.View == Main.GameView.SpendGold);
                p.Set(Play.X, true);
                p.Frames(120);
                p.Set(Play.X, false);
                // Fifty gold is short of the hundred price, so 120 frames of held X buy nothing
                // and the shop stays open.
                Assert.Equal(50, p.Game.GlobalState.Gold);
                Assert.Equal(1, p.Game.GameState.Shots);
                Assert.Equal(Main.GameView.SpendGold, p.View);
                p.Press(Play.Back, () => p.View == Main.GameView.PauseAndMenu);

                p.Game.GlobalState.Gold = 250;
                p.Press(Play.Y, () => p.View == Main.GameView.SpendGold);
                p.Press(Play.X, () => p.View == Main.GameView.RunGame);
                // With 250 gold one press costs 100, leaving 150. It also adds a shot and returns
                // straight to play.
                Assert.Equal(150, p.Game.GlobalState.Gold);
                Assert.Equal(2, p.Game.GameState.Shots);
            });
        }
    }
}
