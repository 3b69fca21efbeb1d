// Stand-in for UnityEngine.Material, Shader, Texture, Texture2D and Sprite (Unity engine), written for the game's scripts.
// Blank art: a material keeps its colours and settings, a texture its pixels, a sprite only its name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        internal Renderer owner;
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; color = source.color;
            mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string name, Color value) { if (name == "_Color") color = value; else colors[name] = value; }
        public Color GetColor(string name) => name == "_Color" ? color : colors.TryGetValue(name, out var c) ? c : default;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> all = new Dictionary<string, Shader>();
        // Every name is found: a shader is only its name here.
        public static Shader Find(string name)
        {
            lock (all) { if (!all.TryGetValue(name, out var s)) all[name] = s = new Shader { name = name }; return s; }
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public int width { get; }
        public int height { get; }
        readonly Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public Color GetPixel(int x, int y) => pixels[System.Math.Clamp(y, 0, height - 1) * width + System.Math.Clamp(x, 0, width - 1)];
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }
}
