// Stand-in for UnityEngine.Renderer, MeshRenderer and SpriteRenderer (Unity engine), written for the game's scripts. Nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        Material[] mats = new Material[0];

        // Reading material(s) gives this renderer its own copies of shared materials, as Unity does; assigning shares.
        public Material[] materials
        {
            get
            {
                if (mats.Any(m => m != null && m.owner != this))
                    mats = mats.Select(m => m == null || m.owner == this ? m : new Material(m) { owner = this, name = m.name + " (Instance)" }).ToArray();
                return mats.ToArray();
            }
            set { mats = value?.ToArray() ?? new Material[0]; }
        }

        // The shared ones are read without copies.
        public Material[] sharedMaterials => mats.ToArray();
        public Material sharedMaterial => mats.Length == 0 ? null : mats[0];

        public Material material
        {
            get { if (mats.Length == 0) mats = new[] { new Material(Shader.Find("Standard")) { owner = this } }; return materials[0]; }
            set { var a = mats.Length == 0 ? new Material[1] : mats.ToArray(); a[0] = value; mats = a; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }
}
