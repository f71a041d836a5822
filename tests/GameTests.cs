/*
 * Each test loads a scene through Host.Build, steps the shared static engine with Engine.Frame or
 * Host.Run commands, and then checks the scene name, the board's layout, the score, the meters or
 * the recorded sounds. A scene load queued during a frame happens at that frame's end, so a new
 * scene's objects get their first Start and Update only on the next frame. Several tests add that
 * extra frame for this reason.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	static void Load(string scene) {
		// The builder must be set here because Main does not run under the tests.
		Engine.Builder = Host.Build;
		// Releasing any mouse state left by an earlier test keeps the load frame and the next
		// frame from seeing a press.
		Input.mouseHeld = false;
		SceneManager.LoadScene(scene);
		Engine.Frame();
		// Sounds from the load frame are dropped so that the counts start from zero.
		AudioSource.Played.Clear();
	}

	static T Find<T>() where T : Component {
		// This throws if no live object has a T.
		return Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);
	}

	static string TextOf(string name) {
		// Only one scene's objects are live at once, so the name "Score" finds the title screen's
		// or the level's, never both.
		return Engine.Objects.First(o => o.name == name).GetComponent<Text>().text;
	}

	/// <summary>
	/// A settled level whose shapes are laid out so that no shift of one line lines up three alike.
	/// </summary>
	static ShapeManager SettledPatternBoard() {
		Load("GameLevel");
		Host.Run("wait 3");
		ShapeManager board = Find<ShapeManager>();
		for (int c = 0; c < GameSettings.Columns; ++c) {
			for (int r = 0; r < GameSettings.Rows; ++r) {
				// Ids rise by one along a row and by two up a column, modulo 5: cell (0,0) is 1,
				// cell (1,0) is 2 and cell (0,1) is 3.
				board.Shapes[c][r].GetComponent<ShapeInfo>().ShapeTypeID = (c + 2 * r) % 5 + 1;
			}
		}
		return board;
	}

	[Fact]
	public void ScreensAdvanceOnMouseRelease() {
		Load("TitleScreen");
		Input.mouseHeld = true;
		// A press alone does not move on; the release on the next frame does.
		Engine.Frame();
		Assert.Equal("TitleScreen", Engine.Scene);
		Input.mouseHeld = false;
		Engine.Frame();
		Assert.Equal("TutorialScreen", Engine.Scene);
		Host.Run("click");
		Assert.Equal("GameLevel", Engine.Scene);

		// This is set before the load because ScoreScreen's Start reads it, and Start only runs on
		// the frame after the load.
		GameSettings.LastScore = 42;
		Load("ScoreScreen");
		Engine.Frame();
		Assert.Equal("42", TextOf("Score"));
		Host.Run("click");
		Assert.Equal("TitleScreen", Engine.Scene);
	}

	[Fact]
	public void LevelStartsWithNoMatchAndSettlesWithALandingEach() {
		Load("GameLevel");
		// One frame in, the shapes are still falling, so the board refuses drags.
		Engine.Frame();
		ShapeManager board = Find<ShapeManager>();
		Assert.False(board.AvailableForDragging);
		Host.Run("wait 3");
		board.CheckForMatchingPieces();
		Assert.False(board.HasMatchingPieces());
		// 49 is 7 by 7: one click for each shape that lands.
		Assert.Equal(49, AudioSource.Played.Count(n => n == "click"));
		Assert.True(board.AvailableForDragging);
	}

	[Fact]
	public void MatchIsClearedRefilledScoredAndFillsItsMeter() {
		Load("GameLevel");
		Host.Run("wait 3");
		ShapeManager board = Find<ShapeManager>();
		// Three alike in row 0 form a match.
		GameObject[] matched = { board.Shapes[0][0], board.Shapes[1][0], board.Shapes[2][0] };
		foreach (GameObject shape in matched) shape.GetComponent<ShapeInfo>().ShapeTypeID = 1;
		// Long enough for a cascade to settle, whatever the refills bring.
		Host.Run("wait 10");

		// Cleared shapes are destroyed, and every board slot holds a live refill.
		Assert.All(matched, shape => Assert.DoesNotContain(shape, Engine.Objects));
		Assert.All(board.Shapes.SelectMany(column => column), shape => Assert.Contains(shape, Engine.Objects));
		board.CheckForMatchingPieces();
		Assert.False(board.HasMatchingPieces());
		Assert.True(board.AvailableForDragging);
		ScoreAccumulator score = Find<ScoreAccumulator>();
		Assert.True(score.TotalScore >= 3);
		// Type 1's meter is at index 0.
		Assert.True(Find<TimeKeeper>().shapeSliders[0].value >= 3);
	}

	[Fact]
	public void MovesScoreShapesTimesWavesAndTheShownTotalCountsUp() {
		Load("GameLevel");
		ScoreAccumulator score = Find<ScoreAccumulator>();
		score.AddShapes(3);
		score.AddCombo(1);
		score.AddShapes(4);
		score.AddCombo(1);
		// (3 + 4) shapes times (1 + 1) waves gives 14.
		Assert.Equal(14, score.Score);
		score.LockInPoints();
		Assert.Equal(0, score.Score);
		Assert.Equal(14, score.TotalScore);
		Engine.Frame();
		// The shown total climbs by only one a frame.
		Assert.InRange(score.DisplayedTotalScore, 1, 13);
		Host.Run("wait 1");
		Assert.Equal("14", TextOf("Score"));
	}

	[Fact]
	public void ClockKeyTAndBonusTimeWhenEveryMeterIsFull() {
		Load("GameLevel");
		Host.Run("wait 2");
		// After 2 s the clock shows 60 minus 2.
		Assert.Equal("58.0", TextOf("TimeKeeper"));
		Host.Run("key T");
		// Pressing T takes five seconds off.
		Assert.Equal("53.0", TextOf("TimeKeeper"));

		Slider[] meters = Find<TimeKeeper>().shapeSliders;
		// With one meter short there is no bonus yet.
		foreach (Slider meter in meters.Skip(1)) meter.value = 10;
		Engine.Frame();
		Assert.DoesNotContain("bonus", AudioSource.Played);
		meters[0].value = 10;
		Engine.Frame();
		Assert.All(meters, meter => Assert.Equal(0, meter.value));
		// The time shown this frame was written before the bonus was added.
		Engine.Frame();
		Assert.Equal("67.9", TextOf("TimeKeeper"));
		Assert.Equal("+15s", TextOf("ExtraTime"));
		Assert.Single(AudioSource.Played, n => n == "bonus");
		Host.Run("wait 3.1");
		Assert.Equal("", TextOf("ExtraTime"));
	}

	[Fact]
	public void RoundEndsASecondPastZeroOnceTheShownScoreCatchesUp() {
		Load("GameLevel");
		Host.Run("wait 60.5");
		Assert.Equal("0.0", TextOf("TimeKeeper"));
		ScoreAccumulator score = Find<ScoreAccumulator>();
		score.AddShapes(20);
		score.AddCombo(10);
		score.LockInPoints();
		// The shown total needs 200 frames, or 4 s, to reach 200, so the round has not ended yet.
		Host.Run("wait 1");
		Assert.Equal("GameLevel", Engine.Scene);
		Host.Run("wait 4");
		Assert.Equal("ScoreScreen", Engine.Scene);
		Assert.Equal(200, GameSettings.LastScore);
	}

	[Fact]
	public void DraggingShiftsTheRowOrColumnUnderThePressWithWrap() {
		ShapeManager board = SettledPatternBoard();
		GameObject[] row = board.Shapes.Select(column => column[3]).ToArray();
		Host.Run("drag 0 3 2 3");
		// A drag of two cells to the right puts the shape from column c at column (c + 2) % 7.
		Assert.Equal(row, Enumerable.Range(0, 7).Select(c => board.Shapes[(c + 2) % 7][3]));

		GameObject[] column3 = board.Shapes[3].ToArray();
		Host.Run("drag 3 0 3 2");
		Assert.Equal(column3, Enumerable.Range(0, 7).Select(r => board.Shapes[3][(r + 2) % 7]));
		// After release no shape keeps its drag flag and deletion runs again.
		Assert.All(board.Shapes.SelectMany(column => column), shape => Assert.False(shape.GetComponent<ShapeInfo>().beingDragged));
		Assert.False(board.DeletionPaused);
	}

	[Fact]
	public void APressOffTheBoardOrWhileShapesFallShiftsNothing() {
		Load("GameLevel");
		// The press lands while the shapes fall, so it is ignored.
		Engine.Frame();
		ShapeManager board = Find<ShapeManager>();
		GameObject[] before = board.Shapes.SelectMany(column => column).ToArray();
		Host.Run("drag 0 3 2 3");
		Assert.Equal(before, board.Shapes.SelectMany(column => column));

		Host.Run("wait 3");
		// Column -3 lies at world x -6, outside the board, so the press does not start a drag.
		Host.Run("drag -3 3 0 3");
		Assert.Equal(before, board.Shapes.SelectMany(column => column));
	}

	[Fact]
	public void WhileHeldThePreviewMarksAMatchOnlyTheShiftMakes() {
		ShapeManager board = SettledPatternBoard();
		// Row 3 moved left by one wraps its first shape round to column 6, under two of its kind.
		GameObject wrapped = board.Shapes[0][3];
		int id = wrapped.GetComponent<ShapeInfo>().ShapeTypeID;
		board.Shapes[6][4].GetComponent<ShapeInfo>().ShapeTypeID = id;
		board.Shapes[6][5].GetComponent<ShapeInfo>().ShapeTypeID = id;
		board.CheckForMatchingPieces();
		Assert.False(board.HasMatchingPieces());

		// The drag goes from column 1 to column 0: a shift of one to the left.
		Vector3 from = Camera.main.WorldToScreenPoint(board.GetWorldPositionForShapeLocation(1, 3));
		Vector3 to = Camera.main.WorldToScreenPoint(board.GetWorldPositionForShapeLocation(0, 3));
		Host.Mouse(true, from);
		Host.Mouse(true, to);
		// The board marks matches before GameManager moves the preview, so one frame more.
		Engine.Frame();
		// Wrapped to column 6, the shape's world x is 6 - (7 - 1) / 2 = 3.
		Assert.Equal(3, wrapped.GetComponent<ShapeInfo>().visualDestinationPosition.x);
		Assert.True(wrapped.GetComponent<ShapeInfo>().beingDragged);
		Assert.All(new[] { wrapped, board.Shapes[6][4], board.Shapes[6][5] }, shape => Assert.True(shape.GetComponent<ShapeInfo>().MatchCount > 2));
		// While the button is held only the preview moves; the board array stays as it was.
		Assert.Same(wrapped, board.Shapes[0][3]);

		Host.Mouse(false, to);
		// The release commits the shift.
		Assert.Same(wrapped, board.Shapes[6][3]);
	}

	[Fact]
	public void ThePreviewWrapsAColumnByRowsOnABoardThatIsNotSquare() {
		// Changing the rows is global, so the finally block puts them back.
		GameSettings.Rows = 5;
		try {
			ShapeManager board = SettledPatternBoard();
			// Column 6 moved up by one wraps its top shape round to row 0, beside two of its kind.
			GameObject wrapped = board.Shapes[6][4];
			int id = wrapped.GetComponent<ShapeInfo>().ShapeTypeID;
			board.Shapes[5][0].GetComponent<ShapeInfo>().ShapeTypeID = id;
			board.Shapes[4][0].GetComponent<ShapeInfo>().ShapeTypeID = id;
			board.CheckForMatchingPieces();
			Assert.False(board.HasMatchingPieces());

			Host.Mouse(true, Camera.main.WorldToScreenPoint(board.GetWorldPositionForShapeLocation(6, 1)));
			Host.Mouse(true, Camera.main.WorldToScreenPoint(board.GetWorldPositionForShapeLocation(6, 2)));
			Engine.Frame();
			Assert.True(wrapped.GetComponent<ShapeInfo>().MatchCount > 2);
		} finally {
			// Clearing the objects keeps the 5-row level from running during the next test's load
			// frame.
			Engine.Objects.Clear();
			GameSettings.Rows = 7;
		}
	}
}
