/// <summary>
/// Categories of GUI element: DEFAULT (0) and LEVEL_FINISH (1).
/// </summary>
public enum GuiElementType {
	DEFAULT,
	LEVEL_FINISH
}
