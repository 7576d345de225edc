// Stand-in for the Unity engine: Object (names, Instantiate, Destroy, DontDestroyOnLoad, null on destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;      // destruction took effect: the object now equals null
        internal bool destroyQueued;  // Destroy was called; it takes effect at the end of the frame

        public virtual string name { get { return _name; } set { _name = value; } }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.destroyed || obj.destroyQueued)
            {
                return;
            }

            obj.destroyQueued = true;
            Engine.pendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;

            if ((object)go != null)
            {
                go.transform.root.gameObject.dontDestroy = true;
            }
        }

        // A GameObject (or a Component's GameObject) is copied with its hierarchy into the scene at root,
        // at the original's world place unless given one, and wakes once the whole copy is built.
        static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            if ((object)original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            GameObject go = original as GameObject ?? (original as Component)?.gameObject;

            if ((object)go == null)
            {
                return CopyAsset(original);
            }

            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(go, null, map);
            copy.name = go.name + "(Clone)";
            copy.transform.localPosition = position ?? go.transform.position;
            copy.transform.localRotation = position.HasValue ? rotation : go.transform.rotation;
            Engine.Activated(copy);
            return map[original];
        }

        // An asset copy: through a copy constructor when the type has one (Material), else field by field.
        static Object CopyAsset(Object original)
        {
            Type type = original.GetType();
            ConstructorInfo copier = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { type }, null);
            // Without a copy constructor the copy is shallow, so lists, arrays and other reference
            // fields are shared with the original, whereas Unity gives an instantiated asset its
            // own copy of its serialized data.
            Object copy = copier != null ? (Object)copier.Invoke(new object[] { original }) : (Object)original.MemberwiseClone();
            copy.destroyed = copy.destroyQueued = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Copies objects, active flags, local transforms and components; serialized fields are copied
        // afterwards, with references into the copied hierarchy pointing at the copies.
        static GameObject CopyHierarchy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyObject(original, parent, map, pairs);

            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }

            return root;
        }

        static GameObject CopyObject(GameObject original, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(original.name);
            copy.activeSelfFlag = original.activeSelfFlag;
            Transform from = original.transform, to = copy.transform;
            to.parentRaw = parent;
            parent?.children.Add(to);
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[original] = copy;
            map[from] = to;

            foreach (Component c in original.components)
            {
                if (c is Transform)
                {
                    continue;
                }

                Component made = copy.AttachNew(c.GetType());

                if (c is Behaviour b)
                {
                    ((Behaviour)made).enabledFlag = b.enabledFlag;
                }

                map[c] = made;
                pairs.Add(new KeyValuePair<Component, Component>(c, made));
            }

            foreach (Transform child in from.children.ToArray())
            {
                CopyObject(child.gameObject, to, map, pairs);
            }

            return copy;
        }

        // Serialized fields: public or [SerializeField]; not static, readonly or [NonSerialized].
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                        || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }

                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }

            if (value is UI.PersistentCall call)
            {
                return new UI.PersistentCall { target = (Component)CopyValue(call.target, map), methodName = call.methodName };
            }

            if (value is Array array && array.Rank == 1)
            {
                Array made = Array.CreateInstance(array.GetType().GetElementType(), array.Length);

                for (int i = 0; i < array.Length; i++)
                {
                    made.SetValue(CopyValue(array.GetValue(i), map), i);
                }

                return made;
            }

            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var made = (IList)Activator.CreateInstance(value.GetType());

                foreach (object item in list)
                {
                    made.Add(CopyValue(item, map));
                }

                return made;
            }

            // Any other reference value, such as an instance of a [Serializable] class or a
            // dictionary, is passed over as is, so original and copy share it; Unity's
            // serialization gives the copy its own instance of the former and does not copy the
            // latter at all.
            return value;
        }

        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null)
            {
                return (object)b == null || b.destroyed;
            }

            if ((object)b == null)
            {
                return a.destroyed;
            }

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public override bool Equals(object other)
        {
            return other == null ? destroyed : other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
