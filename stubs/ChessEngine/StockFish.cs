// Stands in for the Stockfish port the scripts call (namespace StockFish): the position and the
// "go" line go to the stockfish program; its best move comes back on a background thread and is
// published (Search.BestMove, Search.BoardPositionChanged) on the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ChessEngine;

namespace StockFish
{
    public class Engine
    {
        public Engine() => FrameQueue.Ensure();

        public static class Threads
        {
            public static object main() => null;
        }
    }

    public class Position
    {
        internal string Command;
        public Position(string fen, int chess960, object thread) => Command = "position fen " + fen;
    }

    public static class Misc
    {
        /// <summary>The words of the input, the first on top.</summary>
        public static Stack<string> CreateStack(string input) => new Stack<string>(input.Split(' ', StringSplitOptions.RemoveEmptyEntries).Reverse());
    }

    public static class Uci
    {
        /// <summary>Takes "startpos moves ..." or "fen ... moves ...".</summary>
        public static void position(Position pos, Stack<string> stack) => pos.Command = "position " + string.Join(" ", stack);

        /// <summary>Takes the "go" arguments, e.g. "movetime 2000 depth 5"; the answer comes later (Search).</summary>
        public static void go(Position pos, Stack<string> stack)
        {
            string position = pos.Command, go = "go " + string.Join(" ", stack);
            FrameQueue.Ensure();
            Search.RaiseThinkingBeginning();
            new Thread(() =>
            {
                string best = UciProgram.Search(position, go);
                FrameQueue.Post(() =>
                {
                    Search.BestMove = best;
                    Search.RaiseBoardPositionChanged();
                });
            }) { IsBackground = true }.Start();
        }
    }

    public static class Search
    {
        public delegate void GameEvent();
        /// <summary>Raised on the frame loop when BestMove holds the answer of the last go (e.g. "e2e4", "(none)").</summary>
        public static event GameEvent BoardPositionChanged;
        public static event GameEvent ThinkingBeginningEvent;
        public static string BestMove;

        internal static void RaiseBoardPositionChanged() => BoardPositionChanged?.Invoke();
        internal static void RaiseThinkingBeginning() => ThinkingBeginningEvent?.Invoke();
    }
}
