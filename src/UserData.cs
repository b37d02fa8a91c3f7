/*
 * Static front for the current player's data, mostly reading and writing fields of
 * AppGameData.mInfoUser under other names: gem is money, meat is coin, axe is life, FruitLevel is
 * fruits. Fruit stats are looked up in the config table by level with clamped indices. Weapon
 * lookups match a zero-based index against one-based numeric id strings. A string-keyed bag holds
 * loose values such as the booster that LevelDisplay reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserData
{
    public static string userId
    {
        get { return AppGameData.mInfoUser.user_id; }
        set { AppGameData.mInfoUser.user_id = value; }
    }
    public static string facebookId
    {
        get { return AppGameData.mInfoUser.auth_user_id; }
        set { AppGameData.mInfoUser.auth_user_id = value; }
    }
    public static string name
    {
        get { return AppGameData.mInfoUser.name; }
        set { AppGameData.mInfoUser.name = value; }
    }
    public static string pictureUrl
    {
        get { return AppGameData.mInfoUser.picture; }
        set { AppGameData.mInfoUser.picture = value; }
    }
    public static int level
    {
        get { return AppGameData.mInfoUser.level; }
        set { AppGameData.mInfoUser.level = value; }
    }
    public static float exp
    {
        get
        {
            // Returns progress as a ratio; for example, 30 of 120 gives 0.25. Because this is
            // float division, a require_exp of 0 gives Infinity or NaN rather than throwing.
            float _val = (float)AppGameData.mInfoUser.exp;
            float _next = (float)AppGameData.mInfoUser.require_exp;
            return _val / _next;
        }
        // The setter stores the value, truncated to int, straight into the raw exp field.
        set { AppGameData.mInfoUser.exp = (int)value; }
    }
    public static int stage
    {
        get { return AppGameData.mInfoUser.stage; }
        set { AppGameData.mInfoUser.stage = value; }
    }
    public static int gem
    {
        get { return AppGameData.mInfoUser.money; }
        set { AppGameData.mInfoUser.money = value; }
    }
    public static int meat
    {
        get { return AppGameData.mInfoUser.coin; }
        set { AppGameData.mInfoUser.coin = value; }
    }
    public static int axe
    {
        get { return AppGameData.mInfoUser.life; }
        set { AppGameData.mInfoUser.life = value; }
    }
    public static int FruitLevel
    {
        get { return AppGameData.mInfoUser.fruits; }
        set { AppGameData.mInfoUser.fruits = value; }
    }
    public static int FruitDamage
    {
        get
        {
            // Level 1 maps to index 0. The index is clamped to the table, so level 0 or below uses
            // index 0 and a level past the end uses the last entry; with 5 entries, level 9 uses
            // index 4.
            var _ind = FruitLevel - 1;

            if (_ind <= 0) _ind = 0;
            else if (_ind >= AppGameData.mConfig.fruits.Length)
                _ind = AppGameData.mConfig.fruits.Length - 1;

            return AppGameData.mConfig.fruits[_ind].power;
        }
    }
    public static int FruitCost
    {
        get
        {
            var _ind = FruitLevel - 1;

            if (_ind <= 0) _ind = 0;
            else if (_ind >= AppGameData.mConfig.fruits.Length)
                _ind = AppGameData.mConfig.fruits.Length - 1;

            return AppGameData.mConfig.fruits[_ind].price;
        }
    }

    public static int FruitUpgrade
    {
        get
        {
            // Uses FruitLevel itself as the index, so this reads the next level's price: level 1
            // reads index 1, while FruitCost reads index 0.
            var _ind = FruitLevel;

            if (_ind <= 0) _ind = 0;
            else if (_ind >= AppGameData.mConfig.fruits.Length)
                _ind = AppGameData.mConfig.fruits.Length - 1;

            return AppGameData.mConfig.fruits[_ind].price;
        }
    }
    
    public static int friendRank = 0;
    public static int death_mon = 0;
    public static int combo_num = 0;
    
    /// <summary>
    /// Loose key/value store: SetData overwrites an existing key, GetData returns null for a
    /// missing key, and callers cast the result themselves.
    /// </summary>
    static Dictionary<string, object> otherData = new Dictionary<string, object>();

    public static void SetData(string key, object value)
    {
        if (otherData.ContainsKey(key))
        {
            otherData[key] = value;
        }
        else
        {
            otherData.Add(key, value);
        }
    }

    public static object GetData(string key)
    {
        if (otherData.ContainsKey(key))
        {
            return otherData[key];
        }
        return null;
    }

    public static bool RemoveData(string key)
    {
        return otherData.Remove(key);
    }

    static InfoHaveWeapon[] HAVE_WEAPONS
    {
        get { return AppGameData.mInfoUser.inventory; }
    }

    public static bool IsHaveWeapon(int _idx)
    {
        foreach (var _i in HAVE_WEAPONS)
        {
            // Ids are one-based numeric strings, so id "3" matches index 2. int.Parse throws on an
            // id that is not a number.
            if (_idx == (int.Parse(_i.weapon_id) - 1))
                return true;
        }
        return false;
    }

    public static int GetWeaponLv(int _idx)
    {
        foreach (var _i in HAVE_WEAPONS)
        {
            if (_idx == (int.Parse(_i.weapon_id) - 1))
                return _i.weapon_count;
        }
        return 0;
    }

    public static void AddWeaponLv(int _idx)
    {
        var _weapons = HAVE_WEAPONS;
        // Writes through the array index so the stored entry changes. Every entry with a matching
        // id is incremented.
        for (int _i = 0; _i < _weapons.Length; _i++)
        {
            if (_idx == (int.Parse(_weapons[_i].weapon_id) - 1))
                _weapons[_i].weapon_count++;
        }
    }

    
    public static InfoEquipWeapon[] EQUIP_WEAPONS
    {
        get { return AppGameData.mInfoUser.weapons; }
        set { AppGameData.mInfoUser.weapons = value; }
    }

    public static string GetEquipWeaponStr()
    {
        string result = string.Empty;
        // Joins the equipped ids with commas, e.g. ids 3, 7 and 12 give "3,7,12"; no weapons gives
        // an empty string.
        foreach(var res in EQUIP_WEAPONS)
        {
            if(string.IsNullOrEmpty(result))
            {
                result += string.Empty + res.weapon_id;
            }
            else result += "," + res.weapon_id;
        }

        return result;
    }

    public static string GetEquipWeaponID(int _slot)
    {
        string result = string.Empty;
        foreach (var res in EQUIP_WEAPONS)
        {
            // Slots are zero-based here but slot_no is one-based. An empty slot returns an empty
            // string.
            if((_slot + 1) == res.slot_no)
            {
                return res.weapon_id;
            }
        }

        return result;
    }

	/// <summary>
	/// Returns AppGameData's list itself, so changes to it are seen there too.
	/// </summary>
	public static List<InfoFriend> FRIENDS {
		get { return AppGameData.mFriends; }
	}

	public static List<InfoFriend> GAME_FRIENDS {
		get { return AppGameData.mGameFriends; }
	}
}
