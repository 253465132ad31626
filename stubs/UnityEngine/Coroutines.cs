// Stand-in for Unity's engine: coroutines and their yield instructions (null and numbers = one frame,
// WaitForSeconds in scaled game time, WaitForEndOfFrame, a nested Coroutine, a ResourceRequest).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, Frame, Seconds, EndOfFrame, Routine }
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Wait wait;
        internal int frame;
        internal float until;
        internal Coroutine child;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                // Recorded as a warning here; Unity logs this message as an error.
                Engine.Warn("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            running.Add(c);
            owner.coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.wait = Coroutine.Wait.None;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Engine.Error(e, "coroutine " + (c.methodName ?? c.routine.GetType().Name) + " on " + c.owner.GetType().Name); more = false; }
            if (c.done) return;
            if (!more) { Finish(c); return; }
            object y = c.routine.Current;
            c.frame = Time.frameCount;
            switch (y)
            {
                case WaitForSeconds w: c.wait = Coroutine.Wait.Seconds; c.until = Time.time + w.seconds; break;
                case WaitForEndOfFrame _: c.wait = Coroutine.Wait.EndOfFrame; break;
                case Coroutine sub: c.wait = Coroutine.Wait.Routine; c.child = sub; break;
                case IEnumerator e:
                    c.child = Start(c.owner, e, null);
                    c.wait = c.child == null ? Coroutine.Wait.Frame : Coroutine.Wait.Routine;
                    break;
                default: c.wait = Coroutine.Wait.Frame; break;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
            c.owner.coroutines.Remove(c);
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            if (owner.coroutines.Count == 0) return;
            foreach (Coroutine c in owner.coroutines.Where(which).ToList()) Finish(c);
        }

        internal static void Clear()
        {
            foreach (Coroutine c in running.ToList()) Finish(c);
        }

        internal static void RunFrame()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                bool resume = false;
                switch (c.wait)
                {
                    case Coroutine.Wait.Frame: resume = Time.frameCount > c.frame; break;
                    case Coroutine.Wait.Seconds: resume = Time.frameCount > c.frame && Time.time >= c.until; break;
                    case Coroutine.Wait.Routine: resume = c.child == null || c.child.done; break;
                }
                if (resume) Advance(c);
            }
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine c in running.ToArray())
                if (!c.done && c.wait == Coroutine.Wait.EndOfFrame && !c.owner.destroyed) Advance(c);
        }
    }
}
