// Stand-in for UnityEngine's yield instructions: what a coroutine may wait on.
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

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int resumeFrame;
        internal double waitUntil;
        internal object waitFor;
        internal bool stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    // Waits while keepWaiting is true.
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    // Nothing loads in the background here, so an operation is done when it is returned.
    public class AsyncOperation : YieldInstruction
    {
    }
}
