using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lives beside ShapeManager and hands the level's other parts to the shapes and the board; it also
/// turns the mouse into row and column drags.
/// </summary>
public class GameManager : MonoBehaviour {
	public static GameManager Instance;

	public SoundRandomizer ClickSounds;
	public TimeKeeper TimeKeeper;
	public ScoreAccumulator ScoreAccumulator;

	bool dragging;
	Vector3 dragStart;
	List<GameObject> draggedShapes = new List<GameObject>();

	void Awake () {
		Instance = this;
	}

	// Update is called once per frame
	void Update () {
		ShapeManager shapeManager = GetComponent<ShapeManager>();
		Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		if (Input.GetMouseButtonDown(0) && shapeManager.AvailableForDragging && !TimeKeeper.TimeOver && shapeManager.GetPlayspaceExtents().Contains(pointer)) {
			dragging = true;
			dragStart = pointer;
			// Matches the drag previews wobble but stay until the line is let go.
			shapeManager.DeletionPaused = true;
		}
		if (!dragging) {
			return;
		}

		Vector3 delta = pointer - dragStart;
		bool horizontal = Mathf.Abs(delta.x) >= Mathf.Abs(delta.y);
		bool released = Input.GetMouseButtonUp(0);
		List<GameObject> line = horizontal ? shapeManager.GetAllShapesInWorldPositionRow(dragStart) : shapeManager.GetAllShapesInWorldPositionColumn(dragStart);
		foreach (GameObject shape in draggedShapes) {
			// Only shapes leaving the drag drop their drag scale, so the held line does not flicker.
			if (released || !line.Contains(shape)) {
				shape.GetComponent<ShapeInfo>().beingDragged = false;
			}
		}

		if (released) {
			if (horizontal) {
				shapeManager.ShiftRowBasedOnWorldDistance(dragStart, delta.x);
			} else {
				shapeManager.ShiftColumnBasedOnWorldDistance(dragStart, delta.y);
			}
			shapeManager.SetPreviewShiftAmounts(-1, 0, -1, 0);
			shapeManager.DeletionPaused = false;
			dragging = false;
			draggedShapes.Clear();
			return;
		}

		shapeManager.ReturnEverybodyHome();
		Bounds playspace = shapeManager.GetPlayspaceExtents();
		foreach (GameObject shape in line) {
			ShapeInfo info = shape.GetComponent<ShapeInfo>();
			Vector3 position = info.visualDestinationPosition;
			// Shapes pushed off one edge come back in at the other.
			if (horizontal) {
				position.x = Mathf.Repeat(position.x + delta.x - playspace.min.x, playspace.size.x) + playspace.min.x;
			} else {
				position.y = Mathf.Repeat(position.y + delta.y - playspace.min.y, playspace.size.y) + playspace.min.y;
			}
			info.visualDestinationPosition = position;
			info.beingDragged = true;
		}
		draggedShapes = line;

		if (horizontal) {
			shapeManager.SetPreviewShiftAmounts(-1, 0, shapeManager.GetRowForWorldPosition(dragStart), shapeManager.CalculateHorizontalShiftAmountFromWorldDistance(delta.x));
		} else {
			shapeManager.SetPreviewShiftAmounts(shapeManager.GetColumnForWorldPosition(dragStart), shapeManager.CalculateVerticalShiftAmountFromWorldDistance(delta.y), -1, 0);
		}
	}
}
