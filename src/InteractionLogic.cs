/*
 * Maps named interactions to UnityEvents so other scripts can fire them by name. Awake copies each
 * entry of InteractionList into EventNameDictionary, and Perform looks names up there, so Perform
 * finds nothing before Awake has run. The trigger callbacks test their flag and the Player tag but
 * take no action.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class InteractionLogic : MonoBehaviour
{
    public bool CollisionTrigger = false;
    public bool CollisionPersistTrigger = false;

    public Dictionary<string, UnityEvent> EventNameDictionary = new Dictionary<string, UnityEvent>();
    public List<Interaction> InteractionList = new List<Interaction>();

    public virtual void Awake()
    {
        foreach (Interaction interact in InteractionList)
        {
            // Dictionary.Add throws on a repeated InteractionName, so the names in InteractionList
            // must be unique.
            EventNameDictionary.Add(interact.InteractionName, interact.InteractionEvent);
        }
    }

    // Use this for initialization
    void Start ()
    {
	}

    // Update is called once per frame
    void Update ()
    {
	
	}

    public void Perform(string eventNameToDo_)
    {
        if (EventNameDictionary.ContainsKey(eventNameToDo_))
        {
            EventNameDictionary[eventNameToDo_].Invoke();

        }
        else
        {
            // An unknown name only logs a warning and nothing is invoked.
            Debug.LogWarning("HEY LISTEN! " + gameObject.name + " does not have an Interaction Logic Event for " + eventNameToDo_);
        }
    }

    void OnTriggerEnter(Collider coll_)
    {
        if (CollisionTrigger && coll_.gameObject.tag == "Player")
        {
        }
    }

    void OnTriggerStay(Collider coll_)
    {
        if (CollisionPersistTrigger && coll_.gameObject.tag == "Player")
        {
        }
    }
}
