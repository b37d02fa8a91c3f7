/// <summary>
/// Pairs a slot number with a weapon id string and an integer count.
/// </summary>
public struct InfoEquipWeapon
{
	public int slot_no;

	public string weapon_id;

	public int weapon_count;
}
