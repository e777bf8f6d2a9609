/*
 * Drives the reversi scene through typed commands (press, key, click, touch, wait, screen) and
 * checks window text, the history string, option fields, camera values and the saved options file.
 * A second Game built on the first one's Documents folder starts from what the first one saved,
 * which is how keeping a choice or a game is tested.
 */
using System.IO;
using GeneralReversi;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The jobs of the menu bar, the options and the custom panels, played through the scene.</summary>
    public class MenuTests
    {
        static string History => GameObject.Find("MovesHistory").GetComponent<MoveHistoryWindowScript>().movesHistory;

        [Fact]
        public void BlackAsComputerOpensTheHumanAnswersAsWhiteAndTheChoiceIsKept()
        {
            using Game game = new Game();
            // Options switches Black from Human to Computer, and Level 2 then starts with the
            // computer moving first.
            game.Run("wait 1", "press Menu", "wait 1", "press Options", "wait 1", "press Options/Human", "press Options/Computer#2",
                "press Start a Level Human vs Computer", "wait 1", "press Level 2", "wait 3");
            // The history holds one Black move of two characters, followed by two spaces.
            Assert.Matches("^ B: ..  $", History);
            // The engine's first movable position is the square clicked, so the move is legal
            // whatever the computer opened with.
            game.Run("click " + Board.PositionString(Engine.movablePositions[0].position), "wait 3", "key Escape");
            // The human's White answer completes the first line, and the computer's next Black
            // move opens a new line.
            Assert.Matches("^ B: ..   W: .. \n B: ..  $", History);
            string played = History;

            using Game next = new Game(game.Documents);
            // The second Game reads the same home folder, so it restores the game played so far
            // and still lists Black as the computer.
            Assert.StartsWith(played, History);
            Assert.Contains("== Black ==\n  (Computer)\n", next.Run("wait 3", "screen"));
            next.Run("click " + Board.PositionString(Engine.movablePositions[0].position), "wait 3");
            Assert.Matches("^ B: ..   W: .. \n B: ..   W: .. \n B: ..  $", History);
        }

        [Fact]
        public void TheMenuBarAndTheKeysHideAndShowTheWindows()
        {
            using Game game = new Game();
            // Tab hides every window, even the menu bar, and a second Tab shows them again.
            game.Run("wait 1", "key Tab", "wait 1");
            Assert.DoesNotContain("[Menu]", game.Run("screen"));
            game.Run("key Tab", "wait 1", "press History", "wait 1", "press Discs", "wait 1");
            string screen = game.Run("screen");
            Assert.Contains("[Menu]", screen);
            Assert.DoesNotContain("== Level 2 ==", screen);
            Assert.DoesNotContain("== Black ==", screen);
            // Pressing History and Discs again brings back the windows they hid, and key c opens
            // the Custom panel.
            game.Run("press History", "wait 1", "press Discs", "wait 1", "key c", "wait 1");
            screen = game.Run("screen");
            Assert.Contains("== Level 2 ==", screen);
            Assert.Contains("== Black ==", screen);
            Assert.Contains("== Custom ==", screen);
            // Key v opens View, and the Custom panel closes.
            game.Run("key v", "wait 1");
            screen = game.Run("screen");
            Assert.Contains("== View ==", screen);
            Assert.DoesNotContain("== Custom ==", screen);
        }

        [Fact]
        public void TheViewPanelMovesTheCameraAndAPinchZoomsWithinTheLimits()
        {
            using Game game = new Game();
            OptionsWindowScript options = GameObject.Find("Options").GetComponent<OptionsWindowScript>();
            Camera camera = Camera.main;
            game.Run("wait 1", "press View", "wait 1", "press Camera1", "wait 3");
            // Camera1 selects camera id 3, which is orthographic. 3D then toggles between id 7 and
            // id 1, and id 1 is a perspective camera.
            Assert.Equal(3, options.activeCameraId);
            Assert.True(camera.orthographic);
            game.Run("press View", "wait 1", "press 3D", "wait 3");
            Assert.Equal(7, options.activeCameraId);
            game.Run("press 3D", "wait 3");
            Assert.Equal(1, options.activeCameraId);
            Assert.False(camera.orthographic);
            game.Run("touch pinch 100 2000");
            // The first pinch leaves the field of view at exactly 20, its limit. The smaller
            // second pinch must land strictly between 21 and 59.
            Assert.Equal(20, camera.fieldOfView);
            game.Run("touch pinch 300 280");
            Assert.InRange(camera.fieldOfView, 21, 59);
        }

        [Fact]
        public void TheCustomPanelChangesTheBoardAndTheEnvironmentAndKeepsThem()
        {
            using Game game = new Game();
            game.Run("wait 1", "press Custom", "wait 1", "press NextBoards", "wait 1", "press NextEnv", "wait 1");
            // One press of each Next button moves both textures to index 1, and the options file
            // in Documents records both indexes.
            Assert.Equal("Board1", GameObject.Find("BoardMesh").GetComponent<Renderer>().sharedMaterial.mainTexture.name);
            Assert.Equal("Environment1", GameObject.Find("Menus").GetComponent<MenuManagerScript>().envMaterial.mainTexture.name);
            string saved = File.ReadAllText(Path.Combine(game.Documents, "Options.reversi"));
            Assert.Contains("Environment=\"1\"", saved);
            Assert.Contains("Board=\"1\"", saved);
        }
    }
}
