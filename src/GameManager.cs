using UnityEngine;

/// <summary>
/// Lives beside ShapeManager and hands the level's other parts to the shapes and the board.
/// </summary>
public class GameManager : MonoBehaviour {
	public static GameManager Instance;

	public SoundRandomizer ClickSounds;
	public TimeKeeper TimeKeeper;
	public ScoreAccumulator ScoreAccumulator;

	void Awake () {
		Instance = this;
	}
}
