// The queue of work handed to the main thread (HTTP callbacks), run at the start of the next frame as the engine runs
// its main-thread callbacks, and the mark of the Player's current start, which drops the work of an earlier start.
// Not part of Unity's API.
using System;
using System.Collections.Concurrent;

namespace StandIn
{
    public static class MainThread
    {
        static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

        /// <summary>This start of the player; each start of the Player makes a new one (its fresh statics).</summary>
        public static object Run = new object();

        /// <summary>Runs the action on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) => Post(Run, action);

        /// <summary>Runs the action at the start of the next frame, unless the player has started again since run, as a new
        /// process gets nothing of the last one's work.</summary>
        public static void Post(object run, Action action) => queue.Enqueue(() => { if (run == Run) action(); });

        internal static void RunPending()
        {
            int n = queue.Count;
            while (n-- > 0 && queue.TryDequeue(out var a))
            {
                try { a(); } catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }
    }
}
