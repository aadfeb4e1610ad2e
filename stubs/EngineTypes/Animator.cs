// Stand-in for UnityEngine.Animator: no animation runs; parameters and fired triggers are kept for reading.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        // Every SetTrigger call, in order.
        [System.NonSerialized]
        public readonly List<string> FiredTriggers = new List<string>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetInteger(string name, int value) { integers[name] = value; }
        public void SetTrigger(string name) { FiredTriggers.Add(name); }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }

        public int GetInteger(string name)
        {
            int value;
            return integers.TryGetValue(name, out value) ? value : 0;
        }
    }
}
