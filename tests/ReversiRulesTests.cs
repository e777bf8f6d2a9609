/*
 * Tests the rules engine by building positions directly on an engine's board and checking legal
 * moves, flips, disc counts, game end and the computer's choice. Setup overwrites the board,
 * prunes the empty list, recounts discs and refreshes the static list of legal moves, so it must
 * run before any move or choice that reads that list. Rows turns the board back into text for
 * whole-board comparisons.
 */
using System.Linq;
using GeneralReversi;
using Xunit;

namespace Tests{
	public class ReversiRulesTests{
		static Engine NewGame(bool whiteComputer){
			var engine = new Engine();
			engine.InitReversi(true, false, !whiteComputer, whiteComputer, 2);
			return engine;
		}

		// Lays out a position: rows from rank 8, 'B' black, 'W' white, anything else empty.
		// Filled squares leave the empty list, so the engine sees a consistent board.
		static Board Setup(Engine engine, State turn, params string[] rows){
			Board board = engine.board;
			for(int i = 0; i < 8; i++){
				for(int j = 0; j < 8; j++){
					char c = i < rows.Length ? rows[i][j] : '.';
					board.array[Board.Position(i, j)] = c == 'B' ? State.Black : c == 'W' ? State.White : State.Empty;
				}
			}
			// Walks the circular list from the node after the head sentinel back to the head,
			// dropping nodes whose square Setup filled.
			for(var lp = board.emptyPositions.head.next; lp != board.emptyPositions.head; lp = lp.next){
				if(board.array[lp.position] != State.Empty){
					board.emptyPositions.Remove(lp);
				}
			}
			board.countBlack = board.array.Count(s => s == State.Black);
			board.countWhite = board.array.Count(s => s == State.White);
			engine.turn = turn;
			// Recomputed last, after the board and turn are final, because ChooseAS and the
			// game-end test read this static list of legal moves.
			Engine.movablePositions = board.MovablePositions(turn);
			return board;
		}

		static string Rows(Board board){
			// Each square's State value indexes the string "-BW" to give '-', 'B' or 'W', and rows
			// run top to bottom as Setup reads them, joined by '/'.
			return string.Join("/", Enumerable.Range(0, 8).Select(i => new string(Enumerable.Range(0, 8).Select(j =>
				"-BW"[(int)board.array[Board.Position(i, j)]]).ToArray())));
		}

		[Fact]
		public void OnlyMovesThatFlipAreOffered(){
			var engine = NewGame(false);
			// c6 touches White's d5 diagonally but brackets nothing.
			Assert.Null(engine.players[State.Black].ChooseAS(2, 2));
		}

		[Fact]
		public void MoveFlipsEveryBracketedLine(){
			var engine = NewGame(false);
			// c6 sits among eight Black discs, each with a White disc beyond it on one of the
			// eight lines, so 8 White plus 8 flipped plus the new disc gives 17.
			Board board = Setup(engine, State.White, "W.W.W...", ".BBB....", "WB.BW...", ".BBB....", "W.W.W...");
			board.Move(State.White, engine.players[State.White].ChooseAS(2, 2));
			Assert.Equal("W-W-W---/-WWW----/WWWWW---/-WWW----/W-W-W---/--------/--------/--------", Rows(board));
			// A score of -17 with 0 Black and 17 White shows the score is Black's count minus
			// White's.
			Assert.Equal((0, 17, -17), (board.countBlack, board.countWhite, board.score));
		}

		[Fact]
		public void GameEndsWhenNeitherCanMove(){
			var engine = NewGame(false);
			// Black at a8 and White at b8 leave c8 as Black's only move; playing it flips b8 and
			// leaves no White disc.
			Board board = Setup(engine, State.Black, "BW......");
			Assert.Equal("c8", Board.PositionString(Engine.movablePositions.Single().position));
			board.Move(State.Black, Engine.movablePositions[0]);
			Assert.False(board.CanMove(State.White) || board.CanMove(State.Black));
		}

		[Fact]
		public void ComputerTakesFreeCorner(){
			var engine = NewGame(true);
			// h1 brackets g2, f3 and e4 against White's d5; after the choice the board text must
			// be unchanged.
			Board board = Setup(engine, State.White, "........", "......W.", "...B.W..", "...WBB..", "...WBB..", "...W.B..", "...W..B.");
			string before = Rows(board);
			LinkedPosition choice = engine.players[State.White].Choose(board, State.White);
			Assert.Equal("h1", Board.PositionString(choice.position));
			Assert.Equal(before, Rows(board));
		}
	}
}
