// Stand-in for UnityEngine.Component: a part of a GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awakeCalled;
        internal bool enableCalled;
        internal bool startCalled;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner != null ? owner.transform : null; } }

        internal override string GetName() { return owner != null ? owner.name : base.GetName(); }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public void SendMessage(string methodName)
        {
            owner.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            owner.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
        }

        internal bool EnabledFlag
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            Engine.CancelInvokes(this, null);
        }

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return Engine.StartRoutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopRoutines(this);
        }
    }
}
