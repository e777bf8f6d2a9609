/*
 * Finds a move with MTD(f): it runs repeated zero-width alpha-beta searches through the inherited
 * transposition search, narrowing a lower and upper bound until they meet. Bound and Transposition
 * pair such a bound range with a linked position. Choose resets the per-search counters and
 * per-depth arrays, then starts MTDf from a guess of zero.
 */
namespace GeneralReversi{
public class Bound{
	public int lower;
	public int upper;
	public Bound (int lower, int upper){
		this.lower = lower;
		this.upper = upper;
	}
}
public class Transposition{
	public Bound bound;
	public LinkedPosition linkedPosition;
	public Transposition (
		Bound bound,
		LinkedPosition linkedPosition){
		this.bound = bound;
		this.linkedPosition = linkedPosition;
	}
}
public class AlphaBetaMTDfPlayer : AlphaBetaTranspositionPlayer{
	public int countLoop;
	public AlphaBetaMTDfPlayer () : base(){
	}
	public override void Set(){
		this.evaluationFunction = Engine.evaluationFunction;
		this.depth = Engine.alphaBetaDepth;
		this.orderThreshold = Engine.alphaBetaOrderThreshold;
		this.transpositionThreshold = Engine.alphaBetaTranspositionThreshold;
		this.doRandom = Engine.alphaBetaRandom;
		this.random = Engine.random;
	}
	public virtual void WriteLogAndSetProgress(int countLoop, int lowerBound, int upperBound, int position){
	}
	public AlphaBetaInformation MTDf(Board board, State turn, int depth, int f, EvaluationFunction evaluationFunction,
	                                 int orderThreshold, bool doRandom){
		AlphaBetaInformation information = new AlphaBetaInformation();
		AlphaBetaInformation lastInformation = information;
		// g starts at the caller's guess f and becomes each pass's returned value.
		int lowerBound = -int.MaxValue, upperBound = int.MaxValue, g = f;
		bool doRepeat = false;
		while(lowerBound < upperBound){
			// The window is always (beta-1, beta); when g equals the lower bound it is raised,
			// e.g. lower 5 and g 5 gives the window (5, 6).
			int beta = (g == lowerBound ) ? g + 1 : g;
			lastInformation = information;
			information = this.AlphaBetaTransposition(board, turn, depth, beta -1, beta, evaluationFunction, orderThreshold, doRandom);
			g = information.value;
			// A result below beta lowers the upper bound (fail low); otherwise it raises the lower
			// bound.
			if(g < beta){
				upperBound = g;
				doRepeat = true;
			}
			else{
				lowerBound = g;
				doRepeat = false;
			}
			countLoop ++;
			// Empty here; a subclass can override it to report each pass.
			WriteLogAndSetProgress(countLoop, lowerBound, upperBound, information.linkedPosition.position);
		}
		// After a final fail-low pass, the result of the pass before it is returned instead.
		if(doRepeat){
			information = lastInformation;
		}
		return information;
	}
	public override LinkedPosition Choose(Board board, State turn){
		int f = 0;
		this.Set();
		countEvaluation = 0;
		ctr = 0;
		emptyPositionsCount = board.emptyPositions.count;
		mtdf = true;
		value = new int[depth+1][];
		order = new int[depth+1][];
		countTranspositionUse = 0;
		countLoop = 0;

		// Each depth gets arrays with one slot per empty square.
		for(int dep = 0; dep <= depth; dep++){
			value[dep] = new int[emptyPositionsCount];
        	order[dep] = new int[emptyPositionsCount];
		}
		this.InitializeProgress();
		AlphaBetaInformation answer = this.MTDf(board, turn, depth, f, this.evaluationFunction, this.orderThreshold, this.doRandom);
		this.WriteLog();
		return answer.linkedPosition;
	}
}
}
