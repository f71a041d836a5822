using UnityEngine;
using UnityEngine.UI;

public class TimeExtender : MonoBehaviour {
	float NotificationEnd;

	public void ExtendTime(float ExtendAmount) {
		// Shows the bonus text for three seconds, after which Update clears it.
		NotificationEnd = Time.time + 3;
		GetComponent<Text>().text = "+" + ExtendAmount + "s";
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time > NotificationEnd) {
			GetComponent<Text>().text = string.Empty;
		}
	}
}
