/*
 * Keeps the grid of piece objects and drives the board each frame. Update recomputes every piece's
 * MatchCount. Once nothing is falling and deletion is not paused, it removes pieces in runs of 3
 * or more. It then compacts each column downward and refills it with new random pieces dropped
 * from above. Row and column shifts rotate one line of the grid and snap its pieces into place.
 * The preview fields let match checking treat one row and one column as already shifted without
 * moving anything. Scoring and timer sliders are updated through GameManager as pieces are
 * removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShapeManager : MonoBehaviour {
	public GameObject[] ShapePrefabs;
	/// <summary>
	/// Indexed as [column][row], and world y rises with the row index, so row 0 is the bottom.
	/// </summary>
	public GameObject[][] Shapes;

	public bool AvailableForDragging;
	public bool DeletionPaused;

	/// <summary>
	/// When set, these make GetPreviewAdjustedShape read the board as if PreviewColumn were shifted
	/// by its amount and PreviewRow by its amount.
	/// </summary>
	int PreviewColumn;
	int PreviewColumnShiftAmount;
	int PreviewRow;
	int PreviewRowShiftAmount;

	public void SetPreviewShiftAmounts(int _col, int _colAmount, int _row, int _rowAmount) {
		PreviewColumn = _col;
		PreviewColumnShiftAmount = _colAmount;
		PreviewRow = _row;
		PreviewRowShiftAmount = _rowAmount;
	}

	/// <summary>
	/// The board is centered on the origin. With 7 columns, x=0 maps to -3 and x=6 maps to 3.
	/// </summary>
	public Vector3 GetWorldPositionForShapeLocation(int x, int y) {
		Vector3 retval = Vector3.zero;
		retval.x = x - (GameSettings.Columns - 1) / 2.0f;
		retval.y = y - (GameSettings.Rows - 1) / 2.0f;
		return retval;
	}

	public int GetRowForWorldPosition(Vector3 pos) {
		// This is the inverse of the centering, truncated and then clamped. With 7 rows, y=0 gives
		// 3.5, which is row 3, and y=-3 gives 0.5, which is row 0.
		int row = (int)(pos.y + GameSettings.Rows / 2.0f);
		if (row < 0) row = 0;
		if (row >= GameSettings.Rows) row = GameSettings.Rows - 1;
		return row;
	}

	public int GetColumnForWorldPosition(Vector3 pos) {
		int col = (int)(pos.x + GameSettings.Columns / 2.0f);
		if (col < 0) col = 0;
		if (col >= GameSettings.Columns) col = GameSettings.Columns - 1;
		return col;
	}

	public Bounds GetPlayspaceExtents() {
		return new Bounds(Vector3.zero, new Vector3(GameSettings.Columns, GameSettings.Rows, 100));
	}

	public void InitializeShapeWithDropParameters(int x, int y) {
		Vector3 worldPos =  GetWorldPositionForShapeLocation(x, y);
		Shapes[x][y].GetComponent<ShapeInfo>().visualDestinationPosition = worldPos;
		// New pieces start one unit above the top row. With 7 rows that is y=4.5, against a top
		// row at 3.
		worldPos.y = (GameSettings.Rows + 2) / 2.0f;
		Shapes[x][y].transform.position = worldPos;
	}

	public void SnapShapeAtPosition(int x, int y) {
		Vector3 worldPos =  GetWorldPositionForShapeLocation(x, y);
		Shapes[x][y].transform.position = worldPos;
		Shapes[x][y].GetComponent<ShapeInfo>().visualDestinationPosition = worldPos;
	}

	public void ReturnEverybodyHome() {
		for (int j = 0; j < GameSettings.Rows; ++j) {
			for (int i = 0; i < GameSettings.Columns; ++i) {
				Shapes[i][j].GetComponent<ShapeInfo>().visualDestinationPosition = GetWorldPositionForShapeLocation(i, j);
			}
		}
	}

	/// <summary>
	/// The rounded drag distance is wrapped into about -Columns/2..Columns/2, the shortest
	/// equivalent rotation. With 7 columns, 5.6 rounds to 6, which is above 3, so the result is -1.
	/// For -9, C# remainder keeps the sign, giving -2.
	/// </summary>
	public int CalculateHorizontalShiftAmountFromWorldDistance(float xDelta) {
		int xShiftAmt = Mathf.RoundToInt(xDelta);
		xShiftAmt %= GameSettings.Columns;
		if (xShiftAmt > GameSettings.Columns / 2) {
			xShiftAmt -= GameSettings.Columns;
		}
		if (xShiftAmt < -GameSettings.Columns / 2) {
			xShiftAmt += GameSettings.Columns;
		}
		return xShiftAmt;
	}

	public void ShiftRowBasedOnWorldDistance(Vector3 worldPos, float xDelta) {
		int xShiftAmt = CalculateHorizontalShiftAmountFromWorldDistance(xDelta);

		int row = GetRowForWorldPosition(worldPos);
		
		List<GameObject> temp = new List<GameObject>();
		for (int i = 0; i < GameSettings.Columns; ++i) {
			temp.Add(Shapes[i][row]);
		}
		for (int i = 0; i < GameSettings.Columns; ++i) {
			// Slot i receives the piece from i minus the shift, wrapped. Because % can be
			// negative, Columns is added back. With 7 columns and shift 2, slot 0 takes column 5.
			int fromCol = (i - xShiftAmt) % GameSettings.Columns;
			if (fromCol < 0) fromCol += GameSettings.Columns;
			Shapes[i][row] = temp[fromCol];
			
			// Shifted pieces jump straight to their new slots with no easing.
			SnapShapeAtPosition(i, row);
		}
	}

	public int CalculateVerticalShiftAmountFromWorldDistance(float yDelta) {
		int yShiftAmt = Mathf.RoundToInt(yDelta);
		yShiftAmt %= GameSettings.Rows;
		if (yShiftAmt > GameSettings.Rows / 2) {
			yShiftAmt -= GameSettings.Rows;
		}
		if (yShiftAmt < -GameSettings.Rows / 2) {
			yShiftAmt += GameSettings.Rows;
		}
		return yShiftAmt;
	}

	public void ShiftColumnBasedOnWorldDistance(Vector3 worldPos, float yDelta) {
		// This mirrors the row shift: rows wrap the same way, and slot j takes the piece from row
		// j minus the shift.
		int yShiftAmt = CalculateVerticalShiftAmountFromWorldDistance(yDelta);
		
		int column = GetColumnForWorldPosition(worldPos);
		
		List<GameObject> temp = new List<GameObject>();
		for (int j = 0; j < GameSettings.Rows; ++j) {
			temp.Add(Shapes[column][j]);
		}
		for (int j = 0; j < GameSettings.Rows; ++j) {
			int fromRow = (j - yShiftAmt) % GameSettings.Rows;
			if (fromRow < 0) fromRow += GameSettings.Rows;
			Shapes[column][j] = temp[fromRow];
			
			SnapShapeAtPosition(column, j);
		}
	}

	GameObject SpawnRandomShape() {
		int shapeIndex = Random.Range(0, ShapePrefabs.Length);
		return GameObject.Instantiate(ShapePrefabs[shapeIndex]);
	}

	// Use this for initialization
	void Start () {
		InitializeLevel();
	}

	void InitializeLevel() {
		Shapes = new GameObject[GameSettings.Columns][];
		for (int i = 0; i < GameSettings.Columns; ++i) {
			Shapes[i] = new GameObject[GameSettings.Rows];
		}
		for (int j = 0; j < GameSettings.Rows; ++j) {
			for (int i = 0; i < GameSettings.Columns; ++i) {
				Shapes[i][j] = SpawnRandomShape();
			}
		}

		// Any piece already in a run of 3 or more is replaced. The loop repeats because new pieces
		// can form new runs, so the starting board has no ready-made matches. No piece is falling
		// yet, so falling does not break any run here.
		bool hadMatchPre;
		do {
			CheckForMatchingPieces();
			hadMatchPre = false;
			for (int j = 0; j < GameSettings.Rows; ++j) {
				for (int i = 0; i < GameSettings.Columns; ++i) {
					if (Shapes[i][j].GetComponent<ShapeInfo>().MatchCount > 2) {
						hadMatchPre = true;
						DestroyObject(Shapes[i][j]);
						Shapes[i][j] = SpawnRandomShape();
					}
				}
			}
		} while (hadMatchPre);

		for (int j = 0; j < GameSettings.Rows; ++j) {
			for (int i = 0; i < GameSettings.Columns; ++i) {
				InitializeShapeWithDropParameters(i, j);
				// Every piece drops in from above. Each row gets a different starting velocity,
				// 0.04 per row plus a small jitter, so the rows land at staggered times.
				Shapes[i][j].GetComponent<ShapeInfo>().BeginFallingToGravity(.04f * j + Random.Range(-.01f, .01f));
			}
		}
	}

	public List<GameObject> GetAllShapesInWorldPositionRow(Vector3 pos) {
		List<GameObject> retval = new List<GameObject>();
		int row = GetRowForWorldPosition(pos);
		for (int i = 0; i < GameSettings.Columns; ++i) {
			retval.Add(Shapes[i][row]);
		}
		return retval;
	}
	public List<GameObject> GetAllShapesInWorldPositionColumn(Vector3 pos) {
		List<GameObject> retval = new List<GameObject>();
		int col = GetColumnForWorldPosition(pos);
		for (int j = 0; j < GameSettings.Rows; ++j) {
			retval.Add(Shapes[col][j]);
		}
		return retval;
	}

	public bool NoPiecesAreFalling() {
		for (int j = 0; j < GameSettings.Rows; ++j) {
			for (int i = 0; i < GameSettings.Columns; ++i) {
				if (Shapes[i][j].GetComponent<ShapeInfo>().fallingToGravity) return false;
			}
		}
		return true;
	}

	public bool HasMatchingPieces() {
		for (int j = 0; j < GameSettings.Rows; ++j) {
			for (int i = 0; i < GameSettings.Columns; ++i) {
				if (Shapes[i][j].GetComponent<ShapeInfo>().MatchCount > 2) return true;
			}
		}
		return false;
	}
					

	/// <summary>
	/// Returns the piece that would sit at (col,row) under the preview shifts. A single wrap is
	/// enough while the shift magnitude is below the board size. With 7 rows, shift 2 and row 0,
	/// r=-2 wraps to 5. Where the previewed row and column cross, both shifts apply.
	/// </summary>
	GameObject GetPreviewAdjustedShape(int col, int row) {
		int c = col;
		int r = row;
		if (col == PreviewColumn) {
			r -= PreviewColumnShiftAmount;
			if (r < 0) r += GameSettings.Rows;
			if (r >= GameSettings.Rows) r -= GameSettings.Rows;
		}
		if (row == PreviewRow) {
			c -= PreviewRowShiftAmount;
			if (c < 0) c += GameSettings.Columns;
			if (c >= GameSettings.Columns) c -= GameSettings.Columns;
		}
		return Shapes[c][r];
	}

	/// <summary>
	/// Here j walks columns and i walks rows. For each cell, the code steps back to the start of
	/// the run of equal ShapeTypeID and then counts forward. Falling pieces end a run. MatchCount
	/// is the longer of the horizontal and vertical runs, so in a row of A A A B each A gets 3. The
	/// count is written to the preview-adjusted piece.
	/// </summary>
	public void CheckForMatchingPieces() {
		for (int j = 0; j < GameSettings.Columns; ++j) {
			for (int i = 0; i < GameSettings.Rows; ++i) {
				int findID = GetPreviewAdjustedShape(j, i).GetComponent<ShapeInfo>().ShapeTypeID;
				int l = j;
				int m = i;
				while (l > 0 && GetPreviewAdjustedShape(l - 1, m).GetComponent<ShapeInfo>().ShapeTypeID == findID && !GetPreviewAdjustedShape(l - 1, m).GetComponent<ShapeInfo>().fallingToGravity) {
					l--;
				}
				int horizontalMatch = 1;
				while (l < GameSettings.Columns - 1 && GetPreviewAdjustedShape(l + 1, m).GetComponent<ShapeInfo>().ShapeTypeID == findID && !GetPreviewAdjustedShape(l + 1, m).GetComponent<ShapeInfo>().fallingToGravity) {
					horizontalMatch++;
					l++;
				}

				l = j;
				m = i;
				while (m > 0 && GetPreviewAdjustedShape(l, m - 1).GetComponent<ShapeInfo>().ShapeTypeID == findID && !GetPreviewAdjustedShape(l, m - 1).GetComponent<ShapeInfo>().fallingToGravity) {
					m--;
				}
				int verticalMatch = 1;
				while (m < GameSettings.Rows - 1 && GetPreviewAdjustedShape(l, m + 1).GetComponent<ShapeInfo>().ShapeTypeID == findID && !GetPreviewAdjustedShape(l, m + 1).GetComponent<ShapeInfo>().fallingToGravity) {
					verticalMatch++;
					m++;
				}

				GetPreviewAdjustedShape(j, i).GetComponent<ShapeInfo>().MatchCount = Mathf.Max(horizontalMatch, verticalMatch);
			}
		}
	}

	public void DeleteMatchingPieces() {
		int numMatches = 0;
		for (int j = 0; j < GameSettings.Columns; ++j) {
			for (int i = 0; i < GameSettings.Rows; ++i) {
				// Each cleared piece is flagged to explode, credited to its type's timer slider,
				// removed from the grid and scored.
				if (Shapes[j][i].GetComponent<ShapeInfo>().MatchCount > 2) {
					Shapes[j][i].GetComponent<ShapeInfo>().FlaggedForExplosion = true;
					GameManager.Instance.TimeKeeper.ShapeDestroyedHandler(Shapes[j][i].GetComponent<ShapeInfo>().ShapeTypeID);
					Shapes[j][i] = null;
					numMatches++;

					GameManager.Instance.ScoreAccumulator.AddShapes(1);
				}
			}
		}

		// Columns are compacted bottom-up. Each empty slot pulls down the nearest piece above it,
		// or spawns a new piece above the board when none remains. For example, with rows 1 and 2
		// cleared in 5 rows, row 1 takes row 3, row 2 takes row 4, and rows 3 and 4 get new
		// pieces.
		for (int i = 0; i < GameSettings.Columns; ++i) {
			float delay = 0;
			for (int j = 0; j < GameSettings.Rows; ++j) {
				if (Shapes[i][j] == null) {
					int aboveIndex = j + 1;
					while (aboveIndex < GameSettings.Rows && Shapes[i][aboveIndex] == null) aboveIndex++;
					if (aboveIndex < GameSettings.Rows) {
						Shapes[i][j] = Shapes[i][aboveIndex];
						Shapes[i][aboveIndex] = null;
						Shapes[i][j].GetComponent<ShapeInfo>().visualDestinationPosition = GetWorldPositionForShapeLocation(i, j);
					} else {
						Shapes[i][j] = SpawnRandomShape();
						InitializeShapeWithDropParameters(i, j);
					}
					// Every filled slot starts its fall with an increasing initial velocity, 0.03
					// to 0.05 more than the slot below, so the pieces cascade in order.
					Shapes[i][j].GetComponent<ShapeInfo>().BeginFallingToGravity(delay);
					delay += Random.Range(0.03f, 0.05f);
				}
			}
		}


		// Dragging is enabled only when this pass removed nothing and the board is still. A
		// settled board with a positive Score locks in its points, and any other pass counts as
		// one more combo step.
		AvailableForDragging = numMatches == 0 && NoPiecesAreFalling();
		if (AvailableForDragging) {
			if (GameManager.Instance.ScoreAccumulator.Score > 0) {
				GameManager.Instance.ScoreAccumulator.LockInPoints();
			}
		} else {
			GameManager.Instance.ScoreAccumulator.AddCombo(1);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Matches are recomputed every frame so the wobble follows the board. Deletion runs only
		// when nothing is falling, because falling pieces are left out of runs.
		CheckForMatchingPieces();
		if (NoPiecesAreFalling()) {
			if (!DeletionPaused) {
				DeleteMatchingPieces();
			}
		}
	}
}
