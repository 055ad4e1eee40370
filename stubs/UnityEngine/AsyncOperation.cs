// Stand-in for UnityEngine (Unity engine): AsyncOperation, the handle of a scene load or asset unload.
// Yield it in a coroutine to wait until isDone.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;

        internal AsyncOperation() { }

        public bool isDone { get; internal set; }

        /// <summary>0 to 1; a scene load stops at 0.9 while allowSceneActivation is false.</summary>
        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            handlers?.Invoke(this);
        }

        internal static AsyncOperation Done()
        {
            var op = new AsyncOperation();
            op.progress = 1f;
            op.isDone = true;
            return op;
        }
    }
}
