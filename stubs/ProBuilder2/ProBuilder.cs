// Stand-in for ProBuilder 2's ProBuilder2.Common (pb_Object, pb_Face, pb_IntArray, pb_ShapeGenerator, pb_Constant, Axis), written for the game's scripts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProBuilder2.Common
{
    // Only Up is asked for: the plane lies in XZ facing up.
    public enum Axis { Up }

    public static class pb_Constant
    {
        public static readonly Material DefaultMaterial = new Material(Shader.Find("Standard"));
    }

    // A group of vertex indices that sit on the same point (a corner shared by several faces).
    public class pb_IntArray
    {
        public int[] array;
        public pb_IntArray(int[] array) { this.array = array; }
    }

    // A face: triangles as indices into the object's vertex array.
    public class pb_Face
    {
        public int[] indices, distinctIndices;
        public Material material;
        public pb_Face(int[] indices) { this.indices = indices; distinctIndices = indices.Distinct().ToArray(); }
    }

    // The mesh is kept here (local-space vertices, faces, shared corners, per-vertex colours); nothing is drawn.
    public class pb_Object : MonoBehaviour
    {
        public Vector3[] vertices;
        public pb_Face[] faces;
        public pb_IntArray[] sharedIndices;
        public Color[] colors;

        public void SetFaceMaterial(pb_Face[] faces, Material mat) { foreach (var f in faces) f.material = mat; }
        public void SetFaceColor(pb_Face face, Color color) { foreach (int i in face.distinctIndices) colors[i] = color; }
        public void SetColors(Color[] colors) => this.colors = colors;
        // ProBuilder copies its arrays into the Unity mesh here; this stand-in has no separate mesh to fill.
        public void ToMesh() { }
        public void Refresh() { }
        public void RefreshColors() { }
    }

    public static class pb_ShapeGenerator
    {
        // widthCuts+1 by heightCuts+1 quads, centred on the origin; each quad has its own four vertices.
        public static pb_Object PlaneGenerator(float width, float height, int widthCuts, int heightCuts, Axis axis, bool smooth)
        {
            int w = widthCuts + 1, h = heightCuts + 1;
            float sx = width / w, sz = height / h;
            var quads = new List<Vector3[]>();
            for (int x = 0; x < w; x++)
                for (int z = 0; z < h; z++)
                {
                    float x0 = x * sx - width / 2, z0 = z * sz - height / 2;
                    quads.Add(new[] { new Vector3(x0, 0, z0), new Vector3(x0, 0, z0 + sz), new Vector3(x0 + sx, 0, z0), new Vector3(x0 + sx, 0, z0 + sz) });
                }
            return Build("Plane", quads);
        }

        // Six quads round the origin, size across; corner i has +x for bit 1, +y for bit 2, +z for bit 4.
        public static pb_Object CubeGenerator(Vector3 size)
        {
            Vector3 c(int i) => new Vector3((i & 1) != 0 ? size.x / 2 : -size.x / 2, (i & 2) != 0 ? size.y / 2 : -size.y / 2, (i & 4) != 0 ? size.z / 2 : -size.z / 2);
            int[][] sides = { new[] { 0, 2, 1, 3 }, new[] { 5, 7, 4, 6 }, new[] { 4, 6, 0, 2 }, new[] { 1, 3, 5, 7 }, new[] { 4, 0, 5, 1 }, new[] { 2, 6, 3, 7 } };
            return Build("Cube", sides.Select(s => s.Select(c).ToArray()).ToList());
        }

        static pb_Object Build(string name, List<Vector3[]> quads)
        {
            var pb = new GameObject(name).AddComponent<pb_Object>();
            pb.vertices = quads.SelectMany(q => q).ToArray();
            pb.faces = quads.Select((q, i) => new pb_Face(new[] { 4 * i, 4 * i + 1, 4 * i + 2, 4 * i + 1, 4 * i + 3, 4 * i + 2 })).ToArray();
            var v = pb.vertices;
            pb.sharedIndices = Enumerable.Range(0, v.Length)
                .GroupBy(i => ((int)System.MathF.Round(v[i].x * 1e4f), (int)System.MathF.Round(v[i].y * 1e4f), (int)System.MathF.Round(v[i].z * 1e4f)))
                .Select(g => new pb_IntArray(g.ToArray())).ToArray();
            pb.colors = Enumerable.Repeat(Color.white, v.Length).ToArray();
            return pb;
        }
    }
}
