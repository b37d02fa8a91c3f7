/// <summary>
/// Wraps an InfoFriend array, which stays null unless it is assigned.
/// </summary>
public struct InfoGameFriend
{
	public InfoFriend[] friends;
}
