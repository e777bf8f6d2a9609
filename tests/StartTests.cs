/*
 * Runs the program through a scripted session and checks that the first screen shows no exception
 * text and shows the level and both player panels. Pressing Menu opens the main menu, and Escape
 * requests quit and leaves the options and autosave files in the documents folder.
 */
using System.IO;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsShowsTheMenusAndQuitsSaving()
        {
            using Game game = new Game();
            string screen = game.Run("wait 2", "screen");
            Assert.DoesNotContain("Exception", game.Log);
            Assert.Contains("[Menu]", screen);
            Assert.Contains("== Level 2 ==", screen);
            Assert.Contains("== White ==", screen);
            Assert.Contains("== Black ==", screen);

            Assert.Contains("== Main Menu ==", game.Run("press Menu", "wait 2", "screen"));

            game.Run("key Escape");
            Assert.True(Loop.QuitRequested);
            Assert.True(File.Exists(Path.Combine(game.Documents, "Options.reversi")));
            Assert.True(File.Exists(Path.Combine(game.Documents, "Autosave.reversi")));
        }
    }
}
