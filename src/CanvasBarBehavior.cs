using UnityEngine;
using System.Collections;

// A letterbox bar. StartEndMove(true) slides it to onPoint, StartEndMove(false) back to where it
// started, over moveTime seconds.
public class CanvasBarBehavior : MonoBehaviour
{
    public Vector3 onPoint;             //Local position of the bar when it is in
    public float moveTime = 0.5f;
    Vector3 offPoint;                   //Local position of the bar when it is out

    void Awake()
    {
        offPoint = transform.localPosition;
    }

    // The slide runs on the bar itself, so the bar's StopAllCoroutines cancels one still under way.
    public IEnumerator StartEndMove(bool start_)
    {
        StartCoroutine(Move(start_ ? onPoint : offPoint));
        yield break;
    }

    IEnumerator Move(Vector3 to)
    {
        Vector3 from = transform.localPosition;
        for (float t = 0; t < moveTime; t += Time.deltaTime)
        {
            transform.localPosition = Vector3.Lerp(from, to, t / moveTime);
            yield return null;
        }
        transform.localPosition = to;
    }
}
