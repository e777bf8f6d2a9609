/*
 * Static board evaluators that take a board and the side to move and return an int score. Corner
 * and Stable add the Black-minus-White mobility from Movable as a small tie-breaker under much
 * larger corner and stability weights.
 */
using UnityEngine;
using System.Linq;

namespace GeneralReversi{
	public static class EvaluationFunctions{

		//石差だけで評価
		public static int Score(Board board, State turn){
			return board.score;
		}

		//着手可能数
		public static int Movable(Board board, State turn){
			return board.Movable(State.Black) - board.Movable(State.White);
		}

		/// <summary>
		/// Unlike Movable, this counts only the given side's moves and signs them by turn.Sign().
		/// </summary>
		public static int Movable2(Board board, State turn){
			return turn.Sign() * board.Movable(turn);
		}

		public static int Movable3(Board board, State turn){
			return turn.Sign() * board.WeightedMovable(turn);
		}

		//角所有数
		public static int Corner(Board board, State turn){
			var cornerStates = Board.corners.Select(position => board.array[position]).ToArray();

			int countBlack = cornerStates.Count(state => state == State.Black);
			int countWhite = cornerStates.Count(state => state == State.White);

			// Each corner is worth 1000, so corners outweigh mobility: Black with two corners,
			// White with one, and mobility 5 to 3 gives 1000 + 2 = 1002.
			return (countBlack - countWhite) * 1000 + Movable(board, turn);
		}

		//確定石
		//0行 0列 0斜め にある石は確実にひっくり返らないので評価対象にする
		//評価が重い
		public static int Stable(Board board, State turn){
			int score = 0;

			//黒白どちらかの石が全て無くなった場合の評価
			if(board.countBlack == 0){
				return -int.MaxValue;
			}else if(board.countWhite == 0){
				return  int.MaxValue;
			}


			foreach(int corner in Board.corners){
				//四隅から伸びている方向を登録する
				System.Func<int, int> zeroOrPlus = i => i == 0 ? 1 : -1;
				int[] directions = new int[]{Board.Vector(zeroOrPlus(Board.PositionX(corner)), 0), Board.Vector(0, zeroOrPlus(Board.PositionY(corner)))};

				//四隅が空の場合
				if(board.array[corner] == State.Empty){
					//空きならその方向と斜め方向にある石を評価から除く(マイナス倍で褒める)
					foreach(int vector in directions){
						int position = corner + vector;
						score += board.array[position].Sign() * -100000;
					}
					int positionDirectionPlus = corner + directions[0] + directions[1];
					score += board.array[positionDirectionPlus].Sign() * -100000;
				}

				//四隅が埋まっている場合
				else{
					//corner から 各方向に確定石探索を始めそれぞれで
					//piece[X][Y] 0 or 1 ・・・(Y + X) 確定石かどうか
					//edge[X][Y] 0 or 1 ・・・(Y + X) 端を繋がる石が取れない方向

					//piece[X][Y] = piece[X][Y-1] && piece[X-1][Y+1] && board[X][Y] なら確定石且つ ++ 
					//edge[X][Y] = edge[X-1][Y] && edge[X+1][Y-1] && board[X][Y] なら端石且つ ++
					//X * Y * directions = 15^3 * 4 = 13.5k
					bool[,] piece = new bool[Board.size, Board.size];
					bool[,] edge = new bool[Board.size, Board.size];
					bool[,] p = piece; bool[,] e = edge;

					State cornerState = board.array[corner];

					int X = Board.PositionX(corner); int Y = Board.PositionY(corner);
					edge[Board.PositionX(corner), Board.PositionY(corner)] = p[X, Y] = true;
					//四隅の確定石を登録この時点で確定石に含まれる石が着手することは出来ないことに注意する
					score += cornerState.Sign() * 1000000;
					// Walks each edge away from the corner while stones match the corner colour,
					// adding 1000 each and seeding piece and edge.
					foreach(int vector in directions){
						int nowPosition = corner + vector;
						while(board.array[nowPosition] == cornerState){
							p[Board.PositionX(nowPosition), Board.PositionY(nowPosition)] = e[Board.PositionX(nowPosition), Board.PositionY(nowPosition)] = true;
							score += cornerState.Sign() * 1000;
							nowPosition += vector;
						}
					}

					int x = zeroOrPlus(Board.PositionX(corner));
					int y = zeroOrPlus(Board.PositionY(corner));
					// Maps a negative offset to an index from the far side: with size 8 and x =
					// -1, segment(-3) = 8 - 1 - 3 = 4.
					System.Func<int, int> segment = (i) => i >= 0 ? i : Board.size - 1 + i;

					// Sweeps the diagonals i + j = sum outward; a square enters piece when its
					// corner-ward neighbour and diagonal neighbour are in piece and it holds the
					// corner colour, and edge checks the mirrored pair.
					for(int sum = 2; sum < Board.size; sum++){
						//繋がっている確定石の数
						int count;

						//piece更新 Y + X = sum にある石について
						for(int i = 1; i < sum; i++){
							//盤面方向左下の石の場所
							int u = segment(x * i);
							int d = segment(y * (sum - i));

							int r = segment(x * (sum - i));
							int l = segment(y * i);

							int nextUX = u + x * 0; int nextUY = d + y * -1;
							int nextDX = u + x * -1; int nextDY = d + y * 1;
							int nextLX = r + x * -1; int nextLY = l + y * 0;
							int nextRX = r + x * 1; int nextRY = l + y * -1;
							p[u, d] = p[nextUX, nextUY] && p[nextDX, nextDY] && board.array[Board.Position(u, d)] == cornerState;
							e[r, l] = e[nextLX, nextLY] && e[nextRX, nextRY] && board.array[Board.Position(r, l)] == cornerState;
						}

						//count更新
						count = 0;
						for(int i = 1; i < sum; i++){
							//盤面方向左下の石の場所
							int u = segment(x * i);
							int d = segment(y * (sum - i));
							if(p[u, d] || e[u, d]){
								count++;
							}
						}

						//失敗したらbreak
						if(count == 0){
							break;
						}

						score += cornerState.Sign() * 1000 * count;
					}
				}
			}

			score += Movable(board, turn);

			return score;
		}
	}
}
