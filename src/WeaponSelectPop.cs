/*
 * Lists the weapons the user can put into one slot: owned weapons not already equipped in another
 * slot, each shown as a WeaponSelectItem child of the grid. The popup ends through Close, which
 * clears the grid and reports to Init's callback: true after an equip, false after a cancel.
 */
using UnityEngine;
using System;

public class WeaponSelectPop : MonoBehaviour {

    [SerializeField]
    GameObject WeaponSelectItems;

    [SerializeField]
    UIDraggablePanel mDragPanel;
    [SerializeField]
    UIGrid mUIGrid;

    Action<bool> mComplete;


    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            XButton();
        }
    }

    public void Init(int _slot, Action<bool> _onComplete) {
        mComplete = _onComplete;

        enabled = true;
        gameObject.SetActive(true);

        int haveNum = 0;

        bool HaveEquipWep;
        string strWeaponID;

        // Walks weapon indices 19 down to 0, so items are created highest id first. strWeaponID is
        // the 1-based id used by UserData and the sprites.
        for (int i = 19; i >= 0; i--) {
            HaveEquipWep = false;
            strWeaponID = "" + (i + 1);

            for(int j = 0; j<3; j++){
                // The target slot itself is skipped, so its current weapon stays selectable. For
                // example, for slot 0, a weapon equipped in slot 1 is left out.
                if(j != _slot) {
                    if(strWeaponID == UserData.GetEquipWeaponID(j)){
                        HaveEquipWep = true;
                        break;
                    }
                }
            }

            if(UserData.IsHaveWeapon(i) && !HaveEquipWep){
                GameObject prefab = Instantiate(WeaponSelectItems, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                prefab.transform.parent = mUIGrid.transform;
                // Reparenting keeps world scale, so local scale and position are reset to fit the
                // grid.
                prefab.transform.localScale = Vector3.one;
                prefab.transform.localPosition = Vector3.zero;
                WeaponSelectItem item = prefab.GetComponent<WeaponSelectItem>();
                item.mParent = this;
                item.WeaponName = InfoWeaponData.GetName(i);
                item.WeaponNumber = strWeaponID;
                item.WeaponCurLevel = UserData.GetWeaponLv(i).ToString();
                item.WeaponCurDamage = InfoWeaponData.GetPow(i, UserData.GetWeaponLv(i)).ToString();
                item.WeaponSprite = "wp_" + item.WeaponNumber;
                item.SlotNumber = "" + (_slot+1);
                string gradeStr = InfoWeaponData.GetGrade(i);
                if (gradeStr == "GOLD") {
                    item.GradeSpriteName = "gold-star";
                }
                else if (gradeStr == "SILVER") {
                    item.GradeSpriteName = "silver-star";
                }
                else if (gradeStr == "BRONZE") {
                    item.GradeSpriteName = "copper-star";
                }
                haveNum++;
            }
        }

        mUIGrid.Reposition();

        // With fewer than eight items, the panel does not scroll when everything fits.
        if (haveNum < 8) {
            mDragPanel.disableDragIfFits = true;
        }
    }

    public void Close(bool _b) {
        Transform trans = mUIGrid.transform;
        int cnt = trans.childCount;
        // Destroy is deferred to the end of the frame, so childCount and GetChild stay valid
        // through the loop.
        for (int i = 0; i < cnt; i++) {
            Destroy(trans.GetChild(i).gameObject);
        }

        gameObject.SetActive(false);

        if (mComplete != null) {
            mComplete(_b);
        }
    }

    public void XButton() { // cancel equip
        Close(false);
    }
}
