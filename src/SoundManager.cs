/*
 * Plays named clips and fades background themes in and out on one AudioSource. Start sorts
 * audioList into a theme dictionary and an effect dictionary keyed by myName, then starts the
 * first theme. ChangeTheme sets flags over time, and Update reads those flags each frame to lerp
 * the volume. NextTrack stops running coroutines before starting a new change, so only one change
 * drives the flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Audio
{
    public string myName;
    public bool isTheme;
    public AudioClip myAudio;
}

public class SoundManager : MonoBehaviour
{
    public List<Audio> audioList = new List<Audio>();
    Dictionary<string, AudioClip> allSFX = new Dictionary<string, AudioClip>();
    Dictionary<string, AudioClip> allThemes = new Dictionary<string, AudioClip>();

    private AudioSource mySource;
    private bool changeMusic;
    private bool musicIsSetting;

    // Use this for initialization
    private void Start()
    {
        changeMusic = false;
        musicIsSetting = true;

        mySource = GetComponent<AudioSource>();

        for (int i = 0; i < audioList.Count; i++)
        {
            if (audioList[i].isTheme == true)
            {
                // Dictionary.Add throws if two entries in the same group share a myName.
                allThemes.Add(audioList[i].myName, audioList[i].myAudio);
            }
            else
            {
                allSFX.Add(audioList[i].myName, audioList[i].myAudio);
            }
        }

        StartCoroutine(ChangeTheme("AnthroTheme"));
    }

    // Update is called once per frame
    private void Update()
    {
        
        if (changeMusic == true)
        {
            // Moves a quarter of the remaining distance each frame, so the speed depends on frame
            // rate. From volume 0.2 it goes to 0.15, then 0.1125, and so on.
            mySource.volume = Mathf.Lerp(GetComponent<AudioSource>().volume, 0, 0.25f);
        }
        else if(musicIsSetting == true)
        {
            mySource.volume = Mathf.Lerp(GetComponent<AudioSource>().volume, 0.2f, 0.25f);
        }

    }

    public void PlaySFX( string sfxName_, float vol_ = 0.35f)
    {
        // The indexer throws KeyNotFoundException for a name that was not in audioList as an
        // effect.
        mySource.PlayOneShot(allSFX[sfxName_], vol_);
    }

    public void PlaySFXCutscene(string sfxName_)
    {
        mySource.PlayOneShot(allSFX[sfxName_], 1.50f);
    }

    public void CharSpeak(string speak_)
    {
        mySource.PlayOneShot(allSFX[speak_], UnityEngine.Random.Range(0.4f, 0.75f));
    }

    public void PauseMusic(bool isPaused_)
    {
        if(isPaused_ == true)
        {
            // While neither flag is set, Update leaves the volume alone. Dividing and later
            // multiplying by 3 then returns to the same level.
            mySource.volume /= 3;
        }
        else
        {
            mySource.volume *= 3;
        }
    }

    public void NextTrack(string next_)
    {
        StopAllCoroutines();
        StartCoroutine(ChangeTheme(next_));
    }

    public IEnumerator ChangeTheme(string newTrack_)
    {
        // Fade out for 1.5 s, then swap in the clip and play it. Fade toward 0.2 for 2.25 s, after
        // which Update stops adjusting the volume.
        changeMusic = true;

        yield return new WaitForSeconds(1.5f);

        mySource.clip = allThemes[newTrack_];
        mySource.Play();

        changeMusic = false;
        musicIsSetting = true;

        yield return new WaitForSeconds(2.25f);

        musicIsSetting = false;
    }

}
