// Stand-in for UnityEngine (Unity engine): Shader, Material, Texture, Sprite and the renderers.
// They hold their state only; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds shader, material, texture, sprite and renderer state in fields and dictionaries;
    /// Resources builds its blank placeholders from these classes.
    /// </summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        Shader() { }

        /// <summary>A shader of that name (the same object for the same name).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Unlike Unity, which returns null for a shader it does not have, this stub makes and
            // caches a shader for any non-null name.
            if (!s_Shaders.TryGetValue(name, out Shader s) || IsNullOrDestroyed(s))
            {
                s = new Shader { name = name };
                s_Shaders[name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();

        Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of source: same shader, properties and keywords.</summary>
        public Material(Material source)
        {
            name = source.name;
            CopyPropertiesFromMaterial(source);
            shader = source.shader;
            renderQueue = source.renderQueue;
        }

        public Shader shader { get; set; }
        /// <summary>
        /// The stub reports a fixed 2000 whatever the shader, while Unity reports the shader's own
        /// queue (3000 for a transparent one) until the value is set.
        /// </summary>
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => GetTexture("_MainTex");
            set => SetTexture("_MainTex", value);
        }

        public void SetTexture(string name, Texture value) => m_Textures[name] = value;
        public Texture GetTexture(string name) => m_Textures.TryGetValue(name, out Texture t) ? t : null;

        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float f) ? f : 0f;

        /// <summary>The colour set under name; white when none was set (as a fresh material's main colour).</summary>
        public void SetColor(string name, Color value) => m_Colors[name] = value;
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out Color c) ? c : Color.white;

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var p in mat.m_Textures) m_Textures[p.Key] = p.Value;
            foreach (var p in mat.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (var p in mat.m_Colors) m_Colors[p.Key] = p.Value;
            foreach (var p in mat.m_Vectors) m_Vectors[p.Key] = p.Value;
            foreach (string k in mat.m_Keywords) m_Keywords.Add(k);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        /// <summary>pivot is relative to rect (0..1); the sprite's pivot property is in pixels, as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit
            };
        }
    }

    public class Renderer : Component
    {
        Material[] m_SharedMaterials = new Material[0];
        [NonSerialized] bool m_OwnsMaterials;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null;
            set
            {
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                m_SharedMaterials[0] = value;
            }
        }

        /// <summary>A copy of the material array.</summary>
        public Material[] sharedMaterials
        {
            get => (Material[])m_SharedMaterials.Clone();
            set => m_SharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        /// <summary>This renderer's own material: the first get copies the shared one (as Unity does).</summary>
        public Material material
        {
            get
            {
                OwnMaterials();
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                m_OwnsMaterials = true;
            }
        }

        void OwnMaterials()
        {
            if (m_OwnsMaterials) return;
            m_OwnsMaterials = true;
            for (int i = 0; i < m_SharedMaterials.Length; i++)
            {
                Material m = m_SharedMaterials[i];
                if (m != null)
                    m_SharedMaterials[i] = new Material(m) { name = m.name + " (Instance)" };
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get => m_Positions.Length;
            set
            {
                var p = new Vector3[Math.Max(0, value)];
                Array.Copy(m_Positions, p, Math.Min(p.Length, m_Positions.Length));
                m_Positions = p;
            }
        }

        public void SetPositions(Vector3[] positions)
        {
            // Unity needs positionCount set first and reads only that many points, but this stub
            // resizes the line to the whole array.
            positionCount = positions.Length;
            Array.Copy(positions, m_Positions, positions.Length);
        }
    }
}
