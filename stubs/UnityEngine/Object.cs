// Stand-in for Unity's UnityEngine.Object: names, identity, the "destroyed equals null" rule,
// Instantiate (a copy of a GameObject with its children and components) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroyed at the end of the frame, or once t seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t = 0f) => EngineLoop.ScheduleDestroy(obj, t);

        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);

        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of a child object's hierarchy to survive loading, unlike Unity, which
            // warns that DontDestroyOnLoad only works on root objects and keeps nothing.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            Object copy = Copy(original, out GameObject go);
            if (go != null)
            {
                Transform source = TransformOf(original);
                go.transform.localPosition = source.position;
                go.transform.localRotation = source.rotation;
            }
            return (T)Place(copy, go, original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            Object copy = Copy(original, out GameObject go);
            if (go != null)
            {
                if (instantiateInWorldSpace)
                {
                    go.transform.localPosition = TransformOf(original).position;
                    go.transform.localRotation = TransformOf(original).rotation;
                }
                go.transform.SetParent(parent, instantiateInWorldSpace);
            }
            return (T)Place(copy, go, original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            Object copy = Copy(original, out GameObject go);
            if (go != null)
            {
                go.transform.SetParent(parent, false);
                go.transform.position = position;
                go.transform.rotation = rotation;
            }
            return (T)Place(copy, go, original);
        }

        static Transform TransformOf(Object o) => (o as GameObject)?.transform ?? (o as Component)?.transform;

        /// <summary>A GameObject (or a component's GameObject) is copied with its children and
        /// components, inactive until placed; references inside the copied hierarchy are pointed
        /// at the copies, as Unity does. Other objects (materials, settings assets) are copied
        /// field by field.</summary>
        static Object Copy(Object original, out GameObject copyRoot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = TransformOf(original)?.gameObject;
            if (sourceGo == null)
            {
                copyRoot = null;
                // The copy shares every reference field with the original, as MemberwiseClone
                // leaves it, unless its type overrides CloneObject, where Unity gives an
                // instantiated asset its own arrays and lists.
                Object plain = original.CloneObject();
                plain.name = original.name + "(Clone)";
                return plain;
            }
            var map = new Dictionary<Object, Object>();
            copyRoot = CopyHierarchy(sourceGo, map);
            foreach (var pair in map)
                if (pair.Key is Component) RemapFields(pair.Value, map);
            copyRoot.name = sourceGo.name + "(Clone)";
            return map[original];
        }

        /// <summary>Once the copy is placed, it takes the original's active state; an active copy
        /// wakes as a scene object does.</summary>
        static Object Place(Object copy, GameObject copyRoot, Object original)
        {
            if (copyRoot == null) return copy;
            copyRoot.SetActiveSilently(TransformOf(original).gameObject.activeSelf);
            if (copyRoot.activeInHierarchy) EngineLoop.ActivationChanged(copyRoot, true);
            return copy;
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, inactive: true);
            map[source] = go;
            map[source.transform] = go.transform;
            go.tag = source.tag;
            go.layer = source.layer;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // A component copy keeps every field of the original, private unserialized ones
                // included, where Unity copies only serialized fields and leaves the others at
                // their initial values.
                Component cc = (Component)c.CloneObject();
                go.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
                childCopy.SetActiveSilently(child.gameObject.activeSelf);
            }
            return go;
        }

        static void RemapFields(Object copy, Dictionary<Object, Object> map)
        {
            // The stand-in's own components copy their engine state themselves (AfterCopy).
            for (Type t = copy.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, RemapValue(f.GetValue(copy), map));
            }
            (copy as Component)?.AfterCopy(map);
        }

        internal static object RemapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            // An array of primitives (int[], float[]) stays shared between original and copy,
            // unlike Unity, where the copy gets its own array.
            if (value is Array array && !array.GetType().GetElementType().IsPrimitive)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && !(value is Array))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(RemapValue(item, map));
                return copy;
            }
            return value;
        }

        /// <summary>A field-by-field copy under a new identity.</summary>
        internal virtual Object CloneObject()
        {
            Object copy = (Object)MemberwiseClone();
            copy.id = ++nextId;
            copy.destroyed = false;
            return copy;
        }
    }

    /// <summary>
    /// Unity's combined DontSave (52) and HideAndDontSave (61) values have no member here.
    /// </summary>
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
    }
}
