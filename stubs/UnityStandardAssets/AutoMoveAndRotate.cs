// Stand-in for UnityStandardAssets.Utility.AutoMoveAndRotate (Unity Standard Assets), written for the game's scripts.
using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    // Moves and turns its object every frame by the given amounts per second, in its own or world space.
    public class AutoMoveAndRotate : MonoBehaviour
    {
        public Vector3andSpace moveUnitsPerSecond = new Vector3andSpace();
        public Vector3andSpace rotateDegreesPerSecond = new Vector3andSpace();

        void Update()
        {
            float dt = Time.deltaTime;
            Vector3 move = moveUnitsPerSecond.value * dt, turn = rotateDegreesPerSecond.value * dt;
            transform.position += moveUnitsPerSecond.space == Space.Self ? transform.rotation * move : move;
            transform.rotation = rotateDegreesPerSecond.space == Space.Self ? transform.rotation * Quaternion.Euler(turn) : Quaternion.Euler(turn) * transform.rotation;
        }

        [Serializable]
        public class Vector3andSpace
        {
            public Vector3 value;
            public Space space = Space.Self;
        }
    }
}
