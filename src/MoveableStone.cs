/// <summary>
/// A stone that makes a match when moved in dir; NOTHING for a special stone, which needs no move.
/// </summary>
public class MoveableStone
{
	public Stone stone;

	public STONE_DIR dir;
}
