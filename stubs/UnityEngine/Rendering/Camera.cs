// Stand-in for UnityEngine.Camera, Light and Canvas (Unity engine), written for the game's scripts.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    var c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        // Plain perspective: pixels from the bottom left, z the depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform; Vector3 d = position - t.position;
            float x = Vector3.Dot(d, t.right), y = Vector3.Dot(d, t.up), z = Vector3.Dot(d, t.forward);
            float w = Screen.width, h = Screen.height, k = 1f / (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);
            return new Vector3((x * k / z / (w / h) + 1f) * 0.5f * w, (y * k / z + 1f) * 0.5f * h, z);
        }
    }

    public class Light : Behaviour { }

    public class Canvas : Behaviour { }
}
