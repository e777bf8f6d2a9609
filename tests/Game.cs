using System;
using System.IO;
using UnityEngine.StandIn;

namespace Tests
{
    /// <summary>
    /// Starts the start program's scene in a fresh home folder and runs its commands, with what
    /// the game logs captured.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public readonly string Documents;
        readonly StringWriter log = new StringWriter();
        readonly TextWriter console = Console.Out;

        public Game(string documents = null)
        {
            Documents = documents ?? Path.Combine(Path.GetTempPath(), "reversi-test-" + Guid.NewGuid().ToString("N"), "Documents");
            Directory.CreateDirectory(Documents);
            Environment.SetEnvironmentVariable("HOME", Path.GetDirectoryName(Documents));
            Console.SetOut(log);
            Scene.Build();
            Loop.StartScene();
            Loop.Frame();
        }

        /// <summary>Runs the commands, unpaced; returns what they printed.</summary>
        public string Run(params string[] commands)
        {
            string printed = string.Empty;
            foreach (string command in commands) printed += Program.Command(command, false);
            return printed;
        }

        public string Log => log.ToString();

        public void Dispose()
        {
            Console.SetOut(console);
        }
    }
}
