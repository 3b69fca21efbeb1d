/*
 * Keeps a set of objects tagged "barrier" in step with the music: activating turns on each
 * barrier's particles and box collider and switches to "BattleTheme", and deactivating reverses
 * both and switches to "MainTheme". Each frame, while a flag is set, it checks whether any enemies
 * of the matching type remain and drops the barriers once none do.
 */
using UnityEngine;

public class Barriers : MonoBehaviour {

    GameObject[] barrierobjects;
    public bool ratbarriers, bisonbarriers;

    void Start()
    {
        // The list is captured once, here, so barriers created later are not included. Each
        // barrier needs a ParticleSystem and a BoxCollider, and this object needs a SoundManager.
        barrierobjects = GameObject.FindGameObjectsWithTag("barrier");
        DeactivateBarriers();

        ratbarriers = true;
        bisonbarriers = true;
    }

    void Update()
    {
        if (ratbarriers == true)
        {

            // This polls the whole scene every frame. Once no Fox_AI is left, the flag is cleared,
            // so the deactivation runs once and the search stops.
            if (CheckIfRatsAlive() == false)
            {
                ratbarriers = false;
                DeactivateBarriers();
            }

        } 

        if (bisonbarriers == true)
        {
            if (CheckIfBisonAlive() == false)
            {

                bisonbarriers = false;
                DeactivateBarriers();
               
            }
        }
    }

    bool CheckIfBisonAlive()
    {
        bison_ai[] bisonenemies = FindObjectsOfType<bison_ai>();

        if (bisonenemies.Length != 0)
        { return true; }

        return false;
    }
    bool CheckIfRatsAlive()
    {
        Fox_AI[] ratenemies = FindObjectsOfType<Fox_AI>() ;

        if (ratenemies.Length != 0)
        { return true; }

        return false;
    }

    public void ResetAllBarrierTriggerZones()
    {
        activatebarriertrigger[] barriertriggers = FindObjectsOfType<activatebarriertrigger>();

        foreach (activatebarriertrigger trigger in barriertriggers)
        {
            trigger.hasactivated = false;
        }
    }

    public void ActivateBarriers()
    {
        foreach (GameObject item in barrierobjects)
        {
            item.GetComponent<ParticleSystem>().Play();
            item.GetComponent<BoxCollider>().enabled = true;
        }

        print("borp");

        GetComponent<SoundManager>().NextTrack("BattleTheme");

    }

    public void DeactivateBarriers()
    {
        foreach (GameObject item in barrierobjects)
        {
            item.GetComponent<ParticleSystem>().Stop();
            item.GetComponent<BoxCollider>().enabled = false;
        }

        GetComponent<SoundManager>().NextTrack("MainTheme");
    }
}
