using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scores a move as the shapes it cleared times its cascade waves, locks that into the total once
/// the board settles, and counts the shown total up toward it.
/// </summary>
public class ScoreAccumulator : MonoBehaviour {
	public int TotalScore;
	public int DisplayedTotalScore;

	int shapes;
	int combo;

	public int Score {
		get { return shapes * combo; }
	}

	public void AddShapes(int n) {
		shapes += n;
	}

	public void AddCombo(int n) {
		combo += n;
	}

	public void LockInPoints() {
		TotalScore += Score;
		shapes = 0;
		combo = 0;
	}

	// Update is called once per frame
	void Update () {
		if (DisplayedTotalScore < TotalScore) {
			DisplayedTotalScore++;
		}
		GetComponent<Text>().text = DisplayedTotalScore.ToString();
	}
}
