// Stand-in for Unity's Behaviour, MonoBehaviour, coroutines and yield instructions (engine host,
// not rebuilt), plus the internal engine loop: life cycle messages found by reflection, coroutine
// scheduling, end-of-frame destruction, scene loading and the Instantiate cloner.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && gameObject != null) Engine.RefreshBehaviour(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnableCalled;
        internal bool m_Started;

        // Runs the routine up to its first yield now; stops when the object is deactivated or destroyed.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.Coroutines.Add(co);
            co.Step();
            return co;
        }
    }

    public class YieldInstruction { }

    // Waits this many seconds of scaled game time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Other }

        internal readonly MonoBehaviour m_Owner;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        private Wait m_Wait;
        private int m_YieldFrame;
        private double m_Until;
        private Coroutine m_Other;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal void Stop() { m_Done = true; m_Stack.Clear(); }

        internal bool Ready(bool endOfFrame)
        {
            switch (m_Wait)
            {
                case Wait.EndOfFrame: return endOfFrame;
                case Wait.NextFrame: return !endOfFrame && Time.frameCount > m_YieldFrame;
                case Wait.Seconds: return !endOfFrame && Time.frameCount > m_YieldFrame && Time.s_Time >= m_Until - 1e-6;
                case Wait.Other: return !endOfFrame && (m_Other == null || m_Other.m_Done);
                default: return !endOfFrame;
            }
        }

        // Runs the routine (and nested routines) until the next yield that has to wait.
        internal void Step()
        {
            while (!m_Done)
            {
                if (m_Stack.Count == 0) { m_Done = true; return; }
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    Stop();
                    return;
                }
                if (m_Done) return;
                if (!moved)
                {
                    m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                m_YieldFrame = Time.frameCount;
                m_Other = null;
                switch (y)
                {
                    case null:
                        m_Wait = Wait.NextFrame;
                        return;
                    case WaitForSeconds w:
                        m_Wait = Wait.Seconds;
                        m_Until = Time.s_Time + w.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        m_Wait = Wait.EndOfFrame;
                        return;
                    case Coroutine c:
                        if (c.m_Done) continue;
                        m_Wait = Wait.Other;
                        m_Other = c;
                        return;
                    case IEnumerator nested:
                        m_Stack.Push(nested);
                        continue;
                    default:
                        m_Wait = Wait.NextFrame;
                        return;
                }
            }
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static int DeferDepth;
        internal static string PendingScene;
        internal static string ActiveScene = string.Empty;

        private static readonly List<MonoBehaviour> s_Unstarted = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, double>> s_PendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();
        private static double s_FixedAccumulator;

        // ---- reflection on messages ----

        // Methods of that name from the type up to (not including) MonoBehaviour, most derived first.
        private static MethodInfo[] Methods(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
                }
            }
            found = list.ToArray();
            s_Methods[(type, name)] = found;
            return found;
        }

        private static MethodInfo Method0(Type type, string name)
        {
            foreach (MethodInfo m in Methods(type, name))
            {
                if (m.GetParameters().Length == 0) return m;
            }
            return null;
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            Host.Exceptions.Add(e);
            Debug.LogException(e);
        }

        private static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method0(mb.GetType(), name);
            return m != null ? Invoke(m, mb, null) : null;
        }

        // SendMessage: a one-parameter method taking the value, else a method without parameters.
        internal static bool InvokeMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo[] methods = Methods(mb.GetType(), name);
            if (methods.Length == 0) return false;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != 1) continue;
                Type pt = ps[0].ParameterType;
                if (value == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(value))
                {
                    Invoke(m, mb, new[] { value });
                    return true;
                }
            }
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == 0)
                {
                    Invoke(m, mb, null);
                    return true;
                }
            }
            Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": no overload takes " + (value?.GetType().Name ?? "null"));
            return true;
        }

        // ---- life cycle ----

        // Brings the behaviours of the object and its children in line with their active state:
        // Awake when first active, OnEnable / OnDisable on changes, coroutines stopped when inactive.
        internal static void Refresh(GameObject go)
        {
            if (DeferDepth > 0 || Object.IsNull(go)) return;
            RefreshTree(go);
        }

        private static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) RefreshBehaviourNow(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (DeferDepth > 0) return;
            RefreshBehaviourNow(mb);
        }

        private static void RefreshBehaviourNow(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            GameObject go = mb.gameObject;
            if (!mb.m_Awoken && go.activeInHierarchy)
            {
                mb.m_Awoken = true;
                s_Unstarted.Add(mb);
                Call(mb, "Awake");
            }
            bool live = mb.m_Awoken && mb.m_Enabled && !mb.m_Destroyed && go.activeInHierarchy;
            if (live && !mb.m_EnableCalled)
            {
                mb.m_EnableCalled = true;
                Call(mb, "OnEnable");
            }
            else if (!live && mb.m_EnableCalled)
            {
                mb.m_EnableCalled = false;
                Call(mb, "OnDisable");
            }
            if (!go.activeInHierarchy) StopCoroutines(mb);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in Coroutines.ToArray())
            {
                if (co.m_Owner == mb) co.Stop();
            }
        }

        // Defers Awake / OnEnable of everything created inside until it is all built.
        internal static void Build(Action build)
        {
            DeferDepth++;
            try
            {
                build?.Invoke();
            }
            finally
            {
                DeferDepth--;
            }
            if (DeferDepth == 0)
            {
                foreach (GameObject go in Objects.ToArray())
                {
                    if (!go.m_Destroyed && go.transform.m_Parent == null) RefreshTree(go);
                }
            }
        }

        // ---- frame ----

        internal static void Frame(float deltaTime)
        {
            if (PendingScene != null) LoadPendingScene();
            Input.NextFrame();
            Time.Advance(deltaTime);

            RunStarts();
            s_FixedAccumulator += Time.deltaTime;
            // At most eight FixedUpdate steps run per frame, and any leftover above one step is
            // dropped to zero just below. Unity bounds the catch-up with Time.maximumDeltaTime
            // instead. Example: a 0.2 s frame at the default 0.02 s step runs eight steps and
            // leaves 0.04 s. That exceeds 0.02 s, so it is reset to zero rather than run on the
            // next frame.
            for (int i = 0; i < 8 && s_FixedAccumulator >= Time.fixedDeltaTime - 1e-6; i++)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_InFixedUpdate = true;
                try { ForEachLive("FixedUpdate"); } finally { Time.s_InFixedUpdate = false; }
            }
            if (s_FixedAccumulator > Time.fixedDeltaTime) s_FixedAccumulator = 0;
            ForEachLive("Update");
            RunCoroutines(false);
            Host.RaiseTicked();
            ForEachLive("LateUpdate");
            RunCoroutines(true);
            // Pending destroys are carried out after the end-of-frame coroutines, so those
            // coroutines still see objects destroyed this frame. Unity carries out destruction
            // after the update loop and before rendering, so before WaitForEndOfFrame resumes.
            ProcessDestroys();
            if (PendingScene != null) LoadPendingScene();
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 16 && s_Unstarted.Count > 0; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Unstarted.ToArray())
                {
                    if (mb.m_Destroyed) { s_Unstarted.Remove(mb); continue; }
                    if (mb.m_Started || !mb.m_Enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.m_Started = true;
                    s_Unstarted.Remove(mb);
                    any = true;
                    if (Call(mb, "Start") is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
                }
                if (!any) break;
            }
        }

        private static void ForEachLive(string message)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.m_Destroyed || !mb.m_Started || !mb.m_Enabled || !go.activeInHierarchy) continue;
                    MethodInfo m = Method0(mb.GetType(), message);
                    if (m != null) Invoke(m, mb, null);
                }
            }
        }

        internal static void SendToAll(string message, object value)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) InvokeMessage(mb, message, value);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (Object.IsNull(co.m_Owner) || !co.m_Owner.gameObject.activeInHierarchy)
                {
                    co.Stop();
                    continue;
                }
                if (co.Ready(endOfFrame)) co.Step();
            }
            Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, delay)));
        }

        private static void ProcessDestroys()
        {
            for (int guard = 0; guard < 64; guard++)
            {
                var due = new List<Object>();
                for (int i = 0; i < s_PendingDestroys.Count; i++)
                {
                    if (s_PendingDestroys[i].Value <= Time.s_Time + 1e-6)
                    {
                        due.Add(s_PendingDestroys[i].Key);
                        s_PendingDestroys.RemoveAt(i--);
                    }
                }
                if (due.Count == 0) return;
                foreach (Object obj in due) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.m_EnableCalled)
                        {
                            mb.m_EnableCalled = false;
                            Call(mb, "OnDisable");
                        }
                        if (mb.m_Awoken) Call(mb, "OnDestroy");
                        StopCoroutines(mb);
                    }
                    c.gameObject?.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            SetDying(go);
            RefreshTree(go);
            CallOnDestroy(go);
            Transform t = go.transform;
            t.m_Parent?.m_Children.Remove(t);
            t.m_Parent = null;
            MarkDestroyed(go);
        }

        private static void SetDying(GameObject go)
        {
            go.m_Dying = true;
            foreach (Transform child in go.transform.m_Children) SetDying(child.gameObject);
        }

        private static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) CallOnDestroy(child.gameObject);
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children) MarkDestroyed(child.gameObject);
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            go.m_Destroyed = true;
            Objects.Remove(go);
        }

        // ---- scenes ----

        internal static void LoadPendingScene()
        {
            string name = PendingScene;
            PendingScene = null;
            if (!Scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered (Host.RegisterScene).");
                return;
            }
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad && !go.m_IsAsset) DestroyNow(go);
            }
            ActiveScene = name;
            Build(build);
        }

        // ---- root order (for sibling index of root objects) ----

        private static List<GameObject> Roots()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in Objects)
            {
                if (go.transform.m_Parent == null && !go.m_IsAsset) roots.Add(go);
            }
            return roots;
        }

        internal static void SetRootIndex(Transform t, int index)
        {
            List<GameObject> roots = Roots();
            roots.Remove(t.gameObject);
            Objects.Remove(t.gameObject);
            if (index < 0) index = 0;
            if (index >= roots.Count) Objects.Add(t.gameObject);
            else Objects.Insert(Objects.IndexOf(roots[index]), t.gameObject);
        }

        // ---- reset (tests) ----

        // Drops every object without calling OnDisable / OnDestroy, like a fresh start of the
        // program (so game statics such as Singleton's quitting flag are not touched).
        internal static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            Objects.Clear();
            Coroutines.Clear();
            Scenes.Clear();
            s_Unstarted.Clear();
            s_PendingDestroys.Clear();
            s_FixedAccumulator = 0;
            DeferDepth = 0;
            PendingScene = null;
            ActiveScene = string.Empty;
        }
    }

    // Object.Instantiate: clones a GameObject hierarchy with its components.
    internal static class Cloner
    {
        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            Engine.DeferDepth++;
            try
            {
                clone = CreateTree(source, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component c) CopyFields(c, pair.Value, map, 0);
                }
                clone.name = source.name + "(Clone)";
                Transform st = source.transform, ct = clone.transform;
                if (parent != null) ct.SetParent(parent, false);
                if (position.HasValue)
                {
                    ct.position = position.Value;
                    ct.rotation = rotation ?? Quaternion.identity;
                }
                else if (parent == null || worldSpace)
                {
                    ct.position = st.position;
                    ct.rotation = st.rotation;
                    if (parent != null)
                    {
                        Vector3 s = st.lossyScale, ps = parent.lossyScale;
                        ct.localScale = new Vector3(ps.x != 0 ? s.x / ps.x : s.x, ps.y != 0 ? s.y / ps.y : s.y, ps.z != 0 ? s.z / ps.z : s.z);
                    }
                }
            }
            finally
            {
                Engine.DeferDepth--;
            }
            Engine.Refresh(clone);
            return original is Component ? (Object)map[original] : clone;
        }

        private static GameObject CreateTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;

            Transform st = source.transform;
            if (st.GetType() != typeof(Transform)) go.transform.ReplaceWith((Transform)Activator.CreateInstance(st.GetType(), true));
            Transform ct = go.transform;
            ct.m_LocalPosition = st.m_LocalPosition;
            ct.m_LocalRotation = st.m_LocalRotation;
            ct.m_LocalScale = st.m_LocalScale;
            map[st] = ct;

            for (int i = 1; i < source.m_Components.Count; i++)
            {
                Component sc = source.m_Components[i];
                if (Object.IsNull(sc)) continue;
                var cc = (Component)Activator.CreateInstance(sc.GetType(), true);
                go.AttachComponent(cc);
                if (sc is Behaviour sb) ((Behaviour)cc).m_Enabled = sb.m_Enabled;
                map[sc] = cc;
            }

            foreach (Transform child in st.m_Children)
            {
                GameObject childClone = CreateTree(child.gameObject, map);
                Engine.Objects.Remove(childClone);
                Engine.Objects.Add(childClone);
                childClone.transform.m_Parent = ct;
                ct.m_Children.Add(childClone.transform);
            }
            return go;
        }

        private static bool IsEngineBase(Type t) =>
            t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(Transform);

        // Stand-in types (this assembly) copy all their fields; the game's types copy what Unity
        // serializes (public or [SerializeField] fields); fields not copied keep the clone's own
        // constructor value.
        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                bool allFields = t.Assembly == s_EngineAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!allFields && (f.IsInitOnly || !IsSerialized(f))) continue;
                    if (TryCopy(f.GetValue(source), map, allFields, depth, out object copy)) f.SetValue(target, copy);
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        private static bool IsSystemType(Type t) => t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."));

        private static bool TryCopy(object value, Dictionary<object, object> map, bool allFields, int depth, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object obj)
            {
                if (map.TryGetValue(obj, out object mapped)) copy = mapped;
                return true;
            }
            // A plain object reached twice within one Instantiate call is copied once, and both
            // places in the clone refer to that single copy. Unity's serializer gives each
            // reference its own copy unless the field uses [SerializeReference].
            if (map.TryGetValue(value, out object done))
            {
                copy = done;
                return true;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                var newArray = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    if (TryCopy(array.GetValue(i), map, true, depth + 1, out object item)) newArray.SetValue(item, i);
                }
                copy = newArray;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(TryCopy(item, map, true, depth + 1, out object c) ? c : item);
                }
                copy = list;
                return true;
            }
            // A delegate whose target is an object in the cloned tree is rebound to the matching
            // clone, even on a game type's public field. Unity does not serialize delegate fields,
            // so its clone keeps the value from the constructor.
            if (value is Delegate call && call.Target is Object target && map.TryGetValue(target, out object moved))
            {
                copy = Delegate.CreateDelegate(type, moved, call.Method);
                return true;
            }
            if (value is Delegate || IsSystemType(type)) return allFields;
            // Nested [Serializable] objects at depth eight or more are not copied, and the field
            // keeps the clone's constructor value. Unity's serializer goes down ten levels before
            // it stops.
            if (depth >= 8 || !(allFields || type.IsDefined(typeof(SerializableAttribute), false))) return false;
            object clone = RuntimeHelpers.GetUninitializedObject(type);
            map[value] = clone;
            CopyAll(value, clone, map, depth + 1);
            copy = clone;
            return true;
        }

        // A plain (serializable) object copied member by member.
        private static void CopyAll(object source, object target, Dictionary<object, object> map, int depth)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(source);
                    // Every field of a nested object is copied here, private and non-serialized
                    // ones included, because allFields is passed as true. Array and list items are
                    // copied the same way. Unity copies only the serialized fields of nested
                    // [Serializable] classes.
                    f.SetValue(target, TryCopy(value, map, true, depth, out object copy) ? copy : value);
                }
            }
        }
    }
}
