// Stand-in only, not a Unity API (engine host, not rebuilt): what the host program and the tests
// use to drive the engine stand-in: frames, input, scenes, registered resources and prefabs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        // Once per frame after Update and coroutines, before LateUpdate (DOTween advances here).
        public static event Action Ticked;

        // Exceptions thrown by game callbacks; logged and swallowed as Unity does.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Set by Application.Quit().
        public static bool QuitRequested { get; set; }

        // What Application.systemLanguage reports.
        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;

        internal static void RaiseTicked()
        {
            Action ticked = Ticked;
            if (ticked == null) return;
            foreach (Action handler in ticked.GetInvocationList())
            {
                try { handler(); }
                catch (Exception e) { Engine.Report(e); }
            }
        }

        // ---- frames ----

        // One frame of deltaTime unscaled seconds: input, time, Start, FixedUpdate, Update,
        // coroutines, Ticked, LateUpdate, end-of-frame coroutines, Destroy, scene load.
        public static void Frame(float deltaTime = 1f / 30f) => Engine.Frame(deltaTime);

        // Frames of `step` until that much unscaled time has passed.
        public static void Run(float seconds, float step = 1f / 30f)
        {
            double end = Time.s_UnscaledTime + seconds;
            while (Time.s_UnscaledTime < end - 1e-6) Engine.Frame(step);
        }

        // Frames until the condition holds (checked before each frame); false if it never did.
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f, float step = 1f / 30f)
        {
            double end = Time.s_UnscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.s_UnscaledTime >= end - 1e-6) return false;
                Engine.Frame(step);
            }
            return true;
        }

        // ---- building ----

        // SceneManager.LoadScene(name) destroys the root objects not kept with DontDestroyOnLoad at
        // the end of the frame and then calls build (as with Build: Awake after it returns).
        public static void RegisterScene(string name, Action build)
        {
            Engine.Scenes[name] = build;
        }

        // Objects made inside get Awake / OnEnable only once build returns, like a loaded scene
        // whose fields are all set before Awake.
        public static void Build(Action build) => Engine.Build(build);

        // Resources.Load(path) returns this asset (a prefab made with CreatePrefab, a sprite ...).
        public static void RegisterResource(string path, Object asset) => Resources.s_Registered[path] = asset;

        // A prefab: an asset GameObject outside the scene (no Awake / Update, not found by Find or
        // FindObjectOfType, kept across scene loads). Add components and children to it, then
        // Instantiate it or register it. Children: create them, SetParent to the prefab first, then
        // add their components.
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.m_IsAsset = true;
            return go;
        }

        // Gives every unset serialized field (public or [SerializeField]) of the component a blank
        // placeholder: a GameObject / Component field gets a new child object named after the field
        // (holding that component; with a RectTransform under a RectTransform parent), a Sprite,
        // AudioClip, Texture ... field an empty asset named after the field, a string "", an array
        // or List an empty one. Fields already set are left alone.
        public static T Fill<T>(T component) where T : Component
        {
            for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !Cloner.IsSerialized(f)) continue;
                    object value = f.GetValue(component);
                    Type ft = f.FieldType;
                    object filled = null;
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if (!Object.IsNull(value as Object)) continue;
                        filled = Placeholder(ft, f.Name, component.transform);
                    }
                    else if (value != null)
                    {
                        continue;
                    }
                    else if (ft == typeof(string))
                    {
                        filled = string.Empty;
                    }
                    else if (ft.IsArray)
                    {
                        filled = Array.CreateInstance(ft.GetElementType(), 0);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        filled = Activator.CreateInstance(ft);
                    }
                    if (filled != null) f.SetValue(component, filled);
                }
            }
            return component;
        }

        private static Object Placeholder(Type type, string name, Transform parent)
        {
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                var go = new GameObject(name);
                if (parent is RectTransform) go.AddComponent<RectTransform>();
                go.transform.SetParent(parent, false);
                if (type == typeof(GameObject) || type == typeof(Object)) return go;
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            return Resources.CreateAsset(type, name);
        }

        // ---- input (takes effect on the next Frame) ----

        // Mouse position in screen pixels and whether button 0 is held.
        public static void SetMouse(Vector3 position, bool held)
        {
            Input.s_PendingMouse = position;
            Input.s_PendingButtons[0] = held;
        }

        public static void SetMouseButton(int button, bool held) => Input.s_PendingButtons[button] = held;

        // Down for the next frame only (GetKeyDown true then, GetKeyUp the frame after).
        public static void PressKey(KeyCode key) => Input.s_PendingPressed.Add(key);

        // Held from the next frame until released.
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input.s_PendingHeld.Add(key);
            else Input.s_PendingHeld.Remove(key);
        }

        // ---- device ----

        public static void SetScreen(int width, int height) => Screen.SetResolution(width, height, true);

        // Calls OnApplicationPause(paused) on every active behaviour.
        public static void ApplicationPause(bool paused) => Engine.SendToAll("OnApplicationPause", paused);

        // ---- reset (between tests) ----

        // Drops every object (DontDestroyOnLoad and prefabs too; no OnDisable / OnDestroy calls) and
        // clears scenes, resources, time, input, screen, PlayerPrefs and the recorded exceptions /
        // quit. Ticked handlers stay.
        public static void Reset()
        {
            Engine.Reset();
            Resources.s_Registered.Clear();
            Resources.s_Cache.Clear();
            Time.Reset();
            Input.Reset();
            Screen.SetResolution(720, 1280, true);
            PlayerPrefs.DeleteAll();
            Exceptions.Clear();
            QuitRequested = false;
            SystemLanguage = SystemLanguage.English;
        }
    }
}
