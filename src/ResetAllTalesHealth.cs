using UnityEngine;

public class ResetAllTalesHealth : MonoBehaviour {

  // Use this for initialization
  void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

  /// <summary>
  /// Finds every object tagged "Tale" and gives each TaleTakeDamage its starting health back.
  /// </summary>
  public void ResetAllTalesHealthF() {
    GameObject [] tales = GameObject.FindGameObjectsWithTag("Tale");
    foreach (GameObject t in tales) {
      if (t.GetComponent<TaleTakeDamage>()) {
        t.GetComponent<TaleTakeDamage>().health = t.GetComponent<TaleTakeDamage>().starthealth;
      }
    }
  }
}
