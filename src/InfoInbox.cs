/// <summary>
/// Describes one inbox message with five strings, three ints and one bool flag.
/// </summary>
public struct InfoInbox
{
	public string id;

	public string from_user_id;

	public string category;

	public string from;

	public string type;

	public int value;

	public int remain_time;

	public int reg_at;

	public bool is_get;
}
