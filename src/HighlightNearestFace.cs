using UnityEngine;
using ProBuilder2.Common;

/// <summary>
/// Attach this script to a game object and assign the ProBuilder Mesh you wish to test against.
/// </summary>
public class HighlightNearestFace : MonoBehaviour
{
	pb_Object target;			// The ProBuilder mesh this component is being applied to

	// mesh dimensions
	public float travel = 50f;
	public float speed = .2f;

	// Keep track of the last nearest face so we can go back and reset it's color when we find a new closer face.
	pb_Face nearest;

	void Start()
	{
		// create a plane to target
		target = pb_ShapeGenerator.PlaneGenerator(travel, travel, 25, 25, Axis.Up, false);

		// reset some materials
		target.SetFaceMaterial(target.faces, pb_Constant.DefaultMaterial);

		// position the target plane 
		target.transform.position = new Vector3(travel*.5f, 0f, travel*.5f);

		// mesh may have changed
		target.ToMesh();
		target.Refresh();

		// pretty up the presentation a bit, set the camera to look at our mesh
		Camera cam = Camera.main;
		cam.transform.position = new Vector3(25f, 40f, 0f);
		cam.transform.localRotation = Quaternion.Euler(new Vector3(65f, 0f, 0f));
	}

	void Update()
	{
		float t = Time.time*speed;

		// some random values to travel around
		Vector3 p = new Vector3(Mathf.PerlinNoise(t, t) * travel, 2f, Mathf.PerlinNoise(t+1f, t+1f) * travel);

		// The marker wanders over roughly 0..travel on x and z, the span of the plane centred at
		// travel/2; with travel 50 that is 0 to 50.
		transform.position = p;

		if(target == null)
		{
			Debug.LogWarning("Missing the ProBuilder Mesh target!");
			return;
		}

		// now transform our point to local space
		p = target.transform.InverseTransformPoint(transform.position);

		// remember - not all pb_Objects use localized Vertex array. Use pb_Object.vertices instead of .mesh.vertices!
		if(nearest != null)
			target.SetFaceColor(nearest, Color.white);

		int len = target.faces.Length;
		float dist = Mathf.Infinity;
		// Starting at faces[0] with infinite distance means some face is always chosen; a mesh
		// with no faces would throw here.
		nearest = target.faces[0];

		for(int i = 0; i < len; i++)
		{
			// Find the distance from this point to the face's center
			float d = Vector3.Distance(p, FaceCenter(target, target.faces[i]));

			// if it's smaller than the last nearest, save the resulting face info.
			if( d < dist )
			{
				dist = d;
				nearest = target.faces[i];
			}
		}

		// The previous face was reset to white above, so only one face is blue at a time.
		target.SetFaceColor(nearest, Color.blue);
		target.RefreshColors();
	}

	// Returns the average of all vertice positions that comprise a face.
	Vector3 FaceCenter(pb_Object pb, pb_Face face)
	{
		// pb.vertices are in local space, matching p after InverseTransformPoint.
		Vector3[] vertices = pb.vertices;
		Vector3 center = Vector3.zero;

		foreach(int index in face.distinctIndices)
		{
			center.x += vertices[index].x;
			center.y += vertices[index].y;
			center.z += vertices[index].z;
		}

		// distinctIndices counts each corner once; a quad drawn as two triangles has 6 indices but
		// averages its 4 corners.
		float c = (float)face.distinctIndices.Length;

		center.x /= c;
		center.y /= c;
		center.z /= c;

		return center;
	}
}
