/*
 * Saves a profile and loads it into a fresh GlobalState to check that gold, high score, the
 * first-time flag, name and AppID come back. A second test checks that Load keeps the defaults
 * when the file is missing or unreadable. Each test deletes the profile, so later tests start
 * without one.
 */
using System.IO;
using System.IO.IsolatedStorage;
using LorbeRio;
using Xunit;

namespace BattleSub.Tests
{
    /// <summary>
    /// The profile in isolated storage, under the test run's own data folder (see Play).
    /// </summary>
    public class GlobalStateTests
    {
        [Fact]
        public void GoldHighScoreAndFirstTimeSurviveSaveAndLoad()
        {
            var Saved = new GlobalState();
            Saved.Gold = 345;
            Saved.HighScore = 6789;
            Saved.FirstTime = false;
            Saved.PlayerName = "Diver";
            Saved.Save();

            var Loaded = new GlobalState();
            Loaded.Load();
            Assert.Equal(345, Loaded.Gold);
            Assert.Equal(6789, Loaded.HighScore);
            Assert.False(Loaded.FirstTime);
            Assert.Equal("Diver", Loaded.PlayerName);
            Assert.Equal(Saved.AppID, Loaded.AppID);
            Play.DeleteProfile();
        }

        [Fact]
        public void LoadKeepsTheDefaultsWithNoFileOrAnUnreadableOne()
        {
            Play.DeleteProfile();
            var Loaded = new GlobalState();
            Loaded.Load();
            Assert.Equal(0, Loaded.Gold);
            Assert.True(Loaded.FirstTime);

            using (IsolatedStorageFile Store = IsolatedStorageFile.GetUserStoreForDomain())
            using (var Writer = new StreamWriter(Store.CreateFile("GlobalState.txt")))
                Writer.WriteLine("Diver\n1\nnot a number");
            Loaded.Load();
            Assert.Equal("Noname", Loaded.PlayerName);
            Assert.Equal(0, Loaded.HighScore);
            Play.DeleteProfile();
        }
    }
}
