/*
 * Scrolls this object down and returns to MainMenu on a skip input or once y drops below -4200.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsBehavior : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetButtonDown("XButton") || Input.GetButtonDown("Jump") || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("MainMenu");
        }
        else if (transform.position.y < -4200)
        {
            SceneManager.LoadScene("MainMenu");
        }
        // A fixed 3 units a frame, so scroll speed follows frame rate.
        transform.position -= new Vector3(0,3,0);
    }
}
