/*
 * Builds a ProBuilder cube and gives each shared-index group its own hue, spaced evenly round the
 * colour wheel, written to every vertex in that group before the mesh is refreshed.
 */
using UnityEngine;
using ProBuilder2.Common;

namespace ProBuilder2.Examples
{
	public class HueCube : MonoBehaviour
	{
		pb_Object pb;

		void Start()
		{
			pb = pb_ShapeGenerator.CubeGenerator(Vector3.one);
			int len = pb.sharedIndices.Length;
			Color[] colors = new Color[len];

			for(int i = 0; i < len; i++)
				colors[i] = HSVtoRGB((i/(float)len) * 360f, 1f, 1f);

			Color[] vertColors = pb.colors;

			for(int i = 0; i < pb.sharedIndices.Length; i++)
			{
				foreach(int v in pb.sharedIndices[i].array)
				{
					vertColors[v] = colors[i];
				}
			}

			pb.SetColors(vertColors);
			pb.Refresh();
		}

		/// <summary>
		/// Takes hue in degrees; h/60 picks one of six sectors and f is the position within it,
		/// e.g. h=90, s=v=1 gives i=1, f=0.5, q=0.5 and returns (0.5, 1, 0).
		/// </summary>
		static Color HSVtoRGB(float h, float s, float v)
		{
			if(s == 0) return new Color(v, v, v, 1f);

			h /= 60f;

			float f, p, q, t;
			int i = (int)Mathf.Floor(h);
			f = h-i;

			p = v*(1f-s);
			q = v*(1f-s*f);
			t = v*(1f-s*(1f-f));

		  	switch(i)
			{
				case 0: return new Color(v, t, p, 1f);
				case 1: return new Color(q, v, p, 1f);
				case 2: return new Color(p, v, t, 1f);
				case 3: return new Color(p, q, v, 1f);
				case 4: return new Color(t, p, v, 1f);
				default: return new Color(v, p, q, 1f);
			}
		}
	}
}
