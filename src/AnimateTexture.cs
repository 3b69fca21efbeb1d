using UnityEngine;

public class AnimateTexture : MonoBehaviour {

    private MeshRenderer therenderer;

    public float speedoftexturemovementfactor;

    // Start is called before the first frame update
    void Start()
    {
        therenderer = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update()
    {

        // The offset grows with Time.time, so x and y scroll in opposite directions at a constant
        // rate scaled by the factor.
        therenderer.material.mainTextureOffset = new Vector2(Time.time, -Time.time) * speedoftexturemovementfactor;
    }
}
