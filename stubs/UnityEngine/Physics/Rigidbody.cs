// Stand-in for UnityEngine.Rigidbody and ForceMode (Unity engine), written for the game's scripts. Moved by Physics' step.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true, isKinematic, freezeRotation;

        // Force and Acceleration act over one fixed step; Impulse and VelocityChange at once.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            velocity += mode == ForceMode.Force ? force * (dt / mass) : mode == ForceMode.Acceleration ? force * dt
                : mode == ForceMode.Impulse ? force / mass : force;
        }
    }
}
