/*
 * Searches reversi positions with fail-soft negamax alpha-beta over one Board, playing and taking
 * back moves in place with Move and Unmove, so the board is as it was when each call returns. At
 * depths from transpositionThreshold up, results are kept in a table keyed on the two colours' bit
 * patterns, the remaining depth and the side to move, as lower and upper bounds with a best move.
 * The table lives until InitializeProgress clears it. Deep nodes order their moves by a one-ply
 * evaluation held in the scratch arrays value and order. These must be allocated for every depth
 * searched and hold at least as many entries as there are moves.
 */
using System;
using System.Collections.Generic;

namespace GeneralReversi{
public abstract class AlphaBetaTranspositionPlayer : Player{
	//終局の石差に掛ける倍率。勝敗はどの評価値よりも優先される
	public const int finalScale = 10000000;
	public EvaluationFunction evaluationFunction;
	public int depth;
	public int orderThreshold;
	public int transpositionThreshold;
	public bool doRandom;
	public Random random;
	public int countEvaluation;
	public int ctr;
	public int emptyPositionsCount;
	public int countTranspositionUse;
	public bool mtdf;
	//[残り深さ][手] の並べ替え用の評価値と手の番号
	public int[][] value;
	public int[][] order;
	//(黒, 白, 残り深さと手番) ごとの値の上下限と最善手
	private Dictionary<(ulong, ulong, int), Transposition> transpositions = new Dictionary<(ulong, ulong, int), Transposition>();
	private static DescendingComparer comparer = new DescendingComparer();

	public abstract void Set();

	public void InitializeProgress(){
		transpositions.Clear();
	}

	public void WriteLog(){
		UnityEngine.Debug.Log((mtdf ? "MTDf" : "AlphaBeta") + " depth " + depth + ": nodes " + ctr + ", evaluations " + countEvaluation + ", transpositions " + countTranspositionUse);
	}

	private static (ulong, ulong, int) Key(Board board, State turn, int depth){
		ulong black = 0, white = 0;
		for(int i = 0; i < Board.size * Board.size; i++){
			State state = board.array[Board.Position(i / Board.size, i % Board.size)];
			// Each square shifts the earlier bits up, so after 64 squares the first square sits in
			// the highest bit; the off-board cells are never read.
			black = black << 1 | (state == State.Black ? 1UL : 0UL);
			white = white << 1 | (state == State.White ? 1UL : 0UL);
		}
		// turn is 0 to 2, so depth * 4 + turn keeps the entries apart: depth 3 gives 14 with White
		// (2) and 13 with Black.
		return (black, white, depth * 4 + (int)turn);
	}

	//fail-soft の negamax alpha-beta 法。値は手番側から見たもの (評価関数は黒から見るので turn.Sign() を掛ける)
	public AlphaBetaInformation AlphaBetaTransposition(Board board, State turn, int depth, int alpha, int beta,
	                                                   EvaluationFunction evaluationFunction, int orderThreshold, bool doRandom){
		ctr++;
		int sign = turn.Sign();
		//全滅は終局
		if(board.countBlack == 0 || board.countWhite == 0){
			// A wipe-out scores the disc difference. Black 10 and white 0 gives 10 * 10000000 =
			// 100000000 with Black to move, and the negation with White to move.
			return new AlphaBetaInformation(sign * board.score * finalScale, LinkedPosition.Out);
		}
		if(depth == 0){
			countEvaluation++;
			return new AlphaBetaInformation(sign * evaluationFunction(board, turn), LinkedPosition.Out);
		}
		bool useTable = depth >= transpositionThreshold;
		var key = useTable ? Key(board, turn, depth) : default;
		Transposition transposition = null;
		if(useTable && transpositions.TryGetValue(key, out transposition)){
			countTranspositionUse++;
			Bound known = transposition.bound;
			if(known.lower >= beta){
				return new AlphaBetaInformation(known.lower, transposition.linkedPosition);
			}
			if(known.upper <= alpha){
				return new AlphaBetaInformation(known.upper, transposition.linkedPosition);
			}
			alpha = Math.Max(alpha, known.lower);
			beta = Math.Min(beta, known.upper);
		}
		int best;
		LinkedPosition bestPosition = LinkedPosition.Out;
		LinkedPosition[] moves = board.MovablePositions(turn);
		int n = moves.Length;
		if(n == 0){
			//パス。両者とも打てなければ終局で、石差で決まる
			best = board.CanMove(turn.Not())
				? -AlphaBetaTransposition(board, turn.Not(), depth, -beta, -alpha, evaluationFunction, orderThreshold, doRandom).value
				: sign * board.score * finalScale;
		}else{
			// Each depth has its own row, so the recursive calls at depth - 1 do not overwrite the
			// order being walked here.
			int[] o = order[depth], v = value[depth];
			for(int i = 0; i < n; i++){
				o[i] = i;
			}
			//深い所では打った後の評価値の高い手から読む
			if(depth >= orderThreshold){
				for(int i = 0; i < n; i++){
					board.Move(turn, moves[i]);
					v[i] = sign * evaluationFunction(board, turn.Not());
					countEvaluation++;
					board.Unmove();
				}
				Array.Sort(v, o, 0, n, comparer);
			}
			best = -int.MaxValue;
			int a = alpha, ties = 0;
			for(int k = 0; k < n; k++){
				LinkedPosition move = moves[o[k]];
				board.Move(turn, move);
				int g = -AlphaBetaTransposition(board, turn.Not(), depth - 1, -beta, -a, evaluationFunction, orderThreshold, doRandom).value;
				board.Unmove();
				if(g > best){
					best = g;
					bestPosition = move;
					ties = 1;
				}else if(g == best && doRandom && random.Next(++ties) == 0){
					//同点の手から一様に選ぶ
					bestPosition = move;
				}
				a = Math.Max(a, best);
				if(a >= beta){
					break;
				}
			}
		}
		if(useTable){
			// The stored bound tightens. A best inside the window is exact and sets both ends; a
			// best at or below alpha only caps the upper end; a best at or above beta only raises
			// the lower end. alpha and beta here are already narrowed by the table.
			Bound bound = transposition != null ? transposition.bound : new Bound(-int.MaxValue, int.MaxValue);
			if(best > alpha){
				bound.lower = best;
			}
			if(best < beta){
				bound.upper = best;
			}
			transpositions[key] = new Transposition(bound, bestPosition);
		}
		return new AlphaBetaInformation(best, bestPosition);
	}
}
}
