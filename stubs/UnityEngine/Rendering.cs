// Stand-in for the Unity engine (not the real engine): Material, Shader, Texture, Renderer; values are only stored.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// This always returns a new Shader carrying the given name, even when no shader has that
        /// name. Unity returns null when it finds none.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; mainTexture = source.mainTexture;
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; floats.TryGetValue(name, out v); return v; }
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) { Vector4 v; vectors.TryGetValue(name, out v); return v; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color v; colors.TryGetValue(name, out v); return v; }
    }

    public class Renderer : Component
    {
        bool on = true;
        Material instance;
        int instanceFor;   // a clone of this renderer gets its own instance
        public bool enabled { get { return on; } set { on = value; } }
        public Material sharedMaterial;

        // per instance: the first access makes a copy of the shared material
        public Material material
        {
            get
            {
                int me = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
                if (instance == null || !ReferenceEquals(instance, sharedMaterial) || instanceFor != me)
                {
                    instanceFor = me;
                    instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    instance.name = (sharedMaterial != null ? sharedMaterial.name : "Default") + " (Instance)";
                    sharedMaterial = instance;
                }
                return instance;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }
}
