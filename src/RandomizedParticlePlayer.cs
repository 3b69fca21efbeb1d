/*
 * Plays the attached particle system again and again at random intervals between MinTimeToPlay and
 * MaxTimeToPlay seconds, but only while SetParticlePlayer has switched it on.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]

public class RandomizedParticlePlayer : MonoBehaviour {
    ParticleSystem particles;
    public float MinTimeToPlay;
    public float MaxTimeToPlay;
    float timer;
    float currentTimeToPlay;
    /// <summary>
    /// Starts false, so nothing plays until SetParticlePlayer(true) is called.
    /// </summary>
    bool partPlayerActive;

    private void Start()
    {
        particles = GetComponent<ParticleSystem>();
        currentTimeToPlay = Random.Range(MinTimeToPlay, MaxTimeToPlay);
    }
    void Update () {
        // While inactive, the timer keeps its value and resumes from there when reactivated.
        if (partPlayerActive)
        {
            if (timer < currentTimeToPlay)
            {
                timer += Time.deltaTime;
            }
            else
            {
                particles.Play();
                // A fresh interval is drawn after each play, so the gaps between plays vary.
                currentTimeToPlay = Random.Range(MinTimeToPlay, MaxTimeToPlay);
                timer = 0;
            }
        }
    }

    public void SetParticlePlayer(bool setActive)
    {
        Debug.Log("I am being set to: " + setActive);
        partPlayerActive = setActive;
    }
}
