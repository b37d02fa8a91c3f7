/// <summary>
/// Carries one friend entry made of four strings, three ints and three bool flags.
/// </summary>
public struct InfoFriend
{
	public string user_id;

	public string name;

	public string picture;

	public string best_weapon_id;

	public int score;

	public bool allow_gift;

	public bool is_cooltime;

	public int stage;

	public int rank;

	public bool is_invite;
}
