using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Any mouse release starts the game.
		if (Input.GetMouseButtonUp(0)) {
			SceneManager.LoadScene("GameLevel");
		}
	}
}
