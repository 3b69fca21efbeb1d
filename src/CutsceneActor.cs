using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks a sprite through queued points and fades it by tinting between white and black.
/// </summary>
public class CutsceneActor : MonoBehaviour
{
    public SpriteRenderer mySprite; //The sprite representing the actor.

    private bool fadeIn = false; //If the sprite is fading in or out.

    private float moveSpeed = 1.0f;   //The speed at which the actor moves.

    private List<Transform> movePoints = new List<Transform>(); //The locations to which the actor will go.

	// Use this for initialization
	void Start () {
	}

    private void FixedUpdate()
    {
        
    }

    //Adds a point to the list of locations to move to.
    public void AddMovePoint(Transform newPoint_)
    {
        movePoints.Add(newPoint_);
    }

    //Starts the move actor coroutine.
    public void BeginMove(float speed_)
    {
        moveSpeed = speed_;

        // Points must be queued with AddMovePoint before this call. The list is emptied once the
        // walk completes.
        StartCoroutine(MoveBehavior());
    }

    //Starts the fade in/out behavior coroutine.
    public void BeginFade(bool fadeIn_)
    {
        fadeIn = fadeIn_;

        StartCoroutine(FadeBehavior());
    }

    //The coroutine that moves the actor across a series of points.
    IEnumerator MoveBehavior()
    {
        for (int i = 0; i < movePoints.Count; i++)
        {
            // Elapsed time restarts at each point, so every leg gets its own easing.
            float startTime = Time.time;

            while (Vector3.Distance(transform.position, movePoints[i].position) > 0.05f)
            {
                float tempX, tempY, tempZ;

                // SmoothStep clamps t to 1, so a leg snaps onto its point after 1/moveSpeed
                // seconds. With speed 2 that is 0.5 s. It eases from the current position, so
                // motion is front-loaded.
                tempX = Mathf.SmoothStep(transform.position.x, movePoints[i].position.x, (Time.time - startTime) * moveSpeed);
                tempY = Mathf.SmoothStep(transform.position.y, movePoints[i].position.y, (Time.time - startTime) * moveSpeed);
                tempZ = Mathf.SmoothStep(transform.position.z, movePoints[i].position.z, (Time.time - startTime) * moveSpeed);

                transform.position = new Vector3(tempX, tempY, tempZ);
                
                // A 0.01 s wait resumes at most once per frame, so the step rate follows the frame
                // rate.
                yield return new WaitForSeconds(0.01f);
            }
        }

        // Cleared so the next BeginMove starts with a fresh route.
        movePoints.Clear();
    }

    //The coroutine that fades the spirte in or out.
    IEnumerator FadeBehavior()
    {
        if (fadeIn)
        {
            // The green channel stands in for brightness. Each step moves 5% toward white, and the
            // colour snaps to white once green reaches 0.95.
            while (mySprite.color.g < 0.95f)
            {
                mySprite.color = Color.Lerp(mySprite.color, Color.white, 0.05f);
                yield return new WaitForSeconds(0.01f);
            }

            mySprite.color = Color.white;
        }
        else
        {
            while (mySprite.color.g > 0.05f)
            {
                // Fading out moves 10% per step, twice the fade-in rate, and snaps to black once
                // green reaches 0.05.
                mySprite.color = Color.Lerp(mySprite.color, Color.black, 0.1f);
                yield return new WaitForSeconds(0.01f);
            }

            mySprite.color = Color.black;
        }
        
    }
}
