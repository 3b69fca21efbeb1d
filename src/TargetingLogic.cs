/*
 * Shows a spinning lock-on reticle next to a chosen target. SetTarget stores the target and shows
 * the sprite, each Update puts the reticle just left of the target and spins it, and RemoveTarget
 * clears the target and hides the sprite. SetSoftLock and SetHardLock swap the sprite and play a
 * sound.
 */
using UnityEngine;

public class TargetingLogic : MonoBehaviour
{
    private GameObject target;
    public Sprite SoftLockSprite, HardLockSprite;

    private SpriteRenderer myRenderer;

    void Start()
    {
        myRenderer = GetComponent<SpriteRenderer>();
    }

	void Update ()
    {
        if (target != null)
        {
            if (transform.position != target.transform.position)
            {
                // The reticle sits left of the target by half its world x scale plus 0.1. For
                // example, a target at x = 5 with scale 2 puts the reticle at 5 - (1 + 0.1) = 3.9.
                transform.position = new Vector3(target.transform.position.x - (target.transform.lossyScale.x / 2 + 0.1f), target.transform.position.y, target.transform.position.z);
            }

            if (myRenderer.enabled)
            {
                // While CombatManager.lockedEnemy is set, both rotations run, so the spin is 210
                // degrees per second instead of 70.
                if (CombatManager.lockedEnemy)
                {
                    myRenderer.transform.Rotate(Vector3.forward, Time.deltaTime * 140);
                }

                myRenderer.transform.Rotate(Vector3.forward, Time.deltaTime * 70);
            }
        }
	}

    public void SetTarget(GameObject obj)
    {
        // Until Start has cached the renderer, the call returns without storing the target.
        if (!myRenderer)
        {
            return;
        }

        if (!myRenderer.enabled)
        {
            myRenderer.enabled = true;
        }
        target = obj;
    }

    public void RemoveTarget()
    {
        if (target != null)
            target = null;

        if (myRenderer != null)
        {
            myRenderer.enabled = false;
        }
    }

    public void SetHardLock()
    {
        GetComponent<SoundManager>().PlaySFX("TargetLock", 1.0f);
        myRenderer.sprite = HardLockSprite;
    }

    public void SetSoftLock()
    {
        GetComponent<SoundManager>().PlaySFX("TargetStart", 1.0f);
        myRenderer.sprite = SoftLockSprite;
    }
}
