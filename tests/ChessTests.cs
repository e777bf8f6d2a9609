/*
 * Drives the chess mode of the built scene. Each test first constructs a Game, which builds the
 * scene and runs one frame, and only after that can the static helpers find "Chess",
 * "MovesHistory" and the pieces by name. Moves go into the static model through Chess.MakeAMove or
 * come from typed commands such as click, key and wait. Until then runs frames until the model and
 * the animated piece objects agree. Assertions read both sides of that binding: model squares and
 * history, and scene positions, tags, meshes, materials and window text. The assembly runs the
 * tests one at a time.
 */
using System;
using System.Diagnostics;
using ChessEngine.Model;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Chess = ChessEngine.Model.Game;
using static ChessEngine.Model.Player;

namespace Tests
{
    /// <summary>The chess part as the scene joins it: ChessManager and GameManager on the object "Chess".</summary>
    public class ChessTests
    {
        /// <summary>
        /// These helpers look the object up on every access and never cache it, so they reach
        /// whatever scene the current Game built.
        /// </summary>
        static ChessManager Manager => GameObject.Find("Chess").GetComponent<ChessManager>();
        static GameManager GameManager => GameObject.Find("Chess").GetComponent<GameManager>();
        static string History => GameObject.Find("MovesHistory").GetComponent<MoveHistoryWindowScript>().movesHistory;

        /// <summary>Runs frames until done, for at most 10 s of wall-clock time (the computer answers from another thread).</summary>
        static void Until(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed.TotalSeconds < 10, "timed out");
                Loop.Frame();
            }
        }

        /// <summary>
        /// Only the first four characters are read, as from-square and to-square: "e2e4" moves the
        /// piece on e2 to e4, and a promotion such as "h7h8" gives no piece letter. PlayAll treats
        /// a null result as a failure.
        /// </summary>
        static Move Play(string uci) =>
            Chess.MakeAMove(Move.MoveNames.Standard, Board.GetSquare(uci.Substring(0, 2)).Piece, Board.GetSquare(uci.Substring(2, 2)));

        /// <summary>
        /// The piece's scene object is found through the model piece's IdentifierCode in the
        /// manager's Pieces table, so this is the animated position, not the model square.
        /// </summary>
        static Vector3 At(Move move) => Manager.Pieces[move.Piece.IdentifierCode].transform.position;

        static Vector3 Square(string name) => Manager.Squares[name].transform.position;

        /// <summary>Whether that many moves are made and the last one's piece stands on its square.</summary>
        static bool Settled(int moves) =>
            Chess.MoveHistory.Count == moves && At(Chess.MoveHistory.Last) == Square(Chess.MoveHistory.Last.To.Name);

        /// <summary>Plays the moves one by one, each animated before the next.</summary>
        static void PlayAll(params string[] moves)
        {
            foreach (string uci in moves)
            {
                // The count is taken before the move is played: with three moves made, it waits
                // for a fourth one to settle.
                int made = Chess.MoveHistory.Count + 1;
                Assert.NotNull(Play(uci));
                Until(() => Settled(made));
                // One more frame runs after the piece lands, before the next move is played.
                Loop.Frame();
            }
        }

        /// <summary>
        /// The white king is named "White_King_B" and the black one "Black_King_W", as the scene
        /// names them.
        /// </summary>
        static PieceBehaviourScript King(string colour) =>
            GameObject.Find(colour == "White" ? "White_King_B" : "Black_King_W").GetComponent<PieceBehaviourScript>();

        static bool Selected(string square) => Manager.Squares[square].GetComponent<SquareBehaviourScript>().Selected;

        [Fact]
        public void StartsBoundAndAClickOnAPawnShowsThenHidesItsMoves()
        {
            using Game game = new Game();
            // The square object for e2 is tied to the model square, holds the scene pawn, and that
            // pawn holds the model's piece on e2.
            Assert.Equal("e2", Manager.Squares["e2"].GetComponent<SquareBehaviourScript>().Square.Name);
            Assert.Same(GameObject.Find("White_Pawn_e"), Manager.Squares["e2"].GetComponent<SquareBehaviourScript>().Piece);
            Assert.Same(Board.GetSquare("e2").Piece, GameObject.Find("White_Pawn_e").GetComponent<PieceBehaviourScript>().Piece);

            game.Run("click White_Pawn_e", "wait 1");
            // A pawn at its start offers one and two steps only, so e3 and e4 light up and
            // neighbours such as e5 and d3 do not.
            Assert.True(Selected("e3") && Selected("e4"));
            Assert.False(Selected("e5") || Selected("d3"));
            Assert.Equal("BlackSelected", Manager.Squares["e3"].GetComponent<Renderer>().material.name);

            // A second click on the same pawn clears the marks and puts the plain material back.
            game.Run("click White_Pawn_e", "wait 1");
            Assert.False(Selected("e3") || Selected("e4"));
            Assert.Equal("BlackSquare", Manager.Squares["e3"].GetComponent<Renderer>().material.name);
            Assert.DoesNotContain("Exception", game.Log);
        }

        [Fact]
        public void AMoveIsAnimatedAndThinkAnswersItInTheHistory()
        {
            using Game game = new Game();
            GameManager.SetEngine("Dolphin");
            Play("e2e4");
            game.Run("wait 0.1");
            Vector3 pawn = At(Chess.MoveHistory[0]);
            // The pawn is checked mid-animation, strictly between the z of e2 and the z of e4,
            // after 0.1 s of waiting.
            Assert.True(pawn.z > Square("e2").z && pawn.z < Square("e4").z, "the pawn is on its way");

            Until(() => Settled(2));
            Assert.Equal(Square("e4"), At(Chess.MoveHistory[0]));
            game.Run("wait 0.1");
            // Each history entry ends with "|", and the newest pair comes first, as the second
            // check shows: "2. … |1. … |".
            Assert.Equal("1. e2-e4 " + Chess.MoveHistory[1].Description + "|", History);

            Play("d2d4");
            Until(() => Settled(4));
            game.Run("wait 0.1");
            Assert.Equal("2. d2-d4 " + Chess.MoveHistory[3].Description + "|1. e2-e4 " + Chess.MoveHistory[1].Description + "|", History);
            Assert.DoesNotContain("Exception", game.Log);
        }

        [Fact]
        public void StockfishAnswersWhenTheEngineIsSquirrel()
        {
            using Game game = new Game();
            GameManager.SetEngine("Squirrel");
            Play("e2e4");
            Until(() => Settled(2));
            int movesWhenAnswered = 0;
            // The handler records the move count whenever the search publishes a changed position.
            // The finally block removes it, so the static event does not keep it for later tests.
            StockFish.Search.GameEvent answered = () => movesWhenAnswered = Chess.MoveHistory.Count;
            StockFish.Search.BoardPositionChanged += answered;
            try
            {
                Play("d2d4");
                Until(() => Settled(4));
            }
            finally
            {
                StockFish.Search.BoardPositionChanged -= answered;
            }
            // The answer is Stockfish's best move, made as it is published.
            Assert.Equal(4, movesWhenAnswered);
            // The published BestMove starts with the from and to squares of the answer, e.g.
            // "e7e5".
            Assert.StartsWith(Chess.MoveHistory[3].From.Name + Chess.MoveHistory[3].To.Name, StockFish.Search.BestMove);
            Assert.DoesNotContain("Exception", game.Log);
        }

        [Fact]
        public void KeyRRestartsTheChessLevel()
        {
            using Game game = new Game();
            GameManager.StartNewLevel(2, PlayerIntellegenceNames.Human, PlayerIntellegenceNames.Human);
            // The h-pawn takes on g5, walks up, takes h7 and promotes on h8. Play reads no
            // promotion letter, and the pawn's tag becomes "Queen".
            PlayAll("h2h4", "g7g5", "h4g5", "g8f6", "g5g6", "h8g8", "g6h7", "a7a6", "h7h8");
            GameObject pawn = GameObject.Find("White_Pawn_h");
            Assert.Equal("Queen", pawn.tag);

            // After the r key and two seconds, the level starts over: the history is empty, the
            // promoted pawn is back on h2 with the pawn tag and mesh, the g8 knight is home, White
            // is to play, and the window text is empty.
            game.Run("key r", "wait 2");
            Assert.Equal(0, Chess.MoveHistory.Count);
            Assert.True(Square("h2") == pawn.transform.position);
            Assert.Equal("Pawn", pawn.tag);
            Assert.Equal("Pawn", pawn.GetComponent<MeshFilter>().mesh.name);
            Assert.Equal(Square("g8"), GameObject.Find("Black_Knight_W").transform.position);
            Assert.Same(Chess.PlayerWhite, Chess.PlayerToPlay);
            Assert.Equal(string.Empty, History);
            Assert.DoesNotContain("Exception", game.Log);
        }

        [Fact]
        public void ARepetitionDrawsOnlyAfterMoreThanThreeFlaggedMoves()
        {
            using Game game = new Game();
            GameManager.StartNewLevel(2, PlayerIntellegenceNames.Human, PlayerIntellegenceNames.Human);
            // The start stands a third time after Ng8: one flagged move, and play goes on.
            PlayAll("g1f3", "g8f6", "f3g1", "f6g8", "g1f3", "g8f6", "f3g1", "f6g8", "e2e4", "e7e5", "d2d4");
            // The screen text is read after two seconds each time, so the result window would have
            // time to appear.
            Assert.DoesNotContain("== Game Result ==", game.Run("wait 2", "screen"));
            // Ng1 brings back the position after d4 a third time, then Nf6: the second and third flagged moves.
            PlayAll("g8f6", "g1f3", "f6g8", "f3g1", "g8f6", "g1f3", "f6g8", "f3g1", "g8f6");
            Assert.DoesNotContain("== Game Result ==", game.Run("wait 2", "screen"));
            PlayAll("g1f3");
            // The tenth knight move is the one that makes the draw.
            Assert.Contains("Draw by threefold repetition. No Players win!", game.Run("wait 3", "screen"));
        }

        [Fact]
        public void ACheckmateGivesTheResultText()
        {
            using Game game = new Game();
            GameManager.StartNewLevel(2, PlayerIntellegenceNames.Human, PlayerIntellegenceNames.Human);
            // Bb4+ marks the white king until c3 answers it; Qxf7# marks the black king.
            PlayAll("e2e4", "e7e5", "d2d4", "f8b4");
            Assert.True(King("White").InCheck && !King("Black").InCheck);
            PlayAll("c2c3");
            Assert.False(King("White").InCheck);
            PlayAll("b8c6", "f1c4", "b4a5", "d1h5", "g8f6", "h5f7");
            Assert.True(King("Black").InCheckMate && !King("White").InCheckMate);

            // ResultTxt holds a line break and bold tags, while the screen check looks for the
            // same words as one plain line.
            string screen = game.Run("wait 3", "screen");
            Assert.Equal("Black is in checkmate.\n<b>Player White wins!</b>", GameObject.Find("GameResult").GetComponent<GameResultWindowScript>().ResultTxt);
            Assert.Contains("== Game Result ==", screen);
            Assert.Contains("Black is in checkmate. Player White wins!", screen);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
}
