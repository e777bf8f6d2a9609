/*
 * Defines the data types a Reversi engine passes around and the ways a player picks a move.
 * LinkedPosition is a node in a doubly linked list of board positions, carrying its scan
 * directions and a corner flag. MoveInformation records who moved, where, and which positions were
 * reversed. Each player returns one entry from Engine.movablePositions: ChooseAS and HumanPlayer
 * look up a given square, and RandomPlayer picks one at random.
 */
using System;

namespace GeneralReversi
{
    /// <summary>
    /// Bundles a board, the side to move, a search depth and an evaluation function into one
    /// object.
    /// </summary>
    public class Tuple
    {
        public Tuple(Board b, State s, int d, EvaluationFunction ef)
        {
            board = b;
            turn = s;
            depth = d;
            evaluationFunction = ef;
        }
        public Board board { get; set; }
        public State turn { get; set; }
        public int depth { get; set; }
        public EvaluationFunction evaluationFunction { get; set; }
    }

    public class LinkedPosition
    {
        /// <summary>
        /// Shared node with position -1 and no directions, usable as an out-of-board marker.
        /// </summary>
        public static LinkedPosition Out = new LinkedPosition(-1, null, false);

        public LinkedPosition previous;
        public LinkedPosition next;
        public int position;
        public int[] directions;
        public bool corner;

        public LinkedPosition(int position, int[] directions, bool corner)
        {
            this.position = position;
            this.directions = directions;
            this.corner = corner;
        }
    }

    public class MoveInformation
    {
        public State turn;
        public LinkedPosition linkedPosition;
        public int[] reversedPositions;

        public MoveInformation(State turn, LinkedPosition linkedPosition, int[] reversedPositions)
        {
            this.turn = turn;
            this.linkedPosition = linkedPosition;
            this.reversedPositions = reversedPositions;
        }
    }

    public abstract class Player
    {
        private int position;
        public abstract LinkedPosition Choose(Board board, State turn);
        protected Player() { }

        /// <summary>
        /// Converts coordinates with Board.Position and returns the matching legal move, or null if
        /// the square is not currently movable.
        /// </summary>
        public LinkedPosition ChooseAS(int posX, int posY)
        {
            position = Board.Position(posX, posY);
            LinkedPosition lp = Array.Find(Engine.movablePositions, linkedPosition => linkedPosition.position == position);
            if (lp != null)
            {
                return lp;
            }
            else
            {
                UnityEngine.Debug.Log("Unmovable");
                return null;
            }
        }
    }

    public class HumanPlayer : Player
    {
        private bool hasChoosen;
        private int position;

        public HumanPlayer()
        {

        }
        public void HasChoosen(int x, int y)
        {
            position = Board.Position(x, y);
            hasChoosen = true;
        }

        /// <summary>
        /// Returns null until HasChoosen has been called. The flag is not cleared here, so later
        /// calls look up the same stored position again.
        /// </summary>
        public override LinkedPosition Choose(Board board, State turn)
        {
            if (hasChoosen)
            {
                LinkedPosition lp = Array.Find(Engine.movablePositions, linkedPosition => linkedPosition.position == position);
                if (lp != null)
                {
                    return lp;
                }
                else
                {
                    UnityEngine.Debug.Log("Unmovable");
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
    }

    public class RandomPlayer : Player
    {
        public RandomPlayer() { }
        public override LinkedPosition Choose(Board board, State turn)
        {
            // Next returns an index from 0 up to Length - 1, so each legal move is equally likely.
            // This needs at least one movable position.
            int i = Engine.random.Next(Engine.movablePositions.Length);
            return Engine.movablePositions[i];

        }
    }
}
