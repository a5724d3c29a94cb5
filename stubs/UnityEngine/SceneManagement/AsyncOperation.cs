// Stand-in for Unity's UnityEngine.AsyncOperation: a yield instruction that coroutines wait on until isDone.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        volatile bool done;
        Action<AsyncOperation> onCompleted;

        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : allowSceneActivation ? 0f : 0.9f; } }
        public bool allowSceneActivation { get; set; } = true;
        internal override bool KeepWaiting => !isDone;

        // A handler added after completion runs at once.
        public event Action<AsyncOperation> completed
        {
            add { if (done) value(this); else onCompleted += value; }
            remove { onCompleted -= value; }
        }

        internal void Finish()
        {
            done = true;
            var handlers = onCompleted;
            onCompleted = null;
            if (handlers == null) return;
            foreach (Action<AsyncOperation> h in handlers.GetInvocationList())
                try { h(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
