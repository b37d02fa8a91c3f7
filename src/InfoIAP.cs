/// <summary>
/// Holds one purchase option: id strings, int amounts and bonus, double prices and a currency.
/// </summary>
public struct InfoIAP
{
	public string id;

	public int list_amount;

	public int amount;

	public int bonus;

	public double price;

	public double display_price;

	public string currency;

	public string client_id;
}
