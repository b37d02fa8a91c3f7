/// <summary>
/// Minimal pair of two strings, type and id, for an invited friend.
/// </summary>
public struct InfoInvitedFriend
{
	public string type;

	public string id;
}
