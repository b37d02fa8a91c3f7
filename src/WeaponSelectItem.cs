/*
 * One entry in the equip popup. WeaponSelectPop fills its display properties and the 1-based
 * weapon and slot numbers, and a click posts an equip request for that pair. On success the
 * returned equipped weapons are stored in UserData and the parent popup closes with true.
 */
using UnityEngine;
using LitJson;

public class WeaponSelectItem : MonoBehaviour {

    [HideInInspector]
    public WeaponSelectPop mParent;
    public UISprite weaponHaveSprite;
    public UISprite gradeSprite;
    public UILabel weaponLabel;
    public UILabel weaponLevel;

    string spWeaponSprite;
    string gradeSpriteName;
    string weaponNameLabel;
    string spWeaponLevel;
    string weapon_no;
    string slot_no;
    string cur_dmg;

    public string GradeSpriteName {
        get { return gradeSpriteName; }
        set {
            gradeSpriteName = value;
            gradeSprite.spriteName = gradeSpriteName;
        }
    }
    public string WeaponName {
        get { return weaponNameLabel; }
        set {
            weaponNameLabel = value;
            weaponLabel.text = weaponNameLabel;
        }
    }
    public string WeaponCurDamage{
        get {return cur_dmg;}
        set { cur_dmg = value;}

    }
    /// <summary>
    /// Levels 0 and 1 show no multiplier, and higher levels show, for example, x3.
    /// </summary>
    public string WeaponCurLevel {
        get { return spWeaponLevel; }
        set {
            spWeaponLevel = value;
            if (spWeaponLevel.Equals ("0") || spWeaponLevel.Equals ("1")) {
                weaponLevel.text = "";
            } else {
                weaponLevel.text = "x" + spWeaponLevel;
            }
        }
    }
    public string WeaponSprite {
        get { return spWeaponSprite; }
        set {
            spWeaponSprite = value;
            weaponHaveSprite.spriteName = spWeaponSprite;
            weaponHaveSprite.MakePixelPerfect();
        }
    }
    public string WeaponNumber {
        get { return weapon_no; }
        set { weapon_no = value; }
    }
    public string SlotNumber {
        get { return slot_no; }
        set { slot_no = value; }
    }

    /// <summary>
    /// Hiding the tutorial here ends step 6 on the player's pick.
    /// </summary>
    void OnClick() {
        if (Tutorial.CURR_STATE == Tutorial.eSTATE.WEAPON) {
            Tutorial.Instance.Hide();
        }

        // Disabling the parent stops its Escape handling while the request is pending. The failure
        // callback turns it back on.
        mParent.enabled = false;

        WebManager.ClearParam();
        WebManager.AddParam("slot_no", int.Parse(slot_no));
        WebManager.AddParam("weapon_id", int.Parse(weapon_no));
        WebManager.POST(WebManager.eTYPE.equip, WebManager.PARAM_TO_STR
            , NetEquipCall
            , () => { mParent.enabled = true; });
    }
    void NetEquipCall(string _json, System.Collections.Generic.Dictionary<string, object> _data) {
        // The raw reply is parsed as a Response so that its weapons array maps to InfoEquipWeapon
        // objects.
        UserData.EQUIP_WEAPONS = JsonMapper.ToObject<Response>(_json).weapons;
        mParent.Close(true);
    }

    struct Response {
        public InfoEquipWeapon[] weapons;
    }
}
