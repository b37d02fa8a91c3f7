/// <summary>
/// Friend record for weapon gifts. The trailing comments give the alternate field names for the
/// same data.
/// </summary>
public class InfoWeaponFriend
{
	public string	user_id;		//user_id
	public string	auth_type;		//role
	public string	auth_user_id;	//platform_user_id
	public string	name;			//name
	public string	picture;		//picture
	public string	weapon_id;
	public int		weapon_count;	//weapon_count
}
