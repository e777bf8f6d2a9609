/*
 * Keeps an 8-by-8 reversi board as a flat array with a border of empty cells, along with a
 * circular list of the empty squares, the disc counts and a stack of played moves. Move flips
 * discs and records what it flipped. Unmove pops that record and reverses it exactly, so moves can
 * be played and taken back in strict last-in, first-out order. Legal moves are found by scanning
 * only the empty squares in the list, each with the directions worked out in the constructor.
 */
using System.Collections.Generic;
using System.Linq;

namespace GeneralReversi{
	//空き升の双方向リスト。番兵 head で環状につなぐ
	public class PositionList{
		public LinkedPosition head = new LinkedPosition(-1, null, false);
		public int count;

		public PositionList(){
			// An empty list is the sentinel pointing at itself, so Add and Remove need no null
			// checks.
			head.previous = head.next = head;
		}

		public void Add(LinkedPosition linkedPosition){
			linkedPosition.previous = head.previous;
			linkedPosition.next = head;
			head.previous.next = linkedPosition;
			head.previous = linkedPosition;
			count++;
		}

		public void Remove(LinkedPosition linkedPosition){
			linkedPosition.previous.next = linkedPosition.next;
			linkedPosition.next.previous = linkedPosition.previous;
			count--;
		}

		//Remove の逆順に呼ぶと元の位置に戻る
		public void Restore(LinkedPosition linkedPosition){
			// This works because a removed node keeps its own previous and next, and restoring in
			// the reverse order of removal makes those neighbours current again.
			linkedPosition.previous.next = linkedPosition;
			linkedPosition.next.previous = linkedPosition;
			count++;
		}
	}

	public class Board{
		public const int size = 8;
		//位置 = (行 + 1) * (size + 1) + 列 + 1。行 0 は 8 段目、列 0 は a 筋。
		//列 -1 (= 前の行の列 size) と行 -1, size の升は盤外で、いつも Empty
		public static readonly int[] corners = {Position(0, 0), Position(0, size - 1), Position(size - 1, 0), Position(size - 1, size - 1)};

		/// <summary>
		/// A stride of size + 1 = 9 leaves a single empty column between rows, so Position(0, 0) is
		/// 10 and Position(7, 7) is 80. The farthest step, from 80 by Vector(1, 1) = 10, reads cell
		/// 90, the last of 10 * 9 + 1 = 91 cells.
		/// </summary>
		public State[] array = new State[(size + 2) * (size + 1) + 1];
		public PositionList emptyPositions = new PositionList();
		public int countBlack;
		public int countWhite;
		private Stack<MoveInformation> history = new Stack<MoveInformation>();

		//石差 (黒 - 白)
		public int score{
			get{ return countBlack - countWhite; }
		}

		//初期配置: 中央の d5, e4 が白、e5, d4 が黒
		public Board(){
			int h = size / 2;
			array[Position(h - 1, h - 1)] = array[Position(h, h)] = State.White;
			array[Position(h - 1, h)] = array[Position(h, h - 1)] = State.Black;
			countBlack = countWhite = 2;
			for(int i = 0; i < size; i++){
				for(int j = 0; j < size; j++){
					int position = Position(i, j);
					if(array[position] != State.Empty){
						continue;
					}
					//2 升先が盤内の方向でしか石は返らない
					var directions = new List<int>();
					for(int x = -1; x <= 1; x++){
						for(int y = -1; y <= 1; y++){
							// A direction needs the cell two steps away to be on the board, one
							// step to flip and one to close. From a1, for example, only three
							// directions remain.
							if((x != 0 || y != 0) && Inside(i + 2 * x) && Inside(j + 2 * y)){
								directions.Add(Vector(x, y));
							}
						}
					}
					emptyPositions.Add(new LinkedPosition(position, directions.ToArray(), corners.Contains(position)));
				}
			}
		}

		private static bool Inside(int k){
			return 0 <= k && k < size;
		}

		public static int Position(int x, int y){
			return (x + 1) * (size + 1) + y + 1;
		}

		public static int PositionX(int position){
			return position / (size + 1) - 1;
		}

		public static int PositionY(int position){
			return position % (size + 1) - 1;
		}

		public static int Vector(int x, int y){
			return x * (size + 1) + y;
		}

		//棋譜用の升名 ("e4")
		public static string PositionString(int position){
			return (char)('a' + PositionY(position)) + (size - PositionX(position)).ToString();
		}

		//升番号 1 から size * size (行ごと)
		public static int PosBoard(int position){
			return PositionX(position) * size + PositionY(position) + 1;
		}

		//打てば石を返せる空き升
		private IEnumerable<LinkedPosition> Movables(State turn){
			State other = turn.Not();
			for(LinkedPosition linkedPosition = emptyPositions.head.next; linkedPosition != emptyPositions.head; linkedPosition = linkedPosition.next){
				foreach(int vector in linkedPosition.directions){
					int position = linkedPosition.position + vector;
					// The first neighbour must be the opponent's. The run then stops at the first
					// cell not of that colour, the border included, and the square is movable when
					// that cell is the mover's own.
					if(array[position] != other){
						continue;
					}
					while(array[position] == other){
						position += vector;
					}
					if(array[position] == turn){
						// The break yields each square once, even when several of its directions
						// flip discs.
						yield return linkedPosition;
						break;
					}
				}
			}
		}

		public LinkedPosition[] MovablePositions(State turn){
			return Movables(turn).ToArray();
		}

		public bool CanMove(State turn){
			return Movables(turn).Any();
		}

		public int Movable(State turn){
			return Movables(turn).Count();
		}

		//隅は 4 手分に数える
		public int WeightedMovable(State turn){
			// Two corner moves and one other move give 9.
			return Movables(turn).Sum(linkedPosition => linkedPosition.corner ? 4 : 1);
		}

		//合法手であることは呼び出し側が保証する
		public void Move(State turn, LinkedPosition linkedPosition){
			State other = turn.Not();
			var reversed = new List<int>();
			foreach(int vector in linkedPosition.directions){
				int position = linkedPosition.position + vector;
				while(array[position] == other){
					position += vector;
				}
				if(array[position] != turn){
					continue;
				}
				// Walks back from the closing disc to just before the placed one, flipping the
				// run. Directions that end on an empty or border cell are skipped.
				for(position -= vector; position != linkedPosition.position; position -= vector){
					array[position] = turn;
					reversed.Add(position);
				}
			}
			array[linkedPosition.position] = turn;
			emptyPositions.Remove(linkedPosition);
			// Black placing one disc with 3 flips turns counts of 10 and 6 into 14 and 3, and
			// Unmove's Count(turn, -1, -3) turns them back.
			Count(turn, 1, reversed.Count);
			history.Push(new MoveInformation(turn, linkedPosition, reversed.ToArray()));
		}

		//直前の着手を戻す (パスは記録されない)。戻す手が無ければそのまま
		public Board Unmove(){
			if(history.Count == 0){
				return this;
			}
			MoveInformation information = history.Pop();
			State other = information.turn.Not();
			foreach(int position in information.reversedPositions){
				array[position] = other;
			}
			array[information.linkedPosition.position] = State.Empty;
			emptyPositions.Restore(information.linkedPosition);
			Count(information.turn, -1, -information.reversedPositions.Length);
			return this;
		}

		private void Count(State turn, int placed, int reversed){
			if(turn == State.Black){
				countBlack += placed + reversed;
				countWhite -= reversed;
			}else{
				countWhite += placed + reversed;
				countBlack -= reversed;
			}
		}
	}
}
