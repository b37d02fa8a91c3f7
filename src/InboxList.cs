/// <summary>
/// Holds an array of InfoInbox entries, which is null until assigned.
/// </summary>
public struct InboxList
{
	public InfoInbox[] inbox;
}
