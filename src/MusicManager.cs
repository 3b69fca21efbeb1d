/*
 * Plays Musics[0] at start. With cheats enabled, Y switches to the next clip, wrapping around the
 * array.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour 
{
	public AudioClip[] Musics;
	public float volume = 0.0f;

	public AudioSource music;
	private int musicIndex = 0;

	void Start () 
	{
		music = GetComponent<AudioSource>();
		music.clip = Musics[0];
		music.Play ();
	}

	void Update () 
	{
		if (GetComponent<Cheats>().cheatsenabled && Input.GetKeyDown(KeyCode.Y))
		{
			music.Stop();
			musicIndex += 1;
			// Example with 3 clips: index 3 plays clip 0.
			music.clip = Musics[musicIndex % Musics.Length];
			music.Play();
		}
	}
}
