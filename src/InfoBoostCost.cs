/// <summary>
/// Groups seven int costs, one per named boost, plus a separate all field.
/// </summary>
public struct InfoBoostCost
{
	public int final_attack;

	public int time_boost;

	public int double_bombs;

	public int start_fever;

	public int multiple_boost;

	public int easy_combo;

	public int with_a_friend;

	public int all;
}
