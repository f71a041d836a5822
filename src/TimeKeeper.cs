/*
 * Runs the round timer and the per-shape bonus sliders. ShapeManager advances a shape's slider
 * each time a piece of that type is destroyed. When every slider is full, all are reset, bonus
 * time is added, and a sound and notification are shown. The round moves to the score screen only
 * when time has run out and the board and score display have settled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TimeKeeper : MonoBehaviour {
	public float TotalTime = 60;
	float EndTime;
	public float BonusTime = 15;

	public Text textTimeRemaining;
	public Slider[] shapeSliders;
	
	public void ShapeDestroyedHandler(int shapeID) {
		// Shape IDs start at 1, so ID 1 fills slider 0.
		int shapeIndex = shapeID - 1;
		shapeSliders[shapeIndex].value += 1;
	}
	
	public bool TimeOver {
		get {
			return Time.time > EndTime;
		}
	}

	// Use this for initialization
	void Start () {
		EndTime = Time.time + TotalTime;
	}
	
	// Update is called once per frame
	void Update () {
		if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.T)) {
			EndTime -= 5;
		}

		float timeUntilEnd = EndTime - Time.time;
		float timeInPositives = Mathf.Max(0, timeUntilEnd);

		textTimeRemaining.text = timeInPositives.ToString("0.0");

		// The clock must be at least one second past the end, nothing may be falling and the
		// displayed score must have caught up before the score is saved and the scene changes.
		if (timeUntilEnd <= -1 && 
		    GameManager.Instance.gameObject.GetComponent<ShapeManager>().NoPiecesAreFalling() &&
		    GameManager.Instance.ScoreAccumulator.DisplayedTotalScore == GameManager.Instance.ScoreAccumulator.TotalScore)
		{
			GameSettings.LastScore = GameManager.Instance.ScoreAccumulator.TotalScore;
			SceneManager.LoadScene("ScoreScreen");
		} else {
			// This check also runs after the clock reaches zero, so filling every slider during
			// that wait still adds time.
			bool shouldAwardBonusTime = true;
			foreach (Slider shapeSlider in shapeSliders) {
				if (shapeSlider.value < shapeSlider.maxValue) {
					shouldAwardBonusTime = false;
				}
			}
			if (shouldAwardBonusTime) {
				foreach (Slider shapeSlider in shapeSliders) {
					shapeSlider.value = 0;
				}
				EndTime += BonusTime;
				GetComponent<SoundRandomizer>().Play();
				transform.Find("ExtraTime").gameObject.GetComponent<TimeExtender>().ExtendTime(BonusTime);
			}
		}
	}
}
