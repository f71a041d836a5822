using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScoreScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Text>().text = GameSettings.LastScore.ToString();
	}
	
	// Update is called once per frame
	void Update () {
		// Any mouse release goes back to the title.
		if (Input.GetMouseButtonUp(0)) {
			SceneManager.LoadScene("TitleScreen");
		}
	}
}
