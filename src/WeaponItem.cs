/*
 * Fills one cell of the weapon list. Init looks up a weapon by zero-based index in InfoWeaponData
 * and UserData, and the property setters write the results into the cell's sprites and labels.
 * Owned and unowned weapons get different sprites, levels and power values. An owned weapon shows
 * a check mark when any of the three equip slots holds its number. Clicking the cell passes it to
 * the parent panel.
 */
using UnityEngine;

public class WeaponItem : MonoBehaviour {

	public UISprite sprite_sp;
	public UISprite grade_sp;
	public GameObject sprite_check;
	public UILabel eng_name_sp;
	public UILabel weaponCurL;

	private string eng_name;
	public string WeaponName
	{
		get{return eng_name;}
		set{
			eng_name = value;
			eng_name_sp.text = eng_name;
		}
	}
	private string sp_grade;
	public string WeaponGrade
	{
		get{return sp_grade;}
		set{
			sp_grade = value;
			grade_sp.spriteName = sp_grade; 
		}
	}
	private string sp_damage;
	public string WeaponDamage
	{
		get{return sp_damage;}
		set{
			sp_damage = value;
		}
	}
	private string cur_dmg;
	public string WeaponCurDamage
	{
		get{
			return cur_dmg;
		}
		set{
			cur_dmg = value;
		}
	}
	private string cur_level;
	public string WeaponCurLevel
	{
		get{
			return cur_level;
		}
		set{
			cur_level = value;
			// Uses the same display rule as the popup: "0" or "1" shows nothing, and a level of 4
			// shows "x4".
			if(cur_level.Equals("0") || cur_level.Equals("1"))
			{
				weaponCurL.text = string.Empty;
			}
			else
			{
				weaponCurL.text = "x"+cur_level;
			}
		}
	}
	private string have_item;
	public string WeaponHaveItem
	{
		get{
			return have_item;
		}
		set{
			have_item = value;
			if(have_item.Equals("True"))
			{
				sprite_check.SetActive(false);
				string eq_weapon_st = string.Empty;
				// Checks equip slots 0 to 2 and skips empty ones. The check shows on the first
				// slot whose ID equals weapon_no, for example slot 1 returning "5" for weapon
				// number "5".
				for(int i=0; i<3; i++)
				{
					eq_weapon_st = UserData.GetEquipWeaponID(i);
					// weapon_no must already be set, so Init assigns WeaponNumber before
					// WeaponHaveItem.
					if(!string.IsNullOrEmpty(eq_weapon_st) && eq_weapon_st == weapon_no)
					{
						sprite_check.SetActive(true);
						break;
					}
					
				}
			}else
			{
				sprite_check.SetActive(false);
			}
		}
	}
	private string sp_sprite;
	public string WeaponSprite
	{
		get{
			return sp_sprite;
		}
		set{
			sp_sprite = value;
			sprite_sp.spriteName = sp_sprite;
			// Resizes the sprite to the native pixel size of the newly assigned image.
			sprite_sp.MakePixelPerfect();
		}
	}

	private string weapon_no;
	public string WeaponNumber
	{
		get{
			return weapon_no;
		}
		set{
			weapon_no = value;
		}
	}

	private WeaponPanel mParent;
	
	public void Init(WeaponPanel _parent, int _idx)
	{
		mParent = _parent;

		WeaponName = InfoWeaponData.GetName (_idx);

		// The number is the one-based index as a string, so index 4 gives "5". It names the sprite
		// ("wp_5" when owned, "wp_5s" when not) and is compared against the equip IDs.
		WeaponNumber = string.Empty+(_idx+1);

		if (UserData.IsHaveWeapon (_idx))
		{
			WeaponSprite = "wp_"+ WeaponNumber;
			WeaponCurDamage = InfoWeaponData.GetPow(_idx, UserData.GetWeaponLv(_idx)).ToString ();
			WeaponCurLevel = UserData.GetWeaponLv(_idx).ToString();
			WeaponHaveItem = "True";
		}
		else
		{
			WeaponSprite = "wp_"+ WeaponNumber + "s";
			// For a weapon that isn't owned, the current damage and the base damage both come from
			// the level-0 power.
			WeaponCurDamage = InfoWeaponData.GetPow(_idx, 0).ToString();
			WeaponCurLevel = "0";
			WeaponHaveItem = "False";
		}

		WeaponDamage = InfoWeaponData.GetPow (_idx, 0).ToString ();
		string grade = InfoWeaponData.GetGrade (_idx);
		// Only GOLD, SILVER and BRONZE map to star sprites, and any other grade leaves WeaponGrade
		// as it was.
		if( grade == "GOLD")
		{
			WeaponGrade = "gold-star";
		}else if( grade == "SILVER")
		{
			WeaponGrade = "silver-star";
		}else if( grade == "BRONZE")
		{
			WeaponGrade = "copper-star";
		}
	}

	private void OnClick()
	{
		// mParent is assigned only in Init, so Init must run before a click is handled.
		mParent.ClickItem(this);
	}

}
