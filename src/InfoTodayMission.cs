/// <summary>
/// Today's mission; id is "1" to "3", and count runs toward criteria.
/// </summary>
public struct InfoTodayMission
{
	public string id;

	public int count;

	public int criteria;

	public bool is_clear;
}
