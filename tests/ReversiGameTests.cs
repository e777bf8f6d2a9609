/*
 * Plays reversi against the computer through Game commands and checks the history text, the disc
 * counts and Engine.movablePositions. Saved writes an Autosave.reversi game record into a fresh
 * Documents folder, so the Game it builds starts by restoring those moves. Tests that restart on
 * the same folder check what exit and restore keep.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GeneralReversi;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class ReversiGameTests
    {
        static MoveHistoryWindowScript History => GameObject.Find("MovesHistory").GetComponent<MoveHistoryWindowScript>();
        static GameReversi Reversi => GameObject.Find("Chess").GetComponent<GameReversi>();

        [Fact]
        public void HumanPlaysTheComputerRepliesAndUndoTakesThePairBack()
        {
            using Game game = new Game();
            // Each move adds one disc to the four at the start, so a human move and the computer's
            // reply make six.
            game.Run("click e3", "wait 3");
            string firstPair = History.movesHistory;
            Assert.StartsWith(" B: e3   W: ", firstPair);
            Assert.Equal(6, Reversi.CountBlack + Reversi.CountWhite);
            // The second move is the engine's first legal position, so the test never depends on
            // which reply the computer chose.
            string second = Board.PositionString(Engine.movablePositions[0].position);
            game.Run("click " + second, "wait 3");
            string twoPairs = History.movesHistory;

            // Undo prints nothing and takes back the whole last pair, restoring both the history
            // and the disc count.
            Assert.Equal(string.Empty, game.Run("press Undo", "wait 2"));
            Assert.Equal(firstPair, History.movesHistory);
            Assert.Equal(6, Reversi.CountBlack + Reversi.CountWhite);
            // The board taken back plays on as before.
            game.Run("click " + second, "wait 3");
            Assert.Equal(twoPairs, History.movesHistory);
            game.Run("press Undo", "wait 2", "press Undo", "wait 2");
            Assert.Equal((2, 2), (Reversi.CountBlack, Reversi.CountWhite));
            // Two more Undos reach the start position: two discs each and the same four movable
            // positions, sorted.
            Assert.Equal(new[] { 31, 39, 51, 59 }, Engine.movablePositions.Select(lp => lp.position).OrderBy(p => p));
        }

        [Fact]
        public void TheComputerWithNoMovePassesAndTheHumanPlaysOn()
        {
            // f4 f3 e3 f5 f6 d3 g5 h5 h4 g7; Black's h6 then leaves White no move.
            using Game game = Saved(2, "true", 4, 5, 5, 5, 5, 4, 3, 5, 2, 5, 5, 3, 3, 6, 3, 7, 4, 7, 1, 6);
            game.Run("click h6", "wait 3", "click e7", "wait 3");
            // After White's pass, Black's two moves share one line.
            Assert.Contains(" W: g7 \n B: h6   B: e7   W: ", History.movesHistory);
            Assert.DoesNotContain("== Game Result ==", game.Run("screen"));
        }

        [Fact]
        public void ExitYesSavesTheGameAndTheNextStartResumesIt()
        {
            using Game game = new Game();
            // Yes on Exit saves the game and asks the loop to quit. A new Game on the same folder
            // must show the same history.
            game.Run("click e3", "wait 3", "press Menu", "wait 1", "press Exit", "wait 1", "press Yes", "wait 1");
            Assert.True(Loop.QuitRequested);
            string played = History.movesHistory;
            using Game next = new Game(game.Documents);
            Assert.Equal(played, History.movesHistory);
        }

        [Fact]
        public void AfterRestartLevelEachWindowShowsItsOwnSide()
        {
            using Game game = new Game();
            game.Run("click e3", "wait 3", "press Menu", "wait 1", "press Restart Level 2 Human vs Computer", "wait 2");
            string screen = game.Run("screen");
            // After the restart, each side's window shows its own player kind and a count of 2.
            Assert.Contains("== Black ==\n  (Human)\n  2\n", screen);
            Assert.Contains("== White ==\n  (Computer)\n  2\n", screen);
        }

        [Fact]
        public void ChoosingALevelStartsItAndClosesTheMenus()
        {
            using Game game = new Game();
            // Choosing a level prints nothing.
            Assert.Equal(string.Empty, game.Run("wait 1", "press Menu", "wait 1", "press Start a Level Human vs Computer", "wait 1", "press Level 3", "wait 2"));
            string screen = game.Run("screen");
            Assert.Contains("== Level 3 ==", screen);
            Assert.DoesNotContain("== Main Menu ==", screen);
            Assert.DoesNotContain("== Select Level ==", screen);
            Assert.Equal(3, Reversi.level);
        }

        [Fact]
        public void ASavedGameWithAPassIsRestored()
        {
            // A game in which Black passed after b2 (White played h6 and a1 in a row).
            Task<Game> start = Task.Run(() => Saved(2, "true", 5, 4, 3, 5, 2, 6, 3, 6, 4, 6, 3, 7, 2, 5, 5, 3, 6, 2, 5, 5, 5, 7, 6, 3, 7, 2, 7, 3, 7, 4, 5, 6, 6, 6, 7, 7, 7, 6, 7, 5, 6, 4, 6, 5, 5, 2, 6, 7, 4, 5, 4, 7, 3, 2, 4, 2, 5, 1, 7, 1, 6, 1, 2, 7, 7, 0, 6, 0));
            Assert.True(start.Wait(20000), "the restore never ends");
            using Game game = start.Result;
            // The board as it stood after a2 in the live game, then White (the computer) to move.
            Assert.Contains("--------\n--------\n-----XXO\n--XXXXOO\n--XOOOOO\n-XOOXXOO\nXXXXOOOO\nOOOOOOOO\n", game.Log);
            Assert.Contains(" B: b2   W: h6 \n W: a1 \n B: a2   W: ", History.movesHistory);
        }

        [Fact]
        public void ARestoredGameKeepsItsLevelAndPlayers()
        {
            using Game game = Saved(4, "false", 5, 4);
            string screen = game.Run("wait 1", "screen");
            Assert.Contains("== Level 4 ==", screen);
            Assert.Contains("== White ==\n  (Human)\n", screen);
        }

        // Starts from an Autosave.reversi holding these moves, Black human.
        static Game Saved(int level, string whiteComputer, params int[] moves)
        {
            string documents = Path.Combine(Path.GetTempPath(), "reversi-saved-" + System.Guid.NewGuid().ToString("N"), "Documents");
            Directory.CreateDirectory(documents);
            // Builds one XML element: Level, Black fixed as human, White set by whiteComputer with
            // humanplayerw as its opposite, size as the count of numbers (not moves), and move0,
            // move1 and so on, one per number. For example, Saved(4, "false", 5, 4) writes
            // complayerw="false" humanplayerw="true" size="2" move0="5" move1="4".
            File.WriteAllText(Path.Combine(documents, "Autosave.reversi"), "<Game Level=\"" + level + "\" complayerb=\"false\" humanplayerb=\"true\" complayerw=\"" + whiteComputer
                + "\" humanplayerw=\"" + (whiteComputer == "false" ? "true" : "false") + "\" size=\"" + moves.Length + "\" " + string.Concat(moves.Select((m, i) => "move" + i + "=\"" + m + "\" ")) + "/>");
            return new Game(documents);
        }
    }
}
