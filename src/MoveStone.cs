/// <summary>
/// Wraps a stone with a done flag; Restore forwards when non-null.
/// </summary>
public class MoveStone
{
	public Stone stone;

	public bool moveComplete;

	public void Restore()
	{
		if (this.stone != null)
		{
			this.stone.Restore();
		}
	}
}
