// Stand-in for UnityEngine (Unity engine): Resources, loading assets registered by path (Resources.Register, a stand-in extra).
// Display-only art (sprites, textures, materials, audio clips, fonts) that is not registered comes
// back as a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        sealed class Entry
        {
            public string Path;
            public Object Asset;
        }

        static readonly List<Entry> s_Entries = new List<Entry>();
        static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();

        static string Normalize(string path) => (path ?? string.Empty).Replace('\\', '/').Trim('/');

        /// <summary>
        /// Stand-in extra: makes asset loadable at path. A GameObject becomes a prefab asset: it leaves
        /// its scene (no more messages, not found by FindObjectOfType, not destroyed by scene loads).
        /// </summary>
        public static void Register(string path, Object asset)
        {
            if (Object.IsNullOrDestroyed(asset))
                throw new ArgumentNullException(nameof(asset));
            GameObject go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go != null)
                MakePrefabAsset(go);
            s_Entries.Add(new Entry { Path = Normalize(path), Asset = asset });
        }

        static void MakePrefabAsset(GameObject go)
        {
            if (go.m_Scene == null)
                return;
            Transform t = go.m_Transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
            else
            {
                go.m_Scene.roots.Remove(go);
            }
            go.SetSceneRecursive(null);
            foreach (GameObject g in go.GetSubtree())
                foreach (Component c in g.m_Components)
                    if (c is MonoBehaviour mb)
                        mb.ResetLifecycleSilently();
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>The first asset registered at path of that type (a component of a registered prefab counts), else a placeholder for display-only art, else null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string p = Normalize(path);
            foreach (Entry e in s_Entries)
            {
                if (!string.Equals(e.Path, p, StringComparison.OrdinalIgnoreCase) || Object.IsNullOrDestroyed(e.Asset))
                    continue;
                Object found = AsType(e.Asset, systemTypeInstance);
                if (found != null)
                    return found;
            }
            return Placeholder(p, systemTypeInstance);
        }

        static Object AsType(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
                return asset;
            if (asset is GameObject go && (typeof(Component).IsAssignableFrom(type) || type.IsInterface))
                return go.GetComponent(type);
            return null;
        }

        static readonly Type[] s_PlaceholderTypes =
        {
            typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(Material), typeof(AudioClip), typeof(Font)
        };

        static Object Placeholder(string path, Type type)
        {
            if (Array.IndexOf(s_PlaceholderTypes, type) < 0)
                return null;
            string key = type.FullName + "|" + path.ToLowerInvariant();
            if (s_Placeholders.TryGetValue(key, out Object existing) && !Object.IsNullOrDestroyed(existing))
                return existing;

            Object blank;
            if (type == typeof(Sprite))
                blank = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture) || type == typeof(Texture2D))
                blank = new Texture2D(1, 1);
            else if (type == typeof(Material))
                blank = new Material(Shader.Find("Standard"));
            else if (type == typeof(AudioClip))
                blank = new AudioClip();
            else
                blank = new Font();

            int slash = path.LastIndexOf('/');
            blank.name = slash >= 0 ? path.Substring(slash + 1) : path;
            s_Placeholders[key] = blank;
            return blank;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<Object> found = FindAll(path, typeof(T));
            var result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
                result[i] = (T)found[i];
            return result;
        }

        /// <summary>Everything registered at path or below it ("path/..."), of that type, in registration order.</summary>
        static List<Object> FindAll(string path, Type type)
        {
            string p = Normalize(path);
            var result = new List<Object>();
            foreach (Entry e in s_Entries)
            {
                bool under = p.Length == 0
                    || string.Equals(e.Path, p, StringComparison.OrdinalIgnoreCase)
                    || e.Path.StartsWith(p + "/", StringComparison.OrdinalIgnoreCase);
                if (!under || Object.IsNullOrDestroyed(e.Asset))
                    continue;
                Object found = AsType(e.Asset, type);
                if (found != null)
                    result.Add(found);
            }
            return result;
        }

        /// <summary>Nothing to free here: returns a finished operation.</summary>
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Done();

        internal static void ResetAll()
        {
            s_Entries.Clear();
            s_Placeholders.Clear();
        }
    }
}
