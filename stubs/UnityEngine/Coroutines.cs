// Stand-in for Unity's coroutines and yield instructions: yield null (or any other value) waits a frame,
// WaitForSeconds waits scaled time, WaitForEndOfFrame the end of the frame, an AsyncOperation or WWW until it
// is done, a Coroutine until it ends; a yielded IEnumerator runs nested at once. A coroutine stops when its
// behaviour is destroyed or its GameObject deactivated; an exception inside it is logged and ends it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int yieldFrame;
        internal bool yieldedAtEnd;
        internal double resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        /// <summary>
        /// Progress stays 0 until Complete sets it to 1, with no values in between. Unity reports
        /// partial progress while a load runs.
        /// </summary>
        public float progress { get; private set; }

        internal void Complete()
        {
            isDone = true;
            progress = 1f;
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> all = new List<Coroutine>();
        static bool atEnd;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            all.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done)
                    return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitFor = cur;
                co.yieldFrame = Engine.frameCount;
                co.yieldedAtEnd = atEnd;
                if (cur is WaitForSeconds w)
                    co.resumeAt = Time.timeD + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.stack.Clear();
            all.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waitFor;
            if (w is WaitForEndOfFrame)
                return false;
            if (w is Coroutine c)
                return c.done;
            if (w is AsyncOperation op)
                return op.isDone;
            if (w is WWW www)
                return www.isDone;
            if (co.yieldFrame >= Engine.frameCount)
                return false;
            if (w is WaitForSeconds)
                return Time.timeD >= co.resumeAt - 1e-6;
            return true;
        }

        static bool ReadyAtEnd(Coroutine co)
        {
            return co.waitFor is WaitForEndOfFrame && !(co.yieldFrame == Engine.frameCount && co.yieldedAtEnd);
        }

        // One pass over the waiting coroutines: the main pass after Update, or the end-of-frame pass.
        internal static void Run(bool endOfFrame)
        {
            atEnd = endOfFrame;
            try
            {
                foreach (var co in all.ToArray())
                {
                    if (co.done || co.owner.destroyed)
                        continue;
                    if (endOfFrame ? ReadyAtEnd(co) : Ready(co))
                        Step(co);
                }
            }
            finally
            {
                atEnd = false;
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == (object)owner)
                Finish(routine);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in all.ToArray())
                if (co.owner == (object)owner && co.routine == routine)
                    Finish(co);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (var co in all.ToArray())
                if (co.owner == (object)owner && co.methodName == methodName)
                    Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in all.ToArray())
                if (co.owner == (object)owner)
                    Finish(co);
        }

        internal static void Reset()
        {
            foreach (var co in all.ToArray())
                Finish(co);
        }
    }
}
