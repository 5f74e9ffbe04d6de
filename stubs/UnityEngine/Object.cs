// Stand-in for Unity's UnityEngine.Object (engine host, not rebuilt): identity, name, the
// "destroyed equals null" comparison, Instantiate, Destroy, DontDestroyOnLoad, FindObjectOfType(s).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceID;

        private int m_InstanceID = ++s_NextInstanceID;
        private string m_Name = string.Empty;
        internal bool m_Destroyed;

        public virtual string name
        {
            // Reading name on a destroyed object still returns the old name in this stub, whereas
            // Unity throws MissingReferenceException.
            get { return m_Name; }
            set { m_Name = value; }
        }

        public override int GetHashCode() => m_InstanceID;

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return CompareBaseObjects(this, o);
        }

        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        private static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);
        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);

        // Assets (sprites, clips ...) are copied field by field.
        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_InstanceID = ++s_NextInstanceID;
            return copy;
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original) =>
            Cloner.Instantiate(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) =>
            Cloner.Instantiate(original, parent, false, null, null);

        // ---- Destroy ----

        // Takes effect at the end of the frame (or t seconds of scaled time later).
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_DontDestroyOnLoad = true;
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = Find(type, true);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type) => Find(type, false);

        // Objects of active scene GameObjects only (not prefabs / assets, not inactive, not destroyed).
        private static Object[] Find(Type type, bool firstOnly)
        {
            var result = new List<Object>();
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    result.Add(go);
                }
                else
                {
                    foreach (Component c in go.m_Components)
                    {
                        if (IsNull(c) || !type.IsInstanceOfType(c)) continue;
                        result.Add(c);
                    }
                }
                if (firstOnly && result.Count > 0) break;
            }
            return result.ToArray();
        }
    }
}
