/*
 * Each frame, finds the colliders between the player and the main camera and makes each one that
 * has a Renderer see-through by calling BeTransparent on its TurnTransparentWhen component, adding
 * that component where it is missing. Self holds the first instance. The player is found by its
 * Player tag in Start, so Update needs that object to exist.
 */
using UnityEngine;

public class Invisible_Behind_Obstacles : MonoBehaviour
{
    public static Invisible_Behind_Obstacles Self;
    private GameObject player;
	// Use this for initialization
	void Awake ()
    {
        if(Self == null)
        {
            Self = this;
        }
	}

    void Start ()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }
    
    // Update is called once per frame
    void Update ()
    {
        Vector3 playerpos = player.transform.position;
        Vector3 campos = Camera.main.transform.position;
        if (IsBehindObstacle(playerpos, campos))
        {
            // Each obstacle between the player and the camera is held see-through while this lasts.
            foreach (RaycastHit hit in Physics.RaycastAll(playerpos, campos - playerpos, Vector3.Distance(playerpos, campos)))
            {
                // A collider without a Renderer has nothing to fade, so it is skipped.
                if (hit.collider.GetComponent<Renderer>() == null)
                {
                    continue;
                }
                TurnTransparentWhen seethrough = hit.collider.GetComponent<TurnTransparentWhen>();
                if (seethrough == null)
                {
                    seethrough = hit.collider.gameObject.AddComponent<TurnTransparentWhen>();
                }
                seethrough.BeTransparent();
            }
        }
    }

    public bool IsBehindObstacle(Vector3 playerpos, Vector3 campos)
    {
        // Linecast is true when any collider lies on the segment; RaycastAll above then gathers
        // every one of them.
        if(Physics.Linecast(playerpos, campos))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
