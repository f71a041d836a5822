// The host's part, played by this console program in Unity's place: it builds each scene's
// objects as the scene would hold them, runs the frame loop, reads typed commands and prints the
// screen as text.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Host {
	const string Usage = "usage: click | drag C1 R1 C2 R2 | key T | wait SECONDS";

	static void Main () {
		Engine.Builder = Build;
		SceneManager.LoadScene("TitleScreen");
		Engine.Frame();
		System.Console.Write(Screen());
		string line;
		while ((line = System.Console.ReadLine()) != null) {
			System.Console.Write(Run(line) ? Screen() : Usage + "\n");
		}
	}

	/// <summary>
	/// Makes a scene's objects; shape and explosion prefabs are assets, so they leave the scene.
	/// </summary>
	public static void Build(string scene) {
		if (scene == "TitleScreen") new GameObject("Title").AddComponent<TitleScreen>();
		if (scene == "TutorialScreen") new GameObject("Tutorial").AddComponent<TutorialScreen>();
		if (scene == "ScoreScreen") {
			GameObject lastScore = new GameObject("Score");
			lastScore.AddComponent<Text>();
			lastScore.AddComponent<ScoreScreen>();
		}
		if (scene != "GameLevel") return;

		GameObject explosion = new GameObject("Explosion");
		Object.Destroy(explosion);
		GameObject[] prefabs = new GameObject[5];
		for (int i = 0; i < prefabs.Length; ++i) {
			prefabs[i] = new GameObject("Shape" + (i + 1));
			ShapeInfo info = prefabs[i].AddComponent<ShapeInfo>();
			info.ShapeTypeID = i + 1;
			info.ExplosionObject = explosion;
			Object.Destroy(prefabs[i]);
		}

		GameObject clicks = new GameObject("ClickSounds");
		clicks.AddComponent<AudioSource>();
		SoundRandomizer clickSounds = clicks.AddComponent<SoundRandomizer>();
		clickSounds.clips = new[] { new AudioClip { name = "click" } };

		GameObject time = new GameObject("TimeKeeper");
		TimeKeeper timeKeeper = time.AddComponent<TimeKeeper>();
		timeKeeper.textTimeRemaining = time.AddComponent<Text>();
		time.AddComponent<AudioSource>();
		time.AddComponent<SoundRandomizer>().clips = new[] { new AudioClip { name = "bonus" } };
		timeKeeper.shapeSliders = new Slider[prefabs.Length];
		for (int i = 0; i < prefabs.Length; ++i) {
			timeKeeper.shapeSliders[i] = new GameObject("Meter" + (i + 1)).AddComponent<Slider>();
			timeKeeper.shapeSliders[i].maxValue = 10;
		}
		GameObject extraTime = new GameObject("ExtraTime");
		extraTime.AddComponent<Text>();
		extraTime.AddComponent<TimeExtender>();
		extraTime.transform.SetParent(time.transform);

		GameObject score = new GameObject("Score");
		score.AddComponent<Text>();
		ScoreAccumulator scoreAccumulator = score.AddComponent<ScoreAccumulator>();

		GameObject manager = new GameObject("GameManager");
		manager.AddComponent<ShapeManager>().ShapePrefabs = prefabs;
		GameManager gameManager = manager.AddComponent<GameManager>();
		gameManager.ClickSounds = clickSounds;
		gameManager.TimeKeeper = timeKeeper;
		gameManager.ScoreAccumulator = scoreAccumulator;
	}

	/// <summary>
	/// Runs one typed command; false when the line can't be read.
	/// </summary>
	public static bool Run(string line) {
		string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		int[] cells = new int[4];
		if (words.Length == 1 && words[0] == "click") {
			Mouse(true, Input.mousePosition);
			Mouse(false, Input.mousePosition);
		} else if (words.Length == 2 && words[0] == "key" && words[1] == "T") {
			Input.keysHeld.Add(KeyCode.T);
			Engine.Frame();
			Input.keysHeld.Remove(KeyCode.T);
			Engine.Frame();
		} else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds) && seconds >= 0) {
			for (int i = 0; i < seconds / 0.02f; ++i) Engine.Frame();
		} else if (words.Length == 5 && words[0] == "drag" && words.Skip(1).Select((w, i) => int.TryParse(w, out cells[i])).All(ok => ok)) {
			Vector3 from = Camera.main.WorldToScreenPoint(Cell(cells[0], cells[1]));
			Vector3 to = Camera.main.WorldToScreenPoint(Cell(cells[2], cells[3]));
			Mouse(true, from);
			// The pointer moves over a few frames, as a hand would.
			for (int i = 1; i <= 5; ++i) Mouse(true, from + (to - from) * (i / 5f));
			Mouse(false, to);
		} else {
			return false;
		}
		return true;
	}

	public static void Mouse(bool held, Vector3 position) {
		Input.mouseHeld = held;
		Input.mousePosition = position;
		Engine.Frame();
	}

	/// <summary>
	/// The centre of the board cell at column c, row r, in world space; the board is centred on
	/// the origin.
	/// </summary>
	static Vector3 Cell(int c, int r) {
		return new Vector3(c - (GameSettings.Columns - 1) / 2.0f, r - (GameSettings.Rows - 1) / 2.0f, 0);
	}

	/// <summary>
	/// The screen as text: the scene, each Text by its object's name, the meters, the sounds played
	/// since the last look, and the board, top row first.
	/// </summary>
	public static string Screen() {
		StringBuilder screen = new StringBuilder("== " + Engine.Scene + "\n");
		ShapeManager board = null;
		foreach (GameObject gameObject in Engine.Objects) {
			Text text = gameObject.GetComponent<Text>();
			Slider slider = gameObject.GetComponent<Slider>();
			if (text != null) screen.Append(gameObject.name + ": " + text.text + "\n");
			if (slider != null) screen.Append(gameObject.name + ": " + slider.value + "/" + slider.maxValue + "\n");
			board = board ?? gameObject.GetComponent<ShapeManager>();
		}
		screen.Append("sounds:" + string.Concat(AudioSource.Played.GroupBy(n => n).Select(g => " " + g.Key + " x" + g.Count())) + "\n");
		AudioSource.Played.Clear();
		if (board != null && board.Shapes != null) {
			for (int r = GameSettings.Rows - 1; r >= 0; --r) {
				screen.Append(string.Join(" ", board.Shapes.Select(column => column[r].GetComponent<ShapeInfo>().ShapeTypeID)) + "\n");
			}
		}
		return screen.ToString();
	}
}
