using UnityEngine;

/// <summary>
/// Makes the renderer see-through and lets it fade back to opaque, then removes itself.
/// </summary>
public class TurnTransparentWhen : MonoBehaviour
{
    private const float m_TargetTransparancy = 0.3f;
    private const float m_FallOff = 0.1f;

    private Shader m_OldShader = null;
    private Color m_OldColor = Color.black;
    private float m_Transparency = m_TargetTransparancy;
    
    void Start()
    {
        // BeTransparent, called right after AddComponent, has already saved the own shader; else it
        // is called here, so a later call only resets the transparency.
        if (m_OldShader == null) BeTransparent();
    }
    
    public void BeTransparent()
    {
        // Reset the transparency
        m_Transparency = m_TargetTransparancy;
        if(m_OldShader == null)
        {
            // Save the current shader
            m_OldShader = this.GetComponent<Renderer>().material.shader;
            m_OldColor = GetComponent<Renderer>().material.color;

            Shader result = Shader.Find("Transparent/Diffuse");
            Debug.Log("test is " + result);
            GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Diffuse");
        }
    }
    
    void Update()
    {
        if(m_Transparency < 1.0f)
        {
            Color C = GetComponent<Renderer>().material.color;
            C.a = m_Transparency;
            GetComponent<Renderer>().material.color = C;
        }
        else
        {
            // Set the old shader back and destroy this script
            GetComponent<Renderer>().material.shader = m_OldShader;
            GetComponent<Renderer>().material.color = m_OldColor;
            // Only this component is removed. The GameObject stays.
            Destroy(this);
        }

        // Transparency rises 7 per second (0.7 / 0.1), so from 0.3 it reaches 1 in 0.1 s. Calling
        // BeTransparent every frame holds it at 0.3.
        m_Transparency += (0.7f * Time.deltaTime) / m_FallOff;
    }
}
