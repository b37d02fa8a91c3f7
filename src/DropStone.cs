/// <summary>
/// Holds a stone and drop height; Drop forwards that height to the stone.
/// </summary>
public class DropStone
{
	public Stone stone;

	public int dropHeight;

	public void Drop()
	{
		this.stone.Drop(this.dropHeight);
	}
}
