/// <summary>
/// Plain data holder with only public fields and no methods or logic: strings for identity and
/// authentication values, integer counters, boolean flags, arrays of InfoHaveWeapon and
/// InfoEquipWeapon, and one InfoTodayMission. No field has an initializer, so the strings, arrays
/// and nested object start as null, and the ints start at zero, until something assigns them.
/// </summary>
public class InfoUser
{
	public string user_id;
	public string name;
	public string picture;
	public string email;
	public int money;
	public int coin;
	public int life;
	public int level;
	public int exp;
	public int require_exp;
	public int fruits;
	public int stage;
	public int final_attack;
	public int time_boost;
	public int double_bombs;
	public int start_fever;
	public int multiple_boost;
	public int easy_combo;
	public int with_a_friend;
	public int all_boost;
	public int slot;
	public InfoHaveWeapon[] inventory;
	public InfoEquipWeapon[] weapons;
	public InfoTodayMission today_mission;
	public string auth_type;
	public string auth_user_id;
	public string access_token;
	public int life_update_at;
	public bool notification;
	public bool allow_gift;
	public bool is_open;
	public bool has_review;
	public bool paid;
	public int inbox_count;
	public int today_invite_count;
	public int total_invite_count;
	public int attendance_count;
	public bool is_receive_attendace_gift;
	public bool signup;
	public int tutorial_step;
	public int timestamp;
    public string agreement;
    public string privacy;
}
