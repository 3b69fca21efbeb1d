using UnityEngine;

// Holds the paper-bunny transform particles under the player.
public class TransformParticalLogic : MonoBehaviour
{
    public void PlayParts()
    {
        foreach (ParticleSystem part in GetComponentsInChildren<ParticleSystem>())
        {
            part.Play();
        }
    }
}
