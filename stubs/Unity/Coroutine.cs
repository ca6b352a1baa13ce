// Stand-in for Unity's coroutines and yield instructions (UnityEngine), stepped by Engine.Frame.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeTime;
        internal int frame;
        internal bool done;

        internal bool Ready => wait switch
        {
            WaitUntil until => until.predicate(),
            WaitForSecondsRealtime => Time.realtimeSinceStartup >= resumeTime,
            WaitForEndOfFrame => false,
            Coroutine inner => inner.done,
            _ => true
        };

        internal void Next()
        {
            frame = Time.frameCount;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                more = false;
            }
            if (!more)
            {
                Stop();
                return;
            }
            wait = routine.Current;
            if (wait is WaitForSecondsRealtime seconds)
                resumeTime = Time.realtimeSinceStartup + seconds.time;
        }

        internal void Stop()
        {
            done = true;
            Engine.routines.Remove(this);
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float time;
        public WaitForSecondsRealtime(float time) { this.time = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
