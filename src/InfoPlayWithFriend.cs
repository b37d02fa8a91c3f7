/// <summary>
/// Data for one friend in a friend match. play_at and remain_time are long values, so they can hold
/// timestamps and durations in whatever unit the caller uses.
/// </summary>
public struct InfoPlayWithFriend 
{
	public string	member_id			{ get; set; }
	public string	email				{ get; set; }
	public string	name				{ get; set; }
	public string	picture				{ get; set; }
	public string	platform			{ get; set; }
	public string	platform_user_id	{ get; set; }
	public int		robot_level			{ get; set; }
	public long		play_at				{ get; set; }
	public long		remain_time			{ get; set; }
}
