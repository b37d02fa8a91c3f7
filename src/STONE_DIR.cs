/// <summary>
/// A direction on the board. UP raises y and DOWN lowers it, as in Position.GetAdjoinPosition.
/// </summary>
public enum STONE_DIR
{
	NOTHING,
	UP,
	DOWN,
	LEFT,
	RIGHT
}
