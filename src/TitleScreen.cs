using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Any mouse release moves on to the tutorial.
		if (Input.GetMouseButtonUp(0)) {
			SceneManager.LoadScene("TutorialScreen");
		}
	}
}
