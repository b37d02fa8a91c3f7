/// <summary>
/// Minimal value pair of two ints, power and price, with no behavior.
/// </summary>
public struct InfoFruit
{
	public int power;

	public int price;
}
