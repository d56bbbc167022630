// Stand-in for the Unity engine: coroutines and yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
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

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            _until = Time.unscaledTime + time;
        }

        public override bool keepWaiting
        {
            get { return Time.unscaledTime < _until; }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly System.Func<bool> _predicate;

        public WaitUntil(System.Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !_predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly System.Func<bool> _predicate;

        public WaitWhile(System.Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return _predicate(); }
        }
    }

    /// <summary>
    /// A running coroutine. yield null / WaitForSeconds (scaled time) resume after Update,
    /// WaitForFixedUpdate after FixedUpdate, WaitForEndOfFrame at the end of the frame; a nested
    /// IEnumerator or Coroutine is waited for; CustomYieldInstruction while keepWaiting.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal Coroutines.Phase phase;
        internal float resumeAt;
        internal Coroutine waitingFor;
        internal IEnumerator customWait;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines?.Remove(this);
        }

        /// <summary>
        /// Runs to the next yield and records what it waits for.
        /// </summary>
        internal void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || done)
            {
                Stop();
                return;
            }
            object current = routine.Current;
            phase = Coroutines.Phase.Update;
            resumeAt = 0;
            waitingFor = null;
            customWait = null;
            if (current is WaitForSeconds wait)
            {
                resumeAt = Time.time + wait.seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                phase = Coroutines.Phase.EndOfFrame;
            }
            else if (current is WaitForFixedUpdate)
            {
                phase = Coroutines.Phase.FixedUpdate;
            }
            else if (current is Coroutine other)
            {
                waitingFor = other;
            }
            else if (current is CustomYieldInstruction custom)
            {
                customWait = custom;
            }
            else if (current is IEnumerator nested)
            {
                waitingFor = Coroutines.Start(owner, nested);
            }
        }

        internal bool Ready(Coroutines.Phase now)
        {
            if (waitingFor != null)
            {
                return waitingFor.done && now == Coroutines.Phase.Update;
            }
            if (customWait != null)
            {
                return now == Coroutines.Phase.Update && !customWait.MoveNext();
            }
            return phase == now && Time.time >= resumeAt;
        }
    }

    /// <summary>
    /// Loading here is synchronous, so an operation is done when it is made; a completed handler
    /// runs as soon as it is added.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public event System.Action<AsyncOperation> completed
        {
            add { value?.Invoke(this); }
            remove { }
        }

        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }
    }

    internal static class Coroutines
    {
        internal enum Phase
        {
            FixedUpdate,
            Update,
            EndOfFrame,
        }

        private static readonly List<Coroutine> Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            if (owner.coroutines == null)
            {
                owner.coroutines = new List<Coroutine>();
            }
            owner.coroutines.Add(c);
            Running.Add(c);
            c.Step();
            return c;
        }

        internal static void Resume(Phase now)
        {
            if (Running.Count == 0)
            {
                return;
            }
            foreach (Coroutine c in Running.ToArray())
            {
                if (!c.done && !c.owner.destroyed && c.owner.go.activeInHierarchy && c.Ready(now))
                {
                    c.Step();
                }
            }
            Running.RemoveAll(c => c.done || c.owner.destroyed);
        }

        internal static void Clear()
        {
            Running.Clear();
        }
    }
}
