using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GeneralReversi;
using UnityEngine;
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
            game.Run("click e3", "wait 3");
            Assert.StartsWith(" B: e3   W: ", History.movesHistory);
            Assert.Equal(6, Reversi.CountBlack + Reversi.CountWhite);

            Assert.Equal(string.Empty, game.Run("press Undo", "wait 2"));
            Assert.Equal((2, 2), (Reversi.CountBlack, Reversi.CountWhite));
            Assert.Equal(new[] { 31, 39, 51, 59 }, Engine.movablePositions.Select(lp => lp.position).OrderBy(p => p));
        }

        [Fact]
        public void ChoosingALevelStartsItAndClosesTheMenus()
        {
            using Game game = new Game();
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
            int[] moves = { 5, 4, 3, 5, 2, 6, 3, 6, 4, 6, 3, 7, 2, 5, 5, 3, 6, 2, 5, 5, 5, 7, 6, 3, 7, 2, 7, 3, 7, 4, 5, 6, 6, 6, 7, 7, 7, 6, 7, 5, 6, 4, 6, 5, 5, 2, 6, 7, 4, 5, 4, 7, 3, 2, 4, 2, 5, 1, 7, 1, 6, 1, 2, 7, 7, 0, 6, 0 };
            string documents = Path.Combine(Path.GetTempPath(), "reversi-pass-" + System.Guid.NewGuid().ToString("N"), "Documents");
            Directory.CreateDirectory(documents);
            File.WriteAllText(Path.Combine(documents, "Autosave.reversi"), "<Game Level=\"2\" complayerb=\"false\" humanplayerb=\"true\" complayerw=\"true\" humanplayerw=\"false\" size=\"" + moves.Length + "\" "
                + string.Concat(moves.Select((m, i) => "move" + i + "=\"" + m + "\" ")) + "/>");

            Task<Game> start = Task.Run(() => new Game(documents));
            Assert.True(start.Wait(20000), "the restore never ends");
            using Game game = start.Result;
            // The board as it stood after a2 in the live game, then White (the computer) to move.
            Assert.Contains("--------\n--------\n-----XXO\n--XXXXOO\n--XOOOOO\n-XOOXXOO\nXXXXOOOO\nOOOOOOOO\n", game.Log);
            Assert.Contains(" B: b2   W: h6 \n W: a1 \n B: a2   W: ", History.movesHistory);
        }
    }
}
