/*
 * Jitters the camera around a rest position for a set time, with regular, big and small strength
 * presets, and plays random rumble clips while it runs. Each start method sets the duration and
 * magnitude, stops running coroutines and starts a fresh Shake. When Shake finishes, it puts the
 * camera back at the rest position and restores the regular magnitude.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraShake : MonoBehaviour {

  private float duration;
  public float SmallMagnitude = 0.015f;
  public float Magnitude = 2.0f;
  public float BigMagnitude = 0.5f;
  private float defMag;
  private AudioSource myAudio;
  /// <summary>
  /// Holds the last offset applied, so the next shake can remove the displacement left by an
  /// interrupted one.
  /// </summary>
  private Vector3 offset;
  public List<AudioClip> RumbleSound = new List<AudioClip>();

  void Start()
  {
    // Remembers the inspector value of Magnitude so the big and small presets are undone when a
    // shake finishes.
    defMag = Magnitude;
    if(GetComponent<AudioSource>() != null)
    {
      myAudio = GetComponent<AudioSource>();
    }
  }

  IEnumerator Shake()
  {
    float elapsed = 0.0f;

    // A shake stopped by a newer one leaves its last offset on the camera; the rest position is
    // taken without it.
    Vector3 originalCamPos = transform.position - offset;

    while (elapsed < duration)
    {
      if(myAudio != null && RumbleSound.Count > 0)
      {
        if(!myAudio.isPlaying)
        {
          // A new clip is picked only when the previous one has stopped, so clips play back to
          // back for the whole shake.
          myAudio.clip = RumbleSound[Random.Range(0,RumbleSound.Count)];
          myAudio.Play();
        }
      }
      elapsed += Time.deltaTime;          

      float percentComplete = elapsed / duration;         
      // The damper stays at 1 for the first 75% of the duration, then falls linearly to 0; at
      // 87.5% it is 1 - (3.5 - 3) = 0.5.
      float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

      // map value to [-1, 1]
      float x = Random.value * 2.0f - 1.0f;
      float y = Random.value * 2.0f - 1.0f;
      float z = Random.value * 2.0f - 1.0f;
      x *= Magnitude * damper;
      y *= Magnitude * damper;
      z *= Magnitude * damper;
      offset = new Vector3(x, y, z);

      transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z + z);   

      originalCamPos = new Vector3(transform.position.x - x, transform.position.y - y, transform.position.z - z);

      yield return null;
    }

    transform.position = originalCamPos;
    offset = Vector3.zero;

    if (Magnitude != defMag)
      Magnitude = defMag;

    StopCoroutine(Shake());
  }

  public void ShakeStart(float dur)
  {
    duration = dur;
    // Stopping all coroutines on this component ends any shake in progress; its leftover offset is
    // removed by the new Shake.
    StopAllCoroutines();
    StartCoroutine(Shake());
  }

  public void BigShakeStart(float dur)
  {
    duration = dur;
    Magnitude = BigMagnitude;
    StopAllCoroutines();
    StartCoroutine(Shake());
  }

  public void SmallShakeStart(float dur)
  {
    duration = dur;
    Magnitude = SmallMagnitude;
    StopAllCoroutines();
    StartCoroutine(Shake());
  }
}
