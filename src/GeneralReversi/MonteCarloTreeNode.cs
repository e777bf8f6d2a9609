/*
 * A Monte Carlo tree node recording the move leading to it, the side to move, visits, reward and a
 * UCB1 value starting as NaN; SetChildren expands it.
 */
using UnityEngine;

namespace GeneralReversi{
	public class MonteCarloTreeNode{
		public LinkedPosition linkedPosition;
		public State turn;
		public int search;
		public double reward;
		public double ucb1;
		public MonteCarloTreeNode parent;
		public MonteCarloTreeNode[] children;

		public MonteCarloTreeNode(LinkedPosition linkedPosition, State turn){
			this.linkedPosition = linkedPosition;
			this.turn = turn;
			search = 0;
			reward = 0;
			ucb1 = double.NaN;
			parent = null;
			children = null;
		}

		public void SetChildren(Board board){
			var movablePositions = board.MovablePositions(turn);

			// With no legal move, a single pass child for the opponent is created; if neither side
			// can move, children stays null, marking a terminal node.
			if(movablePositions.Length == 0){
				if(!board.CanMove(turn.Not())){
					children = null;
				}else{
					children = new MonteCarloTreeNode[]{new MonteCarloTreeNode(LinkedPosition.Out, turn.Not())};
					children[0].parent = this;
				}
			}
			else{
				children = new MonteCarloTreeNode[movablePositions.Length];
				for(int i = 0; i < movablePositions.Length; i++){
					children[i] = new MonteCarloTreeNode(movablePositions[i], turn.Not());
					children[i].parent = this;
				}
			}
		}
	}
}
