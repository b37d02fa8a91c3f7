/// <summary>
/// One entry of the configuration's shop list; LitJson fills the fields by their JSON keys.
/// </summary>
public struct InfoShop
{
	public string id;

	public string type;

	public int price;

	public int value;
}
