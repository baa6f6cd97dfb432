// Stand-in for the Unity engine's player loop: the frame loop that the Player runs, the queue of work handed to
// the main thread (HTTP callbacks), and the Player's settings that the other stand-ins read. Not part of Unity's API.
using System;
using System.Collections.Concurrent;

namespace StandIn
{
    public static class MainThread
    {
        static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

        /// <summary>Runs the action on the main thread at the start of the next frame.</summary>
        public static void Post(Action action) => queue.Enqueue(action);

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
