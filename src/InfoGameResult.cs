/// <summary>
/// Mutable value record of thirteen ints, one levelup flag and a nested InfoTodayMission; assigning
/// it to another variable copies every field.
/// </summary>
public struct InfoGameResult
{
	public int stage;

	public int stage_coin;

	public int best_score;

	public int stage_total_score;

	public int stage_score;

	public int stage_bonus_score;

	public int stage_exp;

	public int coin;

	public int money;

	public int life;

	public int exp;

	public int require_exp;

	public int level;

	public bool levelup;

	public InfoTodayMission today_mission;
}
