// Stand-in for Unity's Resources and asset types (engine host, not rebuilt): TextAsset, Sprite,
// Texture, Texture2D, RenderTexture, AudioClip, as plain data. Resources.Load reads text files
// under Resources/ next to the program, then what the host registered, else gives a blank
// placeholder named after the last part of the path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            if (s_Registered.TryGetValue(path, out Object asset) && !Object.IsNull(asset))
            {
                if (type.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(type))
                {
                    Component c = prefab.GetComponent(type);
                    if (c != null) return c;
                }
            }

            // Unity loads a TextAsset from the built assets; this stub reads the file from disk
            // under the program's Resources folder.
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string key = "text:" + path;
                if (s_Cache.TryGetValue(key, out Object cached)) return cached;
                string file = FindFile(path);
                if (file != null)
                {
                    var text = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
                    s_Cache[key] = text;
                    return text;
                }
                if (type == typeof(TextAsset)) return null;
            }

            // Unity's Resources.Load gives null when no asset is found at the path, but this stub
            // gives a blank placeholder and caches it under the type and path, so later loads of
            // that path return the same object.
            string name = path.Substring(path.LastIndexOf('/') + 1);
            bool prefabLike = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            string cacheKey = (prefabLike ? "prefab" : type.FullName) + ":" + path;
            if (!s_Cache.TryGetValue(cacheKey, out Object placeholder) || Object.IsNull(placeholder))
            {
                if (prefabLike)
                {
                    placeholder = Host.CreatePrefab(name);
                }
                else
                {
                    placeholder = CreateAsset(type, name);
                    if (placeholder == null) return null;
                }
                s_Cache[cacheKey] = placeholder;
            }
            if (placeholder is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
            }
            return placeholder;
        }

        // A blank asset of that type (Sprite, AudioClip, Texture2D ...), or null.
        internal static Object CreateAsset(Type type, string name)
        {
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object asset;
            try
            {
                asset = (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return null;
            }
            asset.name = name;
            return asset;
        }

        // The file under <program>/Resources whose path without extension is `path`.
        private static string FindFile(string path)
        {
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (!Directory.Exists(root)) return null;
            string wanted = path.Replace('\\', '/').Trim('/');
            foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
            {
                if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
                string withoutExtension = Path.Combine(Path.GetDirectoryName(relative) ?? string.Empty, Path.GetFileNameWithoutExtension(relative)).Replace('\\', '/');
                if (string.Equals(withoutExtension, wanted, StringComparison.OrdinalIgnoreCase)) return file;
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset() : this(string.Empty) { }

        public TextAsset(string text)
        {
            m_Text = text ?? string.Empty;
        }

        public string text => m_Text;
        public override string ToString() => m_Text;
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// textureFormat and mipChain are ignored in this stub, whereas Unity allocates the texture
        /// with that format and mip chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
        }

        // Reads nothing: there is no rendering here.
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>
        /// Unity's Apply uploads the changed pixels to the GPU; in this stub it does nothing.
        /// </summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        /// <summary>
        /// pivot and pixelsPerUnit are ignored in this stub, whereas Unity uses them to size and
        /// place the sprite in world units.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect };
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        /// <summary>
        /// samples is never set in this stub, so length is always 0 here, whereas Unity gets length
        /// from the clip's audio data.
        /// </summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
    }
}
