/*
 * Holds the reversi game state (players by colour, the board, the side to move) and, as statics,
 * the search settings the computer players read, a shared random source and the current side's
 * legal moves. InitReversi sets the depth from level and starts a fresh board with Black to move.
 */
using System.Collections.Generic;

namespace GeneralReversi{
	public class Engine{
		//レベル (読みの深さ) の数
		public const int levels = 6;
		//手番側の合法手。空ならパス
		public static LinkedPosition[] movablePositions;
		//コンピュータの設定 (AlphaBetaMTDfPlayer.Set が読む)
		public static EvaluationFunction evaluationFunction = EvaluationFunctions.Stable;
		public static int alphaBetaDepth = 2;
		public static int alphaBetaOrderThreshold = 3;
		public static int alphaBetaTranspositionThreshold = 2;
		public static bool alphaBetaRandom = true;
		public static System.Random random = new System.Random();

		public Dictionary<State, Player> players;
		public Board board;
		public State turn;
		public int phase;

		//人の側は HumanPlayer、他方はコンピュータ。level は読みの深さ (1 から 6)。黒が先手
		public void InitReversi(bool blackHuman, bool blackComputer, bool whiteHuman, bool whiteComputer, int level){
			alphaBetaDepth = level;
			players = new Dictionary<State, Player>();
			players[State.Black] = blackHuman ? new HumanPlayer() : (Player)new AlphaBetaMTDfPlayer();
			players[State.White] = whiteHuman ? new HumanPlayer() : (Player)new AlphaBetaMTDfPlayer();
			board = new Board();
			turn = State.Black;
			phase = 0;
			movablePositions = board.MovablePositions(turn);
		}

		//通信対戦で相手が抜けたら相手の側をコンピュータが打つ (先に打つ iamwhite 側が黒)
		public void HumanToComp(bool iamwhite){
			// Replaces the player for that colour with a new computer player; the board and turn
			// stay as they are.
			players[iamwhite ? State.White : State.Black] = new AlphaBetaMTDfPlayer();
		}
	}
}
