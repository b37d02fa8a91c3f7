/// <summary>
/// Holds a weapon's grade, name and power, set together by the constructor.
/// </summary>
public struct InfoWeapon 
{
	public string	grade;
	public string	name;
	public int		power;

	public InfoWeapon(string _grade, string _name, int _pow)
	{
		grade	= _grade;
		name	= _name;
		power	= _pow;
	}
}
