using UnityEngine;
using UnityEngine.SceneManagement;

public class SortingLayerChangeLogic : MonoBehaviour {
    public SortingLayerChangeLogic()
    {

    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Objects left of the player on X draw at order 10, in front, and the rest at 0. This is
        // checked every frame.
        if (transform.position.x < PlayerStaticFuntions.Self.gameObject.transform.position.x)
        {
            // PlayerStaticFuntions.Self must be set before this Update runs, and this object needs
            // a MeshRenderer.
            GetComponent<MeshRenderer>().sortingOrder = 10;
        }else
        {
            GetComponent<MeshRenderer>().sortingOrder = 0;
        }
    }
}
