// Part of the chess engine stand-ins: the link to the stockfish program (its UCI commands over
// stdin/stdout) and the queue that brings background results onto the frame loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;

namespace ChessEngine
{
    internal class UciProgram
    {
        /// <summary>Answers rule questions (legal moves, checkers) on the frame thread.</summary>
        internal static readonly UciProgram Rules = new UciProgram();
        static UciProgram searcher;
        static readonly object gate = new object();
        readonly Process process;

        UciProgram()
        {
            process = Process.Start(new ProcessStartInfo(File.Exists("/usr/games/stockfish") ? "/usr/games/stockfish" : "stockfish")
            { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false });
            Ask("uci", "uciok");
        }

        /// <summary>Sends the command lines and returns the answer lines up to the one starting with end.</summary>
        internal List<string> Ask(string commands, string end)
        {
            process.StandardInput.WriteLine(commands);
            process.StandardInput.Flush();
            var lines = new List<string>();
            string line;
            do lines.Add(line = process.StandardOutput.ReadLine() ?? end);
            while (!line.StartsWith(end));
            return lines;
        }

        /// <summary>Runs one search on the second program (started once, one search at a time); returns the best move or null.</summary>
        internal static string Search(string position, string go)
        {
            lock (gate)
            {
                searcher ??= new UciProgram();
                string[] last = searcher.Ask(position + "\n" + go, "bestmove")[^1].Split(' ');
                return last.Length > 1 ? last[1] : null;
            }
        }
    }

    /// <summary>An object of its own, out of the scripts' way, whose Update runs, on the frame loop, the actions posted by background threads.</summary>
    internal class FrameQueue : MonoBehaviour
    {
        static readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();
        const string Name = "ChessEngineFrameQueue";

        /// <summary>Creates the object unless the scene has it; call it on the frame thread before posting.</summary>
        internal static void Ensure()
        {
            if (GameObject.Find(Name) == null)
                new GameObject(Name).AddComponent<FrameQueue>();
        }

        internal static void Post(Action action) => actions.Enqueue(action);

        void Update()
        {
            while (actions.TryDequeue(out Action action))
                action();
        }
    }
}
