/*
 * Eases a panel in local space each physics step, 20% of the remaining way to endPoint while
 * isMoving is set and 10% back to its start otherwise; NewEndPoint changes only the target y,
 * OldEndPoint restores the original.
 */
using UnityEngine;

public class PanelBehavior : MonoBehaviour
{
    private Vector2 startPoint;
    public Vector2 endPoint;
    private Vector2 origEndPoint;
    public bool isMoving;

    // Use this for initialization
    void Start()
    {
        startPoint = transform.localPosition;
        origEndPoint = endPoint;
    }

    void FixedUpdate()
    {
        if (isMoving)
        {
            transform.localPosition = Vector2.Lerp(transform.localPosition, endPoint, 0.2f);
        }
        else
        {
            transform.localPosition = Vector2.Lerp(transform.localPosition, startPoint, 0.1f);
        }
    }

    public void NewEndPoint(float newY_)
    {
        isMoving = true;
        endPoint = new Vector2(endPoint.x, newY_);
    }

    public void OldEndPoint()
    {
        isMoving = false;
        endPoint = origEndPoint;
    }
}
