/*
 * Shows a detail popup for one weapon cell. Init makes the popup visible, keeps a close callback,
 * and copies the cell's power, grade, sprite, name, number and level into properties. Each
 * property's setter writes its value straight into the bound sprite or label. Pressing Escape
 * hides the popup and then runs the callback.
 */
using UnityEngine;

public class WeaponInfoPop : MonoBehaviour {

	public UISprite weaponSprite;
	public UISprite gradeSprite;
	public UILabel weaponName;
	public UILabel weaponPower;
	public UILabel weaponCurL;
	public GameObject spriteSpot;

	public GameObject weaponInfoPop;
	private string infoPopSprite;
	public string WeaponInfoPopSprite
	{
		get
		{
			return infoPopSprite;
		}
		set
		{
			infoPopSprite = value;
			weaponSprite.spriteName = infoPopSprite;
		}
	}

	private string weaponInfoPopGrade;
	public string WeaponInfoPopGradeSprite
	{
		get
		{
			return weaponInfoPopGrade;
		}
		set
		{
			weaponInfoPopGrade = value;
			gradeSprite.spriteName = weaponInfoPopGrade;
		}
	}

	private string weaponInfoPopName;
	public string WeaponInfoPopWeaponNameLabel
	{
		get
		{
			return weaponInfoPopName;
		}
		set
		{
			weaponInfoPopName = value;
			weaponName.text = weaponInfoPopName;
		}
	}

	private string weaponInfoPopPower;
	public string WeaponInfoPopWeaponPowerLabel
	{
		get
		{
			return weaponInfoPopPower;
		}
		set
		{
			weaponInfoPopPower = value;
			// The getter returns the bare value, while the label gets a prefix, so "120" shows as
			// "POWER 120".
			weaponPower.text = "POWER " + weaponInfoPopPower;
		}
	}
	private string weaponInfoSkill;
	private string weaponhave;

	private string weapon_no;
	public string Weapon_Number
	{
		get{
			return weapon_no;
		}
		set{
			weapon_no = value;
		}
	}

	private string weapon_cur_level;
	public string WeaponCurLevel
	{
		get{
			return weapon_cur_level;
		}
		set{
			weapon_cur_level = value;
			// Levels "0" and "1" show no multiplier text, and any other string, such as "3", shows
			// "x3". The value must be non-null because Equals is called on it.
			if(weapon_cur_level.Equals("0") || weapon_cur_level.Equals("1"))
			{
				weaponCurL.text = string.Empty;
			}
			else
			{
				weaponCurL.text = "x"+weapon_cur_level;
			}
		}
	}

	/// <summary>
	/// Set by Init and replaced on each call. XButton invokes it after hiding the popup.
	/// </summary>
	private System.Action mOnComplete;


	public void Init(WeaponItem _data, System.Action _onComplete)
	{
		this.gameObject.SetActive(true);

		mOnComplete = _onComplete;

		// A weapon that isn't owned shows its level-0 base damage, and an owned one shows damage
		// at its current level.
		if(_data.WeaponHaveItem.Equals ("False"))
		{
			WeaponInfoPopWeaponPowerLabel = _data.WeaponDamage;
		}
		else
		{
			WeaponInfoPopWeaponPowerLabel = _data.WeaponCurDamage;
		}
		// Grade
		WeaponInfoPopGradeSprite = _data.WeaponGrade;

		// Sprite
		WeaponInfoPopSprite = _data.WeaponSprite;

		//  Name
		WeaponInfoPopWeaponNameLabel = _data.WeaponName;

		//  weapon number
		Weapon_Number = _data.WeaponNumber;

		WeaponCurLevel = _data.WeaponCurLevel;
	}

	void Update()
	{
		// Unity calls Update only while the object is active, so Escape closes the popup only
		// after Init has shown it.
		if( Input.GetKeyDown(KeyCode.Escape))
		{
			XButton ();		
		}
	}

	private void XButton()
	{
		// The popup is deactivated before the callback runs, so the callback sees it hidden and
		// may call Init to reopen it.
		this.gameObject.SetActive(false);
		if( mOnComplete != null)
		{
			mOnComplete();
		}
	}
}
