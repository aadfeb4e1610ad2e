// Stand-in for UnityEngine.GameObject: name, tag, layer, active state, components, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal bool active = true;
        internal bool isAsset;
        internal Transform transformPart;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            transformPart = new Transform();
            Attach(transformPart);
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return transformPart; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed)
                    return false;
                Transform parent = transformPart.parentPart;
                if (parent == null)
                    return !isAsset;
                return parent.owner.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            List<GameObject> wasActive = Engine.ActiveTree(this);
            active = value;
            Engine.ApplyActivation(this, wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            if (c is Transform)
            {
                // A RectTransform takes the place of the plain Transform.
                ((Transform)c).TakeOver(transformPart);
                int index = components.IndexOf(transformPart);
                Engine.Unregister(transformPart);
                transformPart.destroyed = true;
                components[index] = c;
                c.owner = this;
                transformPart = (Transform)c;
                Engine.Register(c);
                return c;
            }
            Attach(c);
            if (activeInHierarchy)
                Engine.ActivateComponent(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            Engine.Register(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T && !c.destroyed)
                    return (T)(object)c;
            return default(T);
        }

        // Like Unity: only objects active in the hierarchy are searched.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            T own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (Transform child in transformPart.children)
            {
                T found = child.owner.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            Engine.SendMessage(this, methodName, null, false);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.SendMessage(this, methodName, value, true);
        }

        /// <summary>
        /// Only whole names are compared here, unlike Unity, where a name containing '/' is
        /// followed as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Objects())
                if (go.name == name && go.activeInHierarchy)
                    return go;
            return null;
        }
    }
}
