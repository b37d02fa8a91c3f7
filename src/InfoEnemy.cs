/// <summary>
/// Plain value record pairing a name string with hp and score integers.
/// </summary>
public struct InfoEnemy
{
	public string name;

	public int hp;

	public int score;
}
