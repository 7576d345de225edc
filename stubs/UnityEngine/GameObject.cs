// Stand-in for the Unity engine: GameObject (components, active flags, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal bool activeSelfFlag = true;
        internal bool assetRoot;   // made by Engine.CreatePrefab: it and everything under it is an asset
        internal bool dontDestroy; // on a root: survives scene loads
        internal readonly List<Component> components = new List<Component>();
        readonly Transform _transform;

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.go = this;
            components.Add(_transform);
            Engine.objects.Add(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; (object)t != null; t = t.parentRaw)
                {
                    if (!t.go.activeSelfFlag)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        internal bool IsAsset => _transform.root.go.assetRoot;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }

            bool was = Engine.Live(this);
            activeSelfFlag = value;
            Engine.LiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)AttachNew(typeof(T));
            Engine.Added(c);
            return c;
        }

        internal Component AttachNew(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);

            if (c is MonoBehaviour b)
            {
                b.messages = Engine.MessagesOf(type);
                Engine.behaviours.Add(b);
            }

            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }

            return default(T);
        }

        // Active objects only, self first, depth first.
        public T GetComponentInChildren<T>()
        {
            var found = new List<T>();

            if (activeInHierarchy)
            {
                Walk(_transform, found, true);
            }

            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();

            if (activeInHierarchy)
            {
                Walk(_transform, found, false);
            }

            return found.ToArray();
        }

        static bool Walk<T>(Transform t, List<T> found, bool first)
        {
            foreach (Component c in t.go.components)
            {
                if (c is T match)
                {
                    found.Add(match);

                    if (first)
                    {
                        return true;
                    }
                }
            }

            foreach (Transform child in t.children)
            {
                if (child.go.activeSelfFlag && Walk(child, found, first))
                {
                    return true;
                }
            }

            return false;
        }

        // The first active scene object of that name (never an asset).
        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.objects)
            {
                // Matches whole names only, unlike Unity's Find, which also takes a path such as
                // "Parent/Child" and walks it down the hierarchy.
                if (!g.destroyed && g.name == name && g.activeInHierarchy && !g.IsAsset)
                {
                    return g;
                }
            }

            return null;
        }
    }
}
