/*
 * Pulses the object's emission color between baseColor and finalColor along a sine wave.
 */
using UnityEngine;

public class emissive_glow_change : MonoBehaviour
{
    private Renderer rend;
    private Material mat;


    public Color baseColor;
    public Color finalColor;

    private float emission;

    public float speed;


	// Use this for initialization
	void Start () {
        rend = GetComponent<Renderer>();
        // Renderer.material gives this renderer its own material instance, so the pulse leaves
        // other objects unchanged.
        mat = rend.material;

    }
	
	// Update is called once per frame
	void Update () {

	    // Remaps the sine to 0..1 with a period of 1/speed seconds; speed 0.5 gives a 2-second
	    // cycle.
	    float emissive = (Mathf.Sin(Time.time * speed * Mathf.PI * 2.0f) + 1) / 2.0f;
	    Color emissiveColor = Color.Lerp(baseColor, finalColor, emissive);
		mat.SetColor("_EmissionColor", emissiveColor);
	}
}
