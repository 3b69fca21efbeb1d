using UnityEngine;

/// <summary>
/// Has no behavior; the component only marks an object.
/// </summary>
public class MovePointTag : MonoBehaviour
{


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

}
