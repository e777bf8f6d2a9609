/*
 * Tests online play between separate dotnet processes of the start program. Each Copy gets its own
 * HOME, player name and shared room port through environment variables, reads commands on standard
 * input, and collects standard output for WaitFor to poll. Commands are queued per process, so the
 * order of Send calls across the two copies decides who searches and who joins first. One deadline
 * bounds all the waits of a test, and disposing a Copy ends its process and removes its home
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>Online play between copies of the start program, each in its own process and home folder.</summary>
    public class OnlineTests
    {
        /// <summary>
        /// These commands open the online lobby from the main menu. They are sent again whenever a
        /// copy must reach that panel.
        /// </summary>
        static readonly string[] OpenLobby = { "wait 2", "press Menu", "wait 1", "press Online Game", "wait 1.5" };

        [Fact]
        public void TwoCopiesPlayOneMoveEachThroughTheRoom()
        {
            int port = FreePort();
            // One deadline for the whole test: every WaitFor below shares these 60 seconds.
            DateTime deadline = DateTime.UtcNow.AddSeconds(60);
            using Copy alice = new Copy("Alice", port), bob = new Copy("Bob", port);
            alice.Send(OpenLobby);
            bob.Send(OpenLobby);
            // Alice searches first, so she waits on the port, is the first participant and moves first.
            alice.Send("press Sign in", "wait 0.5", "screen");
            Assert.True(alice.WaitFor("Searching for an opponent", deadline), alice.Output);
            // Alice runs no frames until Bob has read the lobby, so her name message does not replace it yet.
            bob.Send("press Sign in", "wait 1");
            bob.Send(OpenLobby);
            bob.Send("screen");
            // The lobby lists both names in joining order, Alice first.
            Assert.True(bob.WaitFor("== Online Game ==\n  Alice Bob\n", deadline), bob.Output);
            alice.Send("wait 3", "screen");
            bob.Send("wait 3", "screen");
            foreach (Copy copy in new[] { alice, bob })
            {
                // Both copies must show Alice as Black and Bob as White, each under an avatar.
                Assert.True(copy.WaitFor("== Black ==\n  (Avatar)\n  Alice", deadline), copy.Output);
                Assert.True(copy.WaitFor("== White ==\n  (Avatar)\n  Bob", deadline), copy.Output);
            }

            alice.Send("click d6", "wait 1", "screen");
            bob.Send("wait 2", "screen");
            // A move clicked in one copy must appear in the other copy's history.
            Assert.True(bob.WaitFor(" B: d6 ", deadline), bob.Output);
            bob.Send("click c6", "wait 1", "screen");
            alice.Send("wait 2", "screen");
            Assert.True(alice.WaitFor(" B: d6   W: c6 ", deadline), alice.Output);
            Assert.True(bob.WaitFor(" B: d6   W: c6 ", deadline), bob.Output);

            // Bob leaves from the open lobby; Alice's computer takes over Bob's side and answers her next move.
            bob.Send("press Leave the game", "wait 1", "screen");
            Assert.True(bob.WaitFor("You have canceled the game", deadline), bob.Output);
            alice.Send("wait 1", "click b6", "wait 2", "screen");
            Assert.True(alice.WaitFor(" B: b6   W: ", deadline), alice.Output);
            Assert.DoesNotContain("Exception", alice.Output + bob.Output);

            // A new room; Bob's program is then killed with no leave, and Alice's computer takes over again.
            alice.Clear();
            bob.Clear();
            alice.Send(OpenLobby);
            alice.Send("press Start an Online Game", "wait 0.5", "screen");
            Assert.True(alice.WaitFor("Searching for an opponent", deadline), alice.Output);
            bob.Send("press Start an Online Game", "wait 3", "screen");
            alice.Send("wait 3");
            Assert.True(bob.WaitFor("(Avatar)\n  Alice", deadline), bob.Output);
            // Killing the process means no leave message is sent. Alice's next move must still get
            // an answer.
            bob.Kill();
            alice.Send("wait 1", "click d6", "wait 2", "screen");
            Assert.True(alice.WaitFor(" B: d6   W: ", deadline), alice.Output);
            Assert.DoesNotContain("Exception", alice.Output);
        }

        [Fact]
        public void WithNoOtherCopyTheSearchGivesUpAndTheGameGoesOn()
        {
            using Copy solo = new Copy("Solo", FreePort());
            solo.Send(OpenLobby);
            // The long wait lets the search run out before the screen is printed. Close then
            // dismisses the message, and a local move follows.
            solo.Send("press Sign in", "wait 17", "screen", "press Close", "wait 1", "click d6", "wait 1", "screen");
            DateTime deadline = DateTime.UtcNow.AddSeconds(60);
            Assert.True(solo.WaitFor("Something goes wrong", deadline), solo.Output);
            Assert.True(solo.WaitFor(" B: d6 ", deadline), solo.Output);
        }

        static int FreePort()
        {
            // Port 0 makes the system pick a free loopback port. The listener is stopped at once
            // so the copies can bind that number.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A copy of the start program fed commands on its standard input.</summary>
        sealed class Copy : IDisposable
        {
            readonly Process process;
            readonly string home = Path.Combine(Path.GetTempPath(), "reversi-online-" + Guid.NewGuid().ToString("N"));
            readonly StringBuilder output = new StringBuilder();

            public Copy(string name, int port)
            {
                Directory.CreateDirectory(Path.Combine(home, "Documents"));
                // Runs Example.dll from the test output folder through dotnet, in the copy's own
                // home folder.
                ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
                {
                    RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = home
                };
                start.Environment["HOME"] = home;
                start.Environment["REVERSI_PLAYER_NAME"] = name;
                start.Environment["REVERSI_ROOM_PORT"] = port.ToString();
                process = Process.Start(start);
                // The handler runs on another thread, hence the lock. Each line is stored with a
                // '\n'; a null line at the end of the stream adds only the '\n'.
                process.OutputDataReceived += (sender, line) => { lock (output) output.Append(line.Data).Append('\n'); };
                process.BeginOutputReadLine();
            }

            public string Output { get { lock (output) return output.ToString(); } }

            public void Clear() { lock (output) output.Clear(); }

            public void Kill()
            {
                // Kill(true) ends the whole process tree, and the wait lets the exit finish before
                // the test goes on.
                process.Kill(true);
                process.WaitForExit();
            }

            public void Send(params string[] commands)
            {
                foreach (string command in commands) process.StandardInput.WriteLine(command);
                // The flush sends all the lines now, not when the buffer fills.
                process.StandardInput.Flush();
            }

            /// <summary>Waits until the output holds the text, or the deadline passes.</summary>
            public bool WaitFor(string text, DateTime deadline)
            {
                // Polls every 100 ms over everything collected since the last Clear, so text
                // printed by an earlier screen command also counts.
                while (!Output.Contains(text))
                {
                    if (DateTime.UtcNow > deadline) return false;
                    Thread.Sleep(100);
                }
                return true;
            }

            public void Dispose()
            {
                // The process is killed only if still running and must have exited before its home
                // folder is deleted recursively.
                if (!process.HasExited) process.Kill(true);
                process.WaitForExit();
                process.Dispose();
                Directory.Delete(home, true);
            }
        }
    }
}
