// The Player's command line: starts the player with its options, then runs frames and one typed command a line
// from standard input between frames, until `quit` or the end of its input.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace StandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            var lines = new BlockingCollection<string>();
            new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
            using var player = new Player(args);
            while (!player.Stopped && !UnityEngine.Application.Quitting)
            {
                if (lines.TryTake(out var line)) { if (!player.Execute(line)) break; }
                else if (lines.IsCompleted) break;
                else player.Frame();
            }
        }
    }
}
