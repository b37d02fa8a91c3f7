/// <summary>
/// Pairs a weapon id string with an integer count, but has no slot number.
/// </summary>
public struct InfoHaveWeapon
{
	public string weapon_id;

	public int weapon_count;
}
