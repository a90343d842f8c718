/*
 * Whether the base layout editor has taken over the map (Editor) or the base is shown as usual
 * (Normal).
 */
public enum BaseEditorMode
{
	Normal,
	Editor
}
