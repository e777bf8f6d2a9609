namespace GeneralReversi{
	//升の状態。盤外の番兵も Empty なので、石をたどる走査はそこで止まる
	public enum State{
		Empty,
		Black,
		White
	}

	public static class Extension{
		//相手の色 (Empty はそのまま)
		public static State Not(this State state){
			return state == State.Black ? State.White : state == State.White ? State.Black : State.Empty;
		}

		//黒から見た符号: 黒 1, 白 -1, 空 0
		public static int Sign(this State state){
			return state == State.Black ? 1 : state == State.White ? -1 : 0;
		}
	}

	//局面の評価値 (黒から見た値)。turn は手番
	public delegate int EvaluationFunction(Board board, State turn);
}
