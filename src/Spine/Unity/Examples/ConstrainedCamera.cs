/*
 * Follows target plus offset, clamping each axis into the min–max box, and eases toward it each
 * LateUpdate by smoothing × deltaTime; at 60 fps the default 5 covers about 8% of the gap per
 * frame.
 */
using UnityEngine;

namespace Spine.Unity.Examples
{
    public class ConstrainedCamera : MonoBehaviour
    {
        public Transform target;
        public Vector3 offset;

        public Vector3 min;
        public Vector3 max;

        public float smoothing = 5f;

        void LateUpdate()
        {
            var destination = target.position + offset;
            destination.x = Mathf.Clamp(destination.x, min.x, max.x);
            destination.y = Mathf.Clamp(destination.y, min.y, max.y);
            destination.z = Mathf.Clamp(destination.z, min.z, max.z);
            transform.position = Vector3.Lerp(transform.position, destination, smoothing * Time.deltaTime);
        }
    }
}
