/// <summary>
/// Board size and fall tuning, and the last round's score, kept across scenes.
/// </summary>
public static class GameSettings {
	public static int Columns = 7;
	public static int Rows = 7;
	// Added to a falling shape's velocity each fixed step.
	public static float Gravity = -0.01f;
	public static int LastScore;
}
