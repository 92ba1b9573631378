// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object, with Unity's
// null semantics (a destroyed object is == null and false), Destroy, Instantiate and the scene searches.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value ?? ""; }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null)) return b.destroyed;
            if (ReferenceEquals(b, null)) return a.destroyed;
            return false;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Destroy waits for the end of the frame (or t seconds), as in Unity; DestroyImmediate does not.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) EngineLoop.doomed.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static Object Instantiate(Object original) => Clone(original, null, default);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

        static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).gameObject;
                GameObject copy = GameObject.CloneTree(source, null);
                copy.name = source.name + "(Clone)";
                copy.transform.position = position ?? source.transform.position;
                copy.transform.rotation = position.HasValue ? rotation : source.transform.rotation;
                EngineLoop.Activate(copy, true);
                return original is GameObject ? copy : copy.components[source.components.IndexOf((Component)original)];
            }
            Object clone = original.Copy();
            clone.destroyed = false;
            clone.name = original.name + "(Clone)";
            return clone;
        }

        internal Object Copy() => (Object)MemberwiseClone();

        // The first live component (or object) of that type on an active object of the scene.
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        // Every live component (or object) of that type on the active objects of the scene.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (c && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
