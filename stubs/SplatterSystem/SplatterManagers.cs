// Stand-in for the Splatter System asset's SplatterSystem.AbstractSplatterManager, plus one plain manager of ours, written for the game's scripts.
using System.Collections.Generic;
using UnityEngine;

namespace SplatterSystem
{
    public abstract class AbstractSplatterManager : MonoBehaviour
    {
        public abstract void Spawn(Vector3 position);
    }

    // Nothing is painted here: the manager keeps the places it was asked to splat, in order.
    public class RecordingSplatterManager : AbstractSplatterManager
    {
        public List<Vector3> Splats = new List<Vector3>();

        public override void Spawn(Vector3 position) => Splats.Add(position);
    }
}
